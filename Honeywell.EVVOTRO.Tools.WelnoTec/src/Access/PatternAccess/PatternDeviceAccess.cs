/*
 * Reads and writes pattern rows through a sqlite-net connection that the caller supplies, and
 * builds the patterns of one panel with their devices or zones attached. Devices link to a pattern
 * by the pattern's Id. Zones link through PatternZoneMapping rows, which pair a pattern number
 * with a zone number inside a panel. Save inserts a pattern and then one mapping row for every
 * zone of its panel, while SavePattern inserts the pattern alone.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Access.PatternAccess
{
    #region 
/// <summary>
/// Data access for pattern rows; each method works only on the connection passed in and does not
/// open or close it.
/// </summary>
public class PatternDeviceAccess : BaseDataAccess
    {
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                return dbConnection.Get<PatternDetailsModel>(modelId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            try
            {
                List<BaseDataModel> PatternModel = new List<BaseDataModel>();
                // Only patterns whose ISDeleted equals 0 are returned; the query runs as the loop
                // enumerates it.
                foreach (PatternDetailsModel model in dbConnection.Table<PatternDetailsModel>().Where(v => v.ISDeleted.Equals(0)))
                {
                    PatternModel.Add(model);
                }
                return PatternModel;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public override int Update(SQLiteConnection dbConnection, BaseDataModel model)
        {
            try
            {
                dbConnection.Update(model);
                return model.Id;
            }
            catch (Exception ex)
            {
                throw ex;

            }
        }

        public List<BaseDataModel> GetPatternsBasedonPanelID(SQLiteConnection dbConnection, int modelID)
        {
            try
            {
                List<BaseDataModel> PatternModel = new List<BaseDataModel>();

                // There is no ISDeleted filter here, so every pattern row of the panel is
                // returned, whatever its ISDeleted value.
                var pattern = dbConnection.Table<PatternDetailsModel>().Where(v => v.PanelID.Equals(modelID));
                PatternModel.AddRange(pattern.ToList());

                return PatternModel;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public List<BaseDataModel> GetPatternDevicesBasedonPanelID(SQLiteConnection dbConnection, int modelID)
        {
            try
            {
                List<BaseDataModel> PatternModel = new List<BaseDataModel>();

                foreach (var pattern in dbConnection.Table<PatternDetailsModel>().Where(v => v.PanelID.Equals(modelID)))
                {
                    // Devices are matched on the pattern's Id, not its PatternNumber, and must
                    // have ISDeleted 0; one device query runs per pattern.
                    foreach (var device in dbConnection.Table<DeviceDetailModel>().Where(v => v.PatternID.Equals(pattern.Id) && v.ISDeleted.Equals(0)))
                    {
                        // The list is created only when a first device is found, so a pattern with
                        // no devices keeps the ListOfDevices it was read with.
                        if (pattern.ListOfDevices == null)
                        {
                            pattern.ListOfDevices = new List<DeviceDetailModel>();
                        }
                        pattern.ListOfDevices.Add(device);

                    }
                    PatternModel.Add(pattern);
                }


                return PatternModel;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public List<BaseDataModel> GetPatternZonesBasedonPanelID(SQLiteConnection dbConnection, int modelID)
        {
            try
            {
                List<BaseDataModel> PatternModel = new List<BaseDataModel>();

                // Patterns, mappings and live zones of the panel are each loaded once and then
                // joined in memory.
                var patterns = dbConnection.Table<PatternDetailsModel>().Where(v => v.PanelID.Equals(modelID)).ToList();
                // Zones are taken from this panel's PatternZoneMapping rows, which key on zone and
                // pattern numbers.
                var mappings = dbConnection.Table<PatternZoneMapping>().Where(v => v.PanelID.Equals(modelID)).ToList();
                var zones = dbConnection.Table<ZoneDetailsModel>().Where(v => v.PanelID.Equals(modelID) && v.ISDeleted.Equals(0)).ToList();


                foreach (var pattern in patterns)
                {
                    // A zone is kept when some mapping pairs this pattern's number with the zone's
                    // number; e.g. pattern number 3, with mappings (3,5) and (4,6) and zones 5 and
                    // 6, gets zone 5 only.
                    var zone = zones.Where(v => mappings.Any(m => m.PatternID.Equals(pattern.PatternNumber) && m.ZoneID.Equals(v.ZoneNumber)));
                    if (zone.Any())
                    {
                        // ListOfZones is set only on a match. The zone objects are shared between
                        // patterns, and their patternMode is the zone row's own value, not the
                        // mapping's.
                        pattern.ListOfZones = new List<ZoneDetailsModel>(zone);
                    }
                    PatternModel.Add(pattern);
                }


                return PatternModel;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public override int Save(SQLiteConnection dbConnection, BaseDataModel patternModel)
        {
            try
            {
                PatternDetailsModel Patternmodel = new PatternDetailsModel();
              
                Patternmodel = patternModel as PatternDetailsModel;

                // The pattern must be inserted before the mappings, which read its PanelID and
                // PatternNumber.
                dbConnection.Insert(Patternmodel);

                var patternZone = dbConnection.Table<ZoneDetailsModel>();
                // One mapping is written for every zone row of the panel, whatever its ISDeleted
                // value, each starting with that zone's patternMode.
                foreach (var zone in patternZone.Where(v => v.PanelID.Equals(Patternmodel.PanelID)))
                {
                    dbConnection.Query<PatternZoneMapping>("Insert into PatternZoneMapping (ZoneID,PatternID,patternMode,PanelID) values (?,?,?,?)", zone.ZoneNumber, Patternmodel.PatternNumber, zone.patternMode, Patternmodel.PanelID);
                }

                // The Id is read after the insert, so it holds whatever value the insert left on
                // the model.
                return Patternmodel.Id;
            }
            catch (Exception ex)
            {
                throw ex;

            }
        }
        public int SavePattern(SQLiteConnection dbConnection, BaseDataModel patternModel)
        {
            try
            {
                PatternDetailsModel Patternmodel = patternModel as PatternDetailsModel;

                // Anything other than a PatternDetailsModel is rejected with ArgumentException,
                // which the catch rethrows. No mapping rows are written.
                if (Patternmodel == null)
                {
                    throw new ArgumentException("PatternDetailsModel is expected");
                }
                dbConnection.Insert(Patternmodel);

                return Patternmodel.Id;
            }
            catch (Exception ex)
            {
                throw ex;

            }
        }
    }    
#endregion
}
