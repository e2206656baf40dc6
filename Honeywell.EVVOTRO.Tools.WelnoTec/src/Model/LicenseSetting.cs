/*
 * Builds panel licence details from a list of raw panel responses, routing each response by its
 * byte 3 to one of three parsers: a serial number read directly, a loop driver protocol copied
 * from a PanelCapabilities parse and a config-protocol flag copied from a PanelSoftware parse.
 * Responses of any other kind are ignored, and a later response of the same kind overwrites the
 * value from an earlier one.
 */
using SQLite;
using System;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.DataAccess;


namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class LicenseSetting
    {
        public int numberOfLicenses { get; set; }

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int SerialNumber { get; private set; }
        public LoopDriverProtocol LoopProtocol { get; private set; }

        public bool IsConfigProtocolSupported { get; set; }
        public LicenseSetting()
        {
        }

        public LicenseSetting(List<byte[]> responseList, bool isOnlySerialNumber = true)
        {
            // With isOnlySerialNumber false nothing is parsed, so every property keeps its
            // default.
            if (isOnlySerialNumber)
            {
                foreach (var responseDataArray in responseList)
                {
                    //Panel option response
                    if (responseDataArray.Length > 3 && responseDataArray[3] == 129)
                    {
                        // Only responses longer than 10 bytes give a serial; shorter ones of this
                        // kind leave SerialNumber at 0.
                        if (responseDataArray.Length > 10)
                        {
                            byte[] snBytes = new byte[4];
                            Array.Copy(responseDataArray, 5, snBytes, 0, 4);
                            // Bytes 5 to 8 are big-endian, and reversing them on a little-endian
                            // host makes ToInt32 read them in that order: 00 00 01 02 gives 258.
                            if (BitConverter.IsLittleEndian)
                            {
                                Array.Reverse(snBytes);
                            }
                            var snFromByte = BitConverter.ToInt32(snBytes, 0);
                            SerialNumber = snFromByte;
                        }
                    }
                    //Panel capabilities response
                    else if (responseDataArray.Length > 3 && responseDataArray[3] == 203)
                    {
                        var panelCap = new Model.GeneralOptions.PanelCapabilities(responseDataArray);
                        LoopProtocol = panelCap.LoopDriverProtocol;
                    }
                    //Panel software response
                    else if (responseDataArray.Length > 20 && responseDataArray[3] == 201)
                    {
                        var panelSoft = new Model.GeneralOptions.PanelSoftware(responseDataArray);
                        IsConfigProtocolSupported = panelSoft.IsConfigProtocolSupported;
                    }
                }
            }
        }
    }
}
