/*
 * Reads a panel's identity, capabilities and encryption handshake data out of a list of response
 * frames. Each frame is matched by its command byte at index 3 and a minimum length. Its payload,
 * from index 4 on, is handed to the capabilities or software parsers or copied directly. Serial
 * number, version, loop and log details land on the instance. The encryption flag, panel public
 * key, session tag and session id are static, so every instance shares them and the last matching
 * frame parsed by any instance sets them.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model.CommandModels
{
    /// <summary>
    /// PlutoLicenseSetting
    /// </summary>
    public class PlutoLicenseSetting
    {
        public int numberOfLicenses { get; set; }
        public long SerialNumber { get; private set; }
        public string SoftwareVersion { get; private set; }
        public static bool IsEncryptionSupported { get; set; } = false;
        public int NoOfLoopsFitted { get; set; }
        public LoopDriverProtocol LoopProtocol { get; private set; }
        public bool IsConfigProtocolSupported { get; set; }
        public PanelVariant PanelTypeVariant { get; set; }
        public LoopType PanelLoopType { get; set; }
        public int LogPosition { get; set; }
        public int LogEntrySize { get; set; }
        /// <summary>
        /// Filled in place by Array.Copy, so the array object stays the same while its 64 bytes
        /// change.
        /// </summary>
        public static byte[] PanelPubKey = new byte[64];
        public bool IsSessionIdRecived { get; set; }
        public static byte[] SessionTag = new byte[16];
        public static uint EncryptedSessionId = 0x00;
        public static byte[] EncryptedSeesionIdbytes = new byte[20];
        public bool IsValidPubKeyReceived { get; set; }

        public PlutoLicenseSetting()
        {

        }

        /// <summary>
        /// Get Panel response payload as input 
        /// </summary>
        /// <param name="responseList"></param>
        public PlutoLicenseSetting(List<byte[]> responseList, bool isOnlySerialNumber = true)
        {
            // With isOnlySerialNumber false nothing is parsed. Frames are read in list order, so
            // when two frames set the same property the later one wins.
            if (isOnlySerialNumber)
            {

                foreach (var data in responseList)
                {
                    if (data.Length > 3 && data[3] == 0x81)//Serial Number
                    {
                        if (data.Length >= 17)
                        {
                            // The 12 bytes from offset 5 are reversed on little-endian hosts and
                            // only the first four are read. The serial therefore comes from frame
                            // bytes 13 to 16 as a big-endian number; for example, 00 00 01 02
                            // there gives 258.
                            byte[] serailNumberBytes = new byte[12];
                            Array.Copy(data, 5, serailNumberBytes, 0, 12);
                            if (BitConverter.IsLittleEndian)
                            {
                                Array.Reverse(serailNumberBytes);
                            }
                            int num = BitConverter.ToInt32(serailNumberBytes, 0);
                            this.SerialNumber = num;
                        }
                    }
                    else if (data.Length > 18 && data[3] == 0xCB)//PC_System_Capabilities
                    {
                        PlutoPanelCapabilities plutoPanelCapabilities = new PlutoPanelCapabilities(data);
                        LoopProtocol = plutoPanelCapabilities.LoopDriverProtocol;
                        NoOfLoopsFitted = plutoPanelCapabilities.NoOfLoopsFitted;
                        LogPosition = plutoPanelCapabilities.LogPosition;
                        LogEntrySize = plutoPanelCapabilities.LogEntrySize;
                    }
                    // An identification frame later in the list replaces the SerialNumber read
                    // from a serial-number frame, and the reverse also holds.
                    if (data.Length > 39 && data[3] == 0xC9)//PC_SystemIdentification
                    {
                        PlutoPanelSoftware plutoPanelSoftware = new PlutoPanelSoftware(data);
                        SerialNumber = plutoPanelSoftware.SerialNumber;
                        SoftwareVersion = plutoPanelSoftware.SoftwareVersion;
                        IsConfigProtocolSupported = plutoPanelSoftware.IsConfigProtocolSupported;
                        IsEncryptionSupported = plutoPanelSoftware.IsEncryptionSupported;
                        PanelTypeVariant = plutoPanelSoftware.PanelTypeVariant;
                        PanelLoopType = plutoPanelSoftware.PanelLoopType;
                    }
                    //PC_ENCRYPTION_controller_public_key_req response
                    if (data.Length >= 68 && data[3] == 0x93)//PC_ENCRYPTION_controller_public_key_req
                    {
                        // When the first three key bytes and frame bytes 61 to 63 all equal 0x55,
                        // the key is marked not valid and PanelPubKey keeps its previous contents.
                        // Otherwise the 64 bytes from offset 4 are copied into it.
                        if (data[4] == 0x55 && data[5] == 0x55 && data[6] == 0x55 && data[61] == 0x55 && data[62] == 0x55 && data[63] == 0x55)
                        {
                            this.IsValidPubKeyReceived = false;
                        }
                        else
                        {
                            Array.Copy(data, 4, PanelPubKey, 0, 64);
                            this.IsValidPubKeyReceived = true;
                        }
                    }

                    //PC_ENCRYPTION_SessionID_RESP
                    if (data.Length > 23 && data[3] == 0x95)//PC_ENCRYPTION_SessionID_RESP
                    {
                        this.IsSessionIdRecived = true;
                        // The 20 bytes from offset 4 are kept whole, and the tag is the 16 of them
                        // after the first four. Those first four bytes also give
                        // EncryptedSessionId read little-endian, so 01 02 00 00 gives 513.
                        Array.Copy(data, 4, EncryptedSeesionIdbytes, 0, 20);
                        Array.Copy(data, 8, SessionTag, 0, 16);
                        EncryptedSessionId = data[4] + ((UInt32)data[5] << 8) + ((UInt32)data[6] << 16) + ((UInt32)data[7] << 24);
                    }
                }
            }
        }

    }
}
