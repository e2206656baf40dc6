/*
 * Parses a panel software frame: a 20-byte UTF-8 version string at offsets 4 to 23, with trailing
 * spaces trimmed, then major and minor protocol numbers at offsets 24 and 25. From those numbers
 * it derives whether the configuration protocol is supported.
 */
using System;
using System.Text;

namespace WelnoTec.Model.GeneralOptions
{
    public class PanelSoftware
    {
        public string SoftwareVersion { get; set; }
        public int MajorProtocolVersion { get; set; }
        public int MinorProtocolVersion { get; set; }

        public bool IsConfigProtocolSupported { get; set; } = true;
        public PanelSoftware(byte[] data)
        {
            int i = 4;

            SoftwareVersion = Encoding.UTF8.GetString(data, i, (20));
            SoftwareVersion = SoftwareVersion.TrimEnd(' ');

            MajorProtocolVersion = data[24];
            MinorProtocolVersion = data[25];

            // The minor part only counts when the major is 5, so 6.0 and 5.7 both pass.
            if (MajorProtocolVersion > 5 || (MajorProtocolVersion == 5 && MinorProtocolVersion >= 7))
                IsConfigProtocolSupported = true;
            else
                IsConfigProtocolSupported = false;
        }
        /// <summary>
        /// This constructor leaves IsConfigProtocolSupported at its initial value of true.
        /// </summary>
        public PanelSoftware()
        {

        }
    }
}
