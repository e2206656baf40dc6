/*
 * Builds a panel's licence-related details from a list of response frames, picking each frame's
 * meaning from its byte at index 3. One code gives a four-byte serial number, another hands the
 * frame to PanelCapabilities for the loop driver protocol, and a third hands it to PanelSoftware
 * for config protocol support. The parsed properties have private setters, so the list constructor
 * is the only place that fills them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using WelnoTec.Model.GeneralOptions;

namespace WelnoTec.Model
{
    public class LicenseSetting
    {
        public int numberOfLicenses;
        byte[] result;
        [AutoIncrement, PrimaryKey]
        public int Id { get; set; }
        public int SerialNumber { get; private set; }
        public WelnoTec.Model.GeneralOptions.LoopDriverProtocol LoopProtocol { get; private set; }
        public Boolean IsConfigProtocolSupported { get; set; } = false;
        public LicenseSetting() { }

        /// <summary>
        /// Frames are read only when isOnlySerialNumber is true; otherwise every property keeps its
        /// default. A later frame with the same code overwrites the value set by an earlier one.
        /// </summary>
        public LicenseSetting(List<Byte[]> responseList, bool isOnlySerialNumber = true)
        {
            if (isOnlySerialNumber)
            {
                foreach (Byte[] item in responseList)
                {
                    if (item.Length > 3 && item[3] == 129)
                    {
                        // Frames of 10 bytes or fewer are skipped, which keeps the four-byte copy
                        // from index 5 inside the array.
                        if (item.Length > 10)
                        {
                            byte[] tmpBytes = new byte[4]; //Assume serialnumber is 4 bytes.
                            Array.Copy(item, 5, tmpBytes, 0, 4);

                            // The bytes arrive most significant first; reversing them on
                            // little-endian hosts lets BitConverter read them, so 00 00 01 02
                            // gives 258.
                            if (BitConverter.IsLittleEndian)
                                Array.Reverse(tmpBytes);

                            int convertedSerialNumber = BitConverter.ToInt32(tmpBytes, 0);

                            SerialNumber = convertedSerialNumber;
                        }
                    }
                    else if (item.Length > 3 && item[3] == 0xCB)
                    {
                        PanelCapabilities panelCapabilities = new PanelCapabilities(item);
                        LoopProtocol = panelCapabilities.LoopDriverProtocol;
                    }
                    else if (item.Length > 20 && item[3] == 0xC9)
                    {
                        // Software frames must also be longer than 20 bytes before PanelSoftware
                        // parses them.
                        PanelSoftware Software = new PanelSoftware(item);
                        IsConfigProtocolSupported = Software.IsConfigProtocolSupported;
                    }
                }
            }
        }
    }
}
