/*
 * Decodes a system identification response into its fields. These are a 20-byte version text from
 * offset 4, protocol major and minor at 24 and 25, a 12-character decimal serial number at 26 to
 * 37, and loop type and variant bytes at 38 and 39. The protocol version decides the
 * config-protocol and encryption flags.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DataAccess.Common;
using System;
using System.Text;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model.CommandModels
{
    public class PlutoPanelSoftware
    {
        public string SoftwareVersion { get; set; }
        public long SerialNumber { get; set; }
        public PanelVariant PanelTypeVariant { get; set; }
        public LoopType PanelLoopType { get; set; }
        public int MajorProtocolVersion { get; set; }
        public int MinorProtocolVersion { get; set; }
        /// <summary>
        /// These start as true, but the byte constructor always overwrites both from the protocol
        /// version.
        /// </summary>
        public bool IsConfigProtocolSupported { get; set; } = true;
        public bool IsEncryptionSupported { get; set; } = true;

        public PlutoPanelSoftware()
        {

        }
        public PlutoPanelSoftware(byte[] data)
        {
            // Any failure, such as a frame shorter than 40 bytes, leaves the constructor as an
            // exception.
            try
            {
                int itr = 4;//excluding header
                // Zero padding becomes spaces that are trimmed from the end only, so "V1" followed
                // by 18 zero bytes gives "V1", while leading spaces stay.
                this.SoftwareVersion = (Encoding.UTF8.GetString(data, itr, 20)).ToString();
                this.SoftwareVersion = (((string)SoftwareVersion).Replace('\0', ' ')).TrimEnd(' ');
                this.MajorProtocolVersion = (int)data[24];
                this.MinorProtocolVersion = (int)data[25];
                // The version is compared as major then minor, so version 6.3 counts as supported
                // and 5.6 does not.
                if (this.MajorProtocolVersion > 5 || (this.MajorProtocolVersion == 5 && this.MinorProtocolVersion >= 7))
                {
                    this.IsConfigProtocolSupported = true;
                }
                else
                {
                    this.IsConfigProtocolSupported = false;
                }
                // Compared as major then minor too: 5.12 and 6.0 count as supported, 5.11 does
                // not.
                if (this.MajorProtocolVersion > 5 || (this.MajorProtocolVersion == 5 && this.MinorProtocolVersion > 11))
                {
                    this.IsEncryptionSupported = true;
                }
                else
                {
                    this.IsEncryptionSupported = false;
                }
                // The 12 bytes are decoded as UTF-8 text and parsed as a decimal number, so
                // "000000012345" gives 12345. Text that is not a decimal integer makes
                // Convert.ToInt64 throw FormatException.
                byte[] serailNumberBytes = new byte[12];
                Array.Copy(data, 26, serailNumberBytes, 0, 12);
                char[] packetCount = new UTF8Encoding().GetChars(serailNumberBytes);
                string packetCountStr = string.Empty;
                foreach (char c in packetCount)
                {
                    packetCountStr += c.ToString();
                }
                long serailNumber = Convert.ToInt64(packetCountStr);
                this.SerialNumber = serailNumber;
                this.PanelLoopType = (LoopType)(Convert.ToInt32(data[38]));
                // The variant byte is cast to the panel's own variant enum and translated,
                // together with the loop type, into the tool's PanelVariant.
                this.PanelTypeVariant = CommonUtilities.ConvertToToolAppPanelVariant((PlutoPanelVariant)(Convert.ToInt32(data[39])), this.PanelLoopType);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
