/*
 * Reads and writes PatternZoneMapping rows, the per-panel links from a pattern number to a zone
 * number that carry the zone's mode within that pattern. The connection comes from the caller.
 * GetPatternZonesBasedonPanelID builds, for each pattern, its own copies of the mapped zones, each
 * carrying that mapping's mode. UpdatePatternMode changes a mode by the zone, pattern and panel
 * numbers instead of the row Id. Save writes mappings only for the zones listed on the model it
 * gets.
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
    public class PatternZoneAccess : BaseDataAccess
    {
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                return dbConnection.Get<PatternZoneMapping>(modelId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Returns every mapping row of one panel; a panel with no mappings gives an empty list.
        /// </summary>
        public List<BaseDataModel> GetByPanelId(SQLiteConnection dbConnection, int panelId)
        {
            try
            {
                List<BaseDataModel> PatternModel = new List<BaseDataModel>();

                foreach (PatternZoneMapping model in dbConnection.Table<PatternZoneMapping>().Where(v => v.PanelID.Equals(panelId)).ToList())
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
        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            try
            {
                List<BaseDataModel> PatternModel = new List<BaseDataModel>();
                // Returns PatternDetailsModel rows with ISDeleted 0, the same query as
                // PatternDeviceAccess.GetAll, not mapping rows.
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

        public void UpdatePatternMode(SQLiteConnection dbConnection, PatternZoneMapping model)
        {
            try
            {
                // Rows are matched on the ZoneID, PatternID and PanelID triple, so every mapping
                // with that triple gets the new mode. If none match, nothing changes and no error
                // is raised.
                dbConnection.Query<PatternZoneMapping>("Update PatternZoneMapping set patternMode=? where ZoneID=? and PatternID=? and PanelID=?", model.patternMode, model.ZoneID, model.PatternID, model.PanelID);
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

                var patterns = dbConnection.Table<PatternDetailsModel>().Where(v => v.PanelID.Equals(modelID)).ToList();
                // These zones are not filtered on ISDeleted, so a mapping can resolve to a row
                // with any ISDeleted value.
                var zones = dbConnection.Table<ZoneDetailsModel>().Where(v => v.PanelID.Equals(modelID)).ToList();
                var patternZones = dbConnection.Table<PatternZoneMapping>().Where(v => v.PanelID.Equals(modelID)).ToList();


                foreach (var pattern in patterns)
                {
                    // Sorting by ZoneID puts each pattern's zones in zone-number order.
                    var patternZone = patternZones.Where(v => v.PatternID.Equals(pattern.PatternNumber)).OrderBy(p => p.ZoneID).ToList();
                    if (patternZone.Any())
                    {
                        // An existing ListOfZones is appended to, not replaced.
                        if (pattern.ListOfZones == null)
                        {
                            pattern.ListOfZones = new List<ZoneDetailsModel>();
                        }

                        foreach (var patternMapping in patternZone)
                        {
                            // When several zone rows share a number, the last one in query order
                            // is used. A mapping with no matching zone row is skipped.
                            var zone = zones.Where(v => v.ZoneNumber.Equals(patternMapping.ZoneID)).LastOrDefault();
                            if (zone != null)
                            {
                                // Each mapping gets a fresh copy, so one zone can carry a
                                // different patternMode under each pattern. For example, zone 5
                                // can be mode A under pattern 1 and mode B under pattern 2 without
                                // the two overwriting each other. ListOfDevices and ListOfPatterns
                                // are still shared references.
                                ZoneDetailsModel to_zone = new ZoneDetailsModel();
                                to_zone.Id = zone.Id;
                                to_zone.AppVersion = zone.AppVersion;
                                to_zone.CreatedTimeStamp = zone.CreatedTimeStamp;
                                to_zone.ISDeleted = zone.ISDeleted;
                                to_zone.ISMigrated = zone.ISMigrated;
                                to_zone.IsPatternModeEnabled = zone.IsPatternModeEnabled;
                                to_zone.LastModifiedTimeStamp = zone.LastModifiedTimeStamp;
                                to_zone.ListOfDevices = zone.ListOfDevices;
                                to_zone.ListOfPatterns = zone.ListOfPatterns;
                                to_zone.PanelID = zone.PanelID;
                                to_zone.ZoneDescription = zone.ZoneDescription;
                                to_zone.ZoneNumber = zone.ZoneNumber;
                                to_zone.patternMode = patternMapping.patternMode;
                                pattern.ListOfZones.Add(to_zone);
                            }
                        }
                    }
                }

                // Every pattern of the panel is returned, including those with no mapped zones.
                PatternModel.AddRange(patterns);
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
                dbConnection.Insert(Patternmodel);

                // Mappings come only from the model's own ListOfZones, so a null or empty list
                // writes none. This differs from PatternDeviceAccess.Save, which maps every zone
                // of the panel.
                if (Patternmodel.ListOfZones != null && Patternmodel.ListOfZones.Count > 0)
                {
                    foreach (var zone in Patternmodel.ListOfZones)
                    {
                        // Each row takes the zone's number and patternMode plus the pattern's
                        // number and panel, so the zone objects need ZoneNumber and patternMode
                        // set beforehand.
                        dbConnection.Query<PatternZoneMapping>("Insert into PatternZoneMapping (ZoneID,PatternID,patternMode,PanelID) values (?,?,?,?)", zone.ZoneNumber, Patternmodel.PatternNumber, zone.patternMode, Patternmodel.PanelID);
                    }
                }
                return Patternmodel.Id;
            }
            catch (Exception ex)
            {
                throw ex;

            }
        }
        public int SaveMapping(SQLiteConnection dbConnection, BaseDataModel mappingModel)
        {
            try
            {
                PatternZoneMapping Patternmodel = mappingModel as PatternZoneMapping;

                if (Patternmodel == null)
                {
                    // Models other than PatternZoneMapping are rejected before any insert, and the
                    // catch rethrows the ArgumentException.
                    throw new ArgumentException("PatternZoneMapping is expected");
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
