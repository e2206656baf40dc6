using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Newtonsoft.Json;
namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    /// <summary>
    /// Pattern record that also turns the pattern message into a list of per-zone modes, packed two
    /// zones per byte.
    /// </summary>
    public class PatternDetailsModel : BaseDetailsModel
    {
        #region Propties
        /// <summary>
        /// PatternZone - Number -FireAlarm
        /// </summary>
        public int PatternNumber { get; set; }
        /// <summary>
        /// PatternZone - Name
        /// </summary>
        public string PatternName { get; set; }

        public int PanelID { get; set; }

        /// <summary>
        /// Force delay time
        /// </summary>
        public int PatternDelay { get; set; }

        /// <summary>
        /// Delete Flag
        /// </summary>
        public bool ISDeleted { get; set; }
        /// <summary>
        /// Migrated Flag
        /// </summary>
        public bool ISMigrated { get; set; }
        /// <summary>
        /// Application Version
        /// </summary>
        public int AppVersion { get; set; }
        /// <summary>
        /// Created Time Stamp.
        /// </summary>
        public DateTime CreatedTimeStamp { get; set; }

        /// <summary>
        /// LastModified  Time Stamp.
        /// </summary>
        public DateTime LastModifiedTimeStamp { get; set; }

        /// <summary>
        /// This is virtual relational Property in Database for Supplement Devices loaded with PatternZone
        /// </summary>
        [Ignore]
        public List<DeviceDetailModel> ListOfDevices { get; set; }

        [Ignore]
        public List<ZoneDetailsModel> ListOfZones { get; set; }

        /// <summary>
        /// Output pattern start zone
        /// </summary>
        public int StartZone { get; set; }

        /// <summary>
        /// Total Number of Zones in Pattern
        /// </summary>
        public int NoofZones { get; set; }

        /// <summary>
        /// Pattern opearted Mode assigned to output point
        /// </summary>
        public PatternMode PatternZoneMode { get; set; }

        #endregion
        public PatternDetailsModel()
        {

        }
        public PatternDetailsModel(EntityModel model)
            : base(model)
        {
        }

        /// <summary>
        /// Tracks the first zone, from zone 6 on, where the mode changes; the parsed zone list is
        /// cut off at that point.
        /// </summary>
        private int uniquePatternModeStartZone = 6;
        private PatternMode uniquePatternMode ;

        public PatternDetailsModel(byte[] dataByte)
        {
            //start after 0x00000004 bytes
            int i = 4;

            //get output pattern number
            PatternNumber = Convert.ToInt32(dataByte[i++]);

            //get force delay time
            PatternDelay = Utilities.CombineLSBandMSB(dataByte[i++], dataByte[i++]);

            //get start zone
            StartZone = Convert.ToInt32(dataByte[i++]);

            //get number of zones
            NoofZones = Convert.ToInt32(dataByte[i++]);
            
            ListOfZones = new List<ZoneDetailsModel>();

            // Zone numbers start at 1 and go up two per byte; 6 zones produce zones 1 to 6 from 3
            // bytes.
            for (int nPatternOffset = 0, n = 1;  nPatternOffset < (NoofZones + 1) / 2; nPatternOffset++, n+=2)
            {
                GetOutputZonalOperation(dataByte[i++], n);
            }

            List<ZoneDetailsModel> updatedList = new List<ZoneDetailsModel>();
            foreach (var item in ListOfZones)
            {
                // The zone where the mode run starts stands for the range up to 160, so it is
                // renumbered 161 and labelled like "7 - 160".
                if (item.ZoneNumber >= 6 && uniquePatternModeStartZone == item.ZoneNumber)
                {
                    item.ZoneNumber = 161;
                    item.ZoneDescription = uniquePatternModeStartZone.ToString() + " - 160";
                    updatedList.Add(item);
                    //exit at 1st unique pattern
                    break; 
                }
                else
                {
                    updatedList.Add(item);
                }
            }
            ListOfZones.Clear();
            ListOfZones = updatedList;
        }

        /// <summary>
        /// Deserialize the Zonal Opeartion
        /// </summary>
        /// <param name="data"></param>
        private void GetOutputZonalOperation(byte data, int ZoneNumber)
        {
            //first zone
            PatternMode PatternModeFirstZone = (PatternMode)Utilities.extract<byte>(data, 0, 3);
            GenerateZoneDetailsModel(PatternModeFirstZone, ZoneNumber);
            ZoneNumber++;
            if (ZoneNumber > NoofZones) return;
            //second
            PatternMode PatternModeSecondZone = (PatternMode)Utilities.extract<byte>(data, 4, 7);
            GenerateZoneDetailsModel(PatternModeSecondZone, ZoneNumber);
        }

        private void GenerateZoneDetailsModel(PatternMode patternMode, int zoneNumber)
        {
            ZoneDetailsModel Model = new ZoneDetailsModel();
            Model.ZoneNumber =  zoneNumber;
            Model.patternMode = patternMode;
            // uniquePatternMode begins at the enum default, so the first zone from 6 on with a
            // different mode is recorded.
            if (Model.ZoneNumber >= 6 && uniquePatternMode != patternMode)
            {
                uniquePatternModeStartZone = zoneNumber;
                uniquePatternMode = patternMode;
            }
            ListOfZones.Add(Model);
        }

        /// <summary>
        /// Serializes the Output Pattern setting values to message [byte[]] to send to panel
        /// </summary>
        /// <returns></returns>
        public byte[] GetBytes()
        {
            try
            {
                byte[] dataBytes = new byte[100];
                int index = 0;

                dataBytes[index++] = Convert.ToByte(PatternNumber);

                dataBytes[index++] = Utilities.GetMSB(PatternDelay);

                dataBytes[index++] = Utilities.GetLSB(PatternDelay);
                dataBytes[index++] = Convert.ToByte(StartZone);
                dataBytes[index++] = Convert.ToByte(NoofZones);

                int j = 0;

                // Writes (NoofZones+1)/2 bytes even when the list is shorter, so the collapsed tail
                // zone fills the rest.
                for (int n = 0; n < (NoofZones + 1) / 2; n++)
                {
                    PatternMode param1, param2;
                    // Past the end of the list, both nibbles repeat the last zone's mode.
                    if (j > ListOfZones.Count - 1)
                    {
                        param1 = ListOfZones.Last().patternMode;
                        param2 = param1;
                    }
                    else
                    {
                        param1 = ListOfZones[j].patternMode;
                        if (j < ListOfZones.Count - 1)
                        {
                            param2 = ListOfZones[j + 1].patternMode;
                        }
                        else
                        {
                            param2 = param1;
                        }
                    }
                    dataBytes[index++] = GetZonalOperation(param1, param2);
                    // j stops moving at the last list item, so every later byte repeats that zone.
                    if(ListOfZones.Count-1 > j)
                    {
                        j += 2;
                    }
                }

                //Resize the array
                Array.Resize(ref dataBytes, index);
                return dataBytes;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Serialize the Zonal Opeartion
        /// </summary>
        /// <returns></returns>
        private byte GetZonalOperation(PatternMode param1, PatternMode param2)
        {
            // param1 goes in bits 0 to 2 and param2 in bits 4 to 6.
            return Convert.ToByte(Utilities.Insert<PatternMode>(Convert.ToByte(Utilities.Insert<PatternMode>((byte)0x00, param1, 0, 2)), param2, 4, 6));
        }
    }
}
