/*
 * Decodes a capabilities response frame into counts and flags, reading from offset 4 with a
 * running index. Most fields are one byte, while pattern count, log entry size and log position
 * each take two bytes passed to Utilities.CombineLSBandMSB. Skipped bytes are stepped over with
 * bare increments, so adding or removing a read shifts every later field.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using SQLite;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model.CommandModels
{
    public class PlutoPanelCapabilities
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
        /// <summary>
        /// Marked [Ignore] so SQLite-net does not map the list to a column.
        /// </summary>
        [Ignore]
        public List<PanelLanguage> listLangSupported { get; set; }
        public PanelLanguage LanguageCode { get; set; }
        public int LanguageHexVer { get; set; }
        public int RegionNumber { get; set; }
        public bool IsHGR { get; set; }
        public int CharctersetSupport { get; set; }
        public int PreConfigMaxSensor { get; set; }
        public int PreConfigMaxModule { get; set; }

        public PlutoPanelCapabilities()
        {

        }
        public PlutoPanelCapabilities(byte[] data)
        {
            int Count = 4;//excluding header and payload
            LoopDriverProtocol = (LoopDriverProtocol)Convert.ToInt32(data[Count++]);
            NoOfLoopsFitted = Convert.ToInt32(data[Count++]);
            NoOfLoopsUsed = Convert.ToInt32(data[Count++]);
            NoOfZones = Convert.ToInt32(data[Count++]);
            // C# evaluates arguments left to right, so the earlier byte is always passed first.
            NoOfPatterns = Utilities.CombineLSBandMSB(data[Count++], data[Count++]);
            NoOfTimers = Convert.ToInt32(data[Count++]);
            NoOfUserCode = Convert.ToInt32(data[Count++]);
            LogEntrySize = Utilities.CombineLSBandMSB(data[Count++], data[Count++]);
            LogPosition = Utilities.CombineLSBandMSB(data[Count++], data[Count++]);
            Count++;
            // The flag is inverted: a zero byte sets IsLevel3 true, and any non-zero byte sets it
            // false.
            IsLevel3 = !((Convert.ToBoolean(data[Count++])));
            Count++;
            Count++;
            Count++;
            // The language count sits at offset 21, and codes follow one byte each from offset 22.
            // The loop stops early when the frame ends, so a count of 3 in a 24-byte frame yields
            // two languages. A frame under 22 bytes throws here.
            NoOfSupportedLang = Convert.ToInt32(data[Count++]);
            this.listLangSupported = new List<PanelLanguage>();
            for (int SuppLang = 1; SuppLang <= NoOfSupportedLang && Count < data.Length; SuppLang++)
            {
                this.listLangSupported.Add((PanelLanguage)(int)data[Count++]);
            }
            // Requires a frame over 31 bytes with at least four bytes left after the languages.
            // Two bytes are skipped, then come the region and HGR bytes; with two languages these
            // are read at offsets 26 and 27.
            if (data.Length > 31 && data.Length > Count + 3)
            {
                Count++;
                Count++;
                RegionNumber = Convert.ToInt32(data[Count++]);
                IsHGR = Convert.ToBoolean(data[Count++]);
                Count++;
            }
        }
    }
}
