/*
 * Holds what a panel reports it can do, parsed from its capabilities message. The byte constructor
 * walks the buffer with a running index after a four-byte header. It reads most counts as single
 * bytes and the two log values as byte pairs. A language list follows whose length comes from the
 * buffer itself, so every later offset shifts with the language count. Two trailing blocks are
 * read only when the buffer is long enough.
 */
using System;
using System.Collections.Generic;
using SQLite;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions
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

        public int PreConfigMaxSensor { get; set; }

        public int PreConfigMaxModule { get; set; }

        [Ignore]
        public List<PanelLanguage> listLangSupported { get; set; }

        public PanelCapabilities()
        {
        }
        public PanelCapabilities(byte[] data)
        {
            int i = 4;
            LoopDriverProtocol = (LoopDriverProtocol)Convert.ToInt32(data[i++]);
            NoOfLoopsFitted = Convert.ToInt32(data[i++]);
            NoOfLoopsUsed = Convert.ToInt32(data[i++]);
            NoOfZones = Convert.ToInt32(data[i++]);
            NoOfPatterns = Convert.ToInt32(data[i++]);
            NoOfTimers = Convert.ToInt32(data[i++]);
            NoOfUserCode = Convert.ToInt32(data[i++]);
            LogEntrySize = (int)Utilities.CombineLSBandMSB(data[i++], data[i++]);
            LogPosition = (int)Utilities.CombineLSBandMSB(data[i++], data[i++]);
            i++; //Bit Map
            // Inverted: a 0 byte means Level 3.
            IsLevel3 = !Convert.ToBoolean(data[i++]);
            i++;
            i++;
            i++;
            NoOfSupportedLang = Convert.ToInt32(data[i++]);
            listLangSupported = new List<PanelLanguage>();
            // One byte per language, cast to the enum without a range check.
            for (int j = 1; j <= NoOfSupportedLang; j++)
            {
                listLangSupported.Add((PanelLanguage)(int)data[i++]);
            }

            // With two languages the list ends at offset 23, so RegionNumber is read at 25 and
            // IsHGR at 26, and the index stops at 28.
            if (data.Length > 31)
            {
                i++;
                i++;
                RegionNumber = Convert.ToInt32(data[i++]);
                IsHGR = Convert.ToBoolean(data[i++]);
                i++;

                // Continuing that example, the two preset limits at 28 and 29 are read only when
                // the buffer holds at least 32 bytes.
                if (i < data.Length - 3)
                {
                    PreConfigMaxSensor = Convert.ToInt32(data[i++]);
                    PreConfigMaxModule = Convert.ToInt32(data[i++]);
                }
            }
        }
    }
}
