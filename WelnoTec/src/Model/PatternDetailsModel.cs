/*
 * Turns an output pattern's binary record into a list of per-zone modes and back, and also serves
 * as a stored pattern row. The byte constructor reads the fixed fields first. It then splits each
 * mode byte into two zones through GetOutputZonalOperation and GenerateZoneDetailsModel, which
 * also track where the last run of equal modes begins from zone 6 on. That run is then folded into
 * a single entry numbered 161. GetBytes rebuilds the mode bytes from ListOfZones, reusing the
 * final entry's mode for zones the folded list no longer holds.
 */
using DeviceCommunicator.Request;
using DeviceCommunicator.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelnoTec.Model
{
    public class PatternDetailsModel : BaseDetailsModel
    {
        public PatternMode PatternZoneMode;
        public int PatternNumber { get; set; }
        public string PatternName { get; set; }
        public int PanelID { get; set; }
        public int PatternDelay { get; set; }
        public Boolean ISDeleted { get; set; }
        public Boolean ISMigrated { get; set; }
        public int AppVersion { get; set; }
        public DateTime CreatedTimeStamp { get; set; }
        public DateTime LastModifiedTimeStamp { get; set; }
        [SQLite.Ignore]
        public List<DeviceDetailModel> ListOfDevices { get; set; }
        [SQLite.Ignore]
        public List<ZoneDetailsModel> ListOfZones { get; set; }
        public int StartZone { get; set; }
        public int NoofZones { get; set; }

        /// <summary>
        /// Shared by GenerateZoneDetailsModel and the byte constructor. While zones are read, these
        /// two fields track the zone where the last change of mode began among zones 6 and up,
        /// starting from zone 6 and mode ON.
        /// </summary>
        int uniquePatternModeStartZone = 6;
        PatternMode uniquePatternMode = PatternMode.ON;

        public PatternDetailsModel() { }
        public PatternDetailsModel(EntityModel model)
            : base(model)
        {

        }
        /// <summary>
        /// Skips the first four bytes. Byte 4 is the pattern number, byte 7 the start zone and byte
        /// 8 the zone count, and each following byte carries two zone modes.
        /// </summary>
        public PatternDetailsModel(byte[] dataByte)
        {
            int nCount = 4;

            PatternNumber = Convert.ToInt32(dataByte[nCount++]);
            // Byte 5 is the MSB and byte 6 the LSB, the order GetBytes writes them in.
            PatternDelay = Utilities.CombineLSBandMSB(dataByte[nCount++], dataByte[nCount++]);
            StartZone = Convert.ToInt32(dataByte[nCount++]);
            NoofZones = Convert.ToInt32(dataByte[nCount++]);
            ListOfZones = new List<ZoneDetailsModel>();

            // Zone numbers count from 1 here, not from StartZone. With NoofZones = 3 the loop
            // reads two bytes: zones 1 and 2 from the first and zone 3 from the second.
            for (int nZone = 0, nCurrentZone = 1; nZone < ((NoofZones + 1) / 2); nZone++)
            {
                GetOutputZonalOperation(dataByte[nCount++], nCurrentZone);
                nCurrentZone = nCurrentZone + 2;
            }
            //Updating start zone and end pattern zone for unqiue mode
            List<ZoneDetailsModel> listOfZoneDetailsModel = new List<ZoneDetailsModel>();
            // Keeps the zones before the start of the last run, turns that zone into one entry
            // numbered 161 covering the range up to 160, and drops every later zone. For example,
            // ten zones where 6 and 7 are ON and 8 to 10 share another mode give zones 1 to 7 plus
            // an entry 161 described as "8 - 160". With fewer than six zones the list is
            // unchanged.
            foreach (ZoneDetailsModel zoneDetail in ListOfZones)
            {
                if (zoneDetail.ZoneNumber >= 6)
                {
                    if (uniquePatternModeStartZone == zoneDetail.ZoneNumber)
                    {
                        zoneDetail.ZoneNumber = 161; // change it to end pattern of Unique mode
                        zoneDetail.ZoneDescription = Convert.ToString(uniquePatternModeStartZone) + " - 160";
                        listOfZoneDetailsModel.Add(zoneDetail);
                        break;
                    }
                }
                listOfZoneDetailsModel.Add(zoneDetail);
            }
            ListOfZones.Clear();
            ListOfZones = listOfZoneDetailsModel; //Copy the new list
        }
        /// <summary>
        /// ZoneNumber is a local copy, so the increment only selects the second zone; for an odd
        /// count the last byte's high half is not read.
        /// </summary>
        void GetOutputZonalOperation(Byte data, int ZoneNumber)
        {
            PatternMode enmPatternModeX = (PatternMode)Utilities.extract<byte>(data, 0, 3);
            GenerateZoneDetailsModel(enmPatternModeX, ZoneNumber);
            ZoneNumber++;
            if (ZoneNumber > NoofZones) return;
            PatternMode enmPatternModeY = (PatternMode)Utilities.extract<byte>(data, 4, 7);
            GenerateZoneDetailsModel(enmPatternModeY, ZoneNumber);
        }
        void GenerateZoneDetailsModel(PatternMode patternMode, int zoneNumber)
        {
            ZoneDetailsModel zoneDetaisModel = new ZoneDetailsModel();
            zoneDetaisModel.ZoneNumber = zoneNumber;
            zoneDetaisModel.patternMode = patternMode;
            // Zones below 6 never affect the tracked run. From zone 6 on, a mode that differs from
            // the tracked one starts a new run, while equal neighbours extend it.
            if (zoneDetaisModel.ZoneNumber >= 6)
            {
                if (uniquePatternMode != patternMode)
                {
                    // its new pattern mode
                    uniquePatternModeStartZone = zoneNumber;
                    uniquePatternMode = patternMode;
                }
            }
            ListOfZones.Add(zoneDetaisModel);
        }
        /// <summary>
        /// Writes the same fields the byte constructor reads, without its first four bytes. It then
        /// adds (NoofZones + 1) / 2 mode bytes, each built from a pair of consecutive ListOfZones
        /// entries.
        /// </summary>
        public byte[] GetBytes()
        {
            try
            {
                Byte[] bOutputPattern = new byte[100];
                int nCount = 0;

                bOutputPattern[nCount++] = Convert.ToByte(PatternNumber);
                bOutputPattern[nCount++] = Utilities.GetMSB(PatternDelay);
                bOutputPattern[nCount++] = Utilities.GetLSB(PatternDelay);
                bOutputPattern[nCount++] = Convert.ToByte(StartZone);
                bOutputPattern[nCount++] = Convert.ToByte(NoofZones);

                int nListCount = 0;
                for (int nZone = 0; nZone < ((NoofZones + 1) / 2); nZone++)
                {
                    PatternMode patternMode1, patternMode2;
                    // Once the list is used up, its last entry's mode fills both halves, spreading
                    // the folded entry 161 over the remaining zones; Last throws
                    // InvalidOperationException on an empty list.
                    if (nListCount > ListOfZones.Count - 1)
                    {
                        patternMode1 = ListOfZones.Last().patternMode;
                        patternMode2 = patternMode1;
                    }
                    else
                    {
                        patternMode1 = ListOfZones[nListCount].patternMode;
                        if (nListCount < ListOfZones.Count - 1)
                            patternMode2 = ListOfZones[nListCount + 1].patternMode;
                        else
                            patternMode2 = patternMode1;
                    }
                    bOutputPattern[nCount++] = GetZonalOperation(patternMode1, patternMode2);
                    // The index moves only while more than one entry remains from it. In the
                    // ten-zone example, the eight entries give bytes for entries 0-1, 2-3, 4-5 and
                    // 6-7, then a fifth byte with entry 161's mode in both halves, so zones 8 to
                    // 10 come back with that mode.
                    if (ListOfZones.Count - 1 > nListCount)
                        nListCount += 2;
                }
                Array.Resize(ref bOutputPattern, nCount);
                return bOutputPattern;
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }
        /// <summary>
        /// Prepare Output Point settings byte .
        /// </summary>
        /// <returns></returns>
        private byte GetZonalOperation(PatternMode param1, PatternMode param2)
        {
            // Puts param1 in the low half and param2 in the high half, the halves the byte
            // constructor reads as zone n and zone n + 1.
            byte data = 0;
            data = Convert.ToByte(Utilities.Insert<PatternMode>(data, param1, 0, 2));
            data = Convert.ToByte(Utilities.Insert<PatternMode>(data, param2, 4, 6));
            return data;
        }
    }
}
