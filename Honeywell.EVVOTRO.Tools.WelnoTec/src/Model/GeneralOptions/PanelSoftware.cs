/*
 * Decodes a panel's software details from a byte buffer and flags whether its protocol version
 * reaches the supported minimum set in Constants.
 */
using System;
using System.Text;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions
{
    public class PanelSoftware
    {
        public string SoftwareVersion { get; set; }

        public Int32 MajorProtocolVersion { get; set; }

        public Int32 MinorProtocolVersion { get; set; }

        /// <summary>
        /// The default of true applies only to the parameterless constructor; the byte constructor
        /// always overwrites it.
        /// </summary>
        public bool IsConfigProtocolSupported { get; set; } = true;
        public PanelSoftware() { }
        public PanelSoftware(byte[] data)
        {
            // The version text is the 20 bytes at offsets 4 to 23, read as UTF-8. Together with
            // the two version bytes that follow, data needs at least 26 bytes.
            int offset = 4;

            SoftwareVersion = System.Text.Encoding.UTF8.GetString(data, offset, 20);
            // Only trailing spaces are trimmed; any other padding stays in the text.
            SoftwareVersion = SoftwareVersion.TrimEnd(' ');

            MajorProtocolVersion = data[24];
            MinorProtocolVersion = data[25];
            // The version is compared as major.minor against 5.7, so 5.7, 6.0 and 6.9 pass
            // while 5.6 does not.
            if (MajorProtocolVersion > Constants.SUPPORTED_MAJOR_VERSION || (MajorProtocolVersion == Constants.SUPPORTED_MAJOR_VERSION && MinorProtocolVersion >= Constants.SUPPORTED_MINOR_VERSION))
            {
                IsConfigProtocolSupported = true;
            }
            else
            {
                IsConfigProtocolSupported = false;
            }
            
        }

    }
}
