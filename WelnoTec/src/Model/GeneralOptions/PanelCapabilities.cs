/*
 * Decodes a panel capability frame into counts and flags, reading one byte per field from offset 4
 * in a fixed order, so any change to the byte layout means reordering these reads.
 * BitMapLoopDriverProtocol, IsTeltavio, Honeywell, Is32KBLang, NoOfSubAddress, LanguageCode,
 * LanguageHexVer and CharctersetSupport are not set by the byte constructor and keep their
 * defaults.
 */
using DeviceCommunicator.Utils;
using System;
using System.Collections.Generic;

namespace WelnoTec.Model.GeneralOptions
{
    public class PanelCapabilities 
    {
        public LoopDriverProtocol LoopDriverProtocol { get; set; }

        public int NoOfLoopsFitted { get; set; }

        public int NoOfLoopsUsed { get; set; }

        public int NoOfZones { get; set; }

        public int NoOfPatterns { get; set; }

        public int NoOfTimers { get; set; }

        public int NoOfUserCode { get; set; }

        public int LogEntrySize { get; set; }

        public int LogPosition { get; set; }

        public LoopDriverProtocol BitMapLoopDriverProtocol { get; set; }

        public bool IsLevel3 { get; set; }

        public bool IsTeltavio { get; set; }

        public bool Honeywell { get; set; }

        public bool Is32KBLang { get; set; }

        public int NoOfSubAddress { get; set; }

        public int NoOfSupportedLang { get; set; }

        public PanelLanguage LanguageCode { get; set; }

        public int LanguageHexVer { get; set; }

        public int RegionNumber { get; set; }

        public bool IsHGR { get; set; }

        public int CharctersetSupport { get; set; }
        
        public int PreConfigMaxSensor { get; set; } = 0;

        public int PreConfigMaxModule { get; set; } = 0;

        /// <summary>
        /// Marked SQLite.Ignore, so the language list is not a stored column; the parameterless
        /// constructor leaves it null.
        /// </summary>
        [SQLite.Ignore]
        public List<PanelLanguage> listLangSupported { get; set; }

        public PanelCapabilities (byte[] data)
        {
            int i = 4;
            LoopDriverProtocol = (LoopDriverProtocol)Convert.ToInt32(data[i++]);

            NoOfLoopsFitted = Convert.ToInt32(data[i++]);

            NoOfLoopsUsed = Convert.ToInt32(data[i++]);

            NoOfZones = Convert.ToInt32(data[i++]);

            NoOfPatterns =  Convert.ToInt32(data[i++]);

            NoOfTimers =  Convert.ToInt32(data[i++]);

            NoOfUserCode =  Convert.ToInt32(data[i++]);

            // C# evaluates arguments left to right, so the byte at offset 11 is passed first and
            // offset 12 second.
            LogEntrySize = Utilities.CombineLSBandMSB(data[i++], data[i++]); // LSB & MSB
            LogPosition = Utilities.CombineLSBandMSB(data[i++], data[i++]); // Log Postion

            i++;//Loop Drive Protocol

            // The flag is inverted: a zero byte at offset 16 means level 3.
            IsLevel3 = !Convert.ToBoolean(data[i++]);

            i++;//Is Le1

            i++;// Autouse E11

            i++;// autouse detector

            NoOfSupportedLang = Convert.ToInt32(data[i++]);//Supported Languages
            listLangSupported = new List<PanelLanguage>();//Enum PanelLanguage
            // The count byte at offset 20 sets how many language bytes follow; with two languages
            // they sit at offsets 21 and 22, and i ends at 23.
            for (int j = 1; j <= NoOfSupportedLang; j++)
            {
                listLangSupported.Add((PanelLanguage)data[i++]);
            }


            // Longer frames carry extra fields: with two languages, the region is at offset 25,
            // HGR at 26, and i reaches 28.
            if (data.Length > 31)
            {
                i++;
                i++;
                RegionNumber = Convert.ToInt32(data[i++]); // Region Number
                IsHGR = Convert.ToBoolean(data[i++]);//Hgr=1   73
                i++;//Multiline
                // Continuing that example, the limits at offsets 28 and 29 are read only when 28 <
                // Length - 3, that is in a frame of at least 32 bytes; otherwise they stay 0.
                if (i < data.Length - 3)
                {
                    PreConfigMaxSensor = Convert.ToInt32(data[i++]);
                    PreConfigMaxModule = Convert.ToInt32(data[i++]);
                }
            }
        }

        public PanelCapabilities()
        {

        }
    }
}
