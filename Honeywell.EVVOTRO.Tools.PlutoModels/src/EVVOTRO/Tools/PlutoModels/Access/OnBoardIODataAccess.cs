/*
 * Reads and writes the on-board input and output module rows of a panel in the local SQLite store
 * through the sqlite-net API, adding only a little logic on top of the base data-access class.
 * Save and Update stamp transaction details on the model before passing it to the base class. The
 * output-module readers also fill five display strings on each output with the zone numbers linked
 * to it by programmable-zone rows, using the zone and programmable-zone data-access classes. The
 * bulk writers stamp a modification time on every model, then insert or update the whole list in
 * one call.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;



namespace Honeywell.EVVOTRO.Tools.PlutoModels.Access
{
    /// <summary>
    /// Data access for the on-board IO tables; every method takes the open connection from its
    /// caller and does not keep it.
    /// </summary>
    public class OnBoardIODataAccess : BaseDataAccess
    {
        /// <summary>
        /// Looks up one OnBoardIOModel by primary key; a null connection gives null rather than an
        /// exception.
        /// </summary>
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
             BaseDataModel result = null;

            if (dbConnection != null)
            {
                result = dbConnection.Get<OnBoardIOModel>(modelId);
            }

            return result;
        }

        /// <summary>
        /// Loads every OnBoardIOModel row; a null connection leaves result null, so null is
        /// returned instead of an empty list.
        /// </summary>
        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            IEnumerable<BaseDataModel> result = null;

            if (dbConnection != null)
            {
                result = dbConnection.Table<OnBoardIOModel>().ToList();
            }

            if (result == null)
            {
                return null;
            }

            return result.ToList();
        }

        /// <summary>
        /// Records the Save transaction details on the model itself; the return value is not used,
        /// so the same instance goes to the base save.
        /// </summary>
        public override int Save(SQLiteConnection dbConnection, BaseDataModel model)
        {
            BaseDataModel.SetTransactionDetails(model, TransactionType.Save);
            return base.Save(dbConnection, model);
        }

        public override int Delete(SQLiteConnection dbConnection, BaseDataModel model)
        {
            return base.Delete(dbConnection, model);
        }

        /// <summary>
        /// Unlike Save, the model returned by SetTransactionDetails is the one passed on to the
        /// base update.
        /// </summary>
        public override int Update(SQLiteConnection dbConnection, BaseDataModel model)
        {
            var updatedModel = BaseDataModel.SetTransactionDetails(model, TransactionType.Update);

            return base.Update(dbConnection, updatedModel);
        }

        /// <summary>
        /// Sets LogicZone_No on one OnboardOutputModel row with a raw UPDATE sent through Query
        /// with positional parameters; it returns the Id it was given, not the number of rows
        /// changed.
        /// </summary>
        public int UpdateLogicZoneNumber(SQLiteConnection dbConnection, int LogicZoneNumber, int Id)
        {
            dbConnection.Query<OnboardOutputModel>("Update OnboardOutputModel set LogicZone_No=? where Id=?", LogicZoneNumber, Id);

            return Id;
        }

        /// <summary>
        /// Same primary-key lookup as Get but on the OnboardInputModel table, with null returned
        /// for a null connection.
        /// </summary>
        public BaseDataModel GetInputModule(SQLiteConnection dbConnection, int modelId)
        {
            BaseDataModel result = null;

            if (dbConnection != null)
            {
                result = dbConnection.Get<OnboardInputModel>(modelId);
            }

            return result;
        }

        /// <summary>
        /// Primary-key lookup on the OnboardOutputModel table; a null connection gives null.
        /// </summary>
        public BaseDataModel GetOutputModule(SQLiteConnection dbConnection, int modelId)
        {
            BaseDataModel result = null;

            if (dbConnection != null)
            {
                result = dbConnection.Get<OnboardOutputModel>(modelId);
            }

            return result;
        }

        /// <summary>
        /// Filters OnBoardIOModel rows by panel and widens them to BaseDataModel, so callers get an
        /// empty list rather than null when the panel has none.
        /// </summary>
        public List<BaseDataModel> GetOnBoardIOByPanelId(SQLiteConnection dbConnection, int panelId)
        {
            List<BaseDataModel> allModel = new List<BaseDataModel>();

            List<OnBoardIOModel> iModels = dbConnection.Table<OnBoardIOModel>().Where(e => e.PanelId == panelId).ToList();
            allModel.AddRange(iModels);

            return allModel;
        }

        /// <summary>
        /// Same panel filter over OnboardInputModel rows; input rows get no programmable-zone text.
        /// </summary>
        public List<BaseDataModel> GetOnBoardInputByPanelId(SQLiteConnection dbConnection, int panelId)
        {
            List<BaseDataModel> allModel = new List<BaseDataModel>();

            List<OnboardInputModel> iModels = dbConnection.Table<OnboardInputModel>().Where(e => e.PanelId == panelId).ToList();
            allModel.AddRange(iModels);

            return allModel;
        }

        /// <summary>
        /// Returns the panel's output modules with the five ProgZone display strings filled in, for
        /// the tool screens.
        /// </summary>
        public List<BaseDataModel> GetOnBoardOutputByPanelId(SQLiteConnection dbConnection, int panelId)
        {
            List<BaseDataModel> allModel = new List<BaseDataModel>();

            List<OnboardOutputModel> oModels = dbConnection.Table<OnboardOutputModel>().Where(e => e.PanelId == panelId).ToList();
            if (oModels != null && oModels.Count > 0)
            {
                oModels.ForEach(i =>
                {
                    // Both helpers and the panel's zone list are fetched again for every output
                    // module, and the programmable-zone rows are fetched for this module's Id.
                    ProgZoneDataAccess progZoneDataAccess = new ProgZoneDataAccess();
                    ZoneDataAccess zoneDataAccess = new ZoneDataAccess();
                    var zonesList = zoneDataAccess.GetZonesByPanelIdTool(dbConnection, panelId);
                    var modelReturnList = progZoneDataAccess.GetProgZoneByOnBoardModuleId(dbConnection, i.Id);

                    // Counts of ON and OFF rows for this module; Convert.ToInt32 turns a null
                    // count into 0 in the comparisons below.
                    int? programZoneOnCount = modelReturnList.Where(m => m.ProgZoneTypeID == (int)ProgZoneType.ON)?.Count();
                    int? programZoneOffCount = modelReturnList.Where(m => m.ProgZoneTypeID == (int)ProgZoneType.OFF)?.Count();


                    // Shows "All Zones" when every zone of the panel is ON for this output, or
                    // when the module has no programmable-zone rows at all; for example, 3 zones
                    // and 3 ON rows, or 0 rows, both take this branch.
                    if (Convert.ToInt32(programZoneOnCount) == Convert.ToInt32(zonesList?.Count()) || Convert.ToInt32(modelReturnList?.Count()) == 0)
                    {
                        i.ProgZoneOn = "All Zones";
                        i.ProgZonePulse = "Assign to Prg Zone";
                        i.ProgZoneDelay = "Assign to Prg Zone";
                        i.ProgZoneCoincide = "Assign to Prg Zone";
                        i.ProgZoneCoincide3 = "Assign to Prg Zone";
                    }
                    else if (Convert.ToInt32(programZoneOffCount) == Convert.ToInt32(zonesList?.Count()))
                    {
                        i.ProgZoneOn = "Assign to Prg Zone";
                        i.ProgZonePulse = "Assign to Prg Zone";
                        i.ProgZoneDelay = "Assign to Prg Zone";
                        i.ProgZoneCoincide = "Assign to Prg Zone";
                        i.ProgZoneCoincide3 = "Assign to Prg Zone";
                    }
                    else
                    {
                        //ProgZoneOn
                        modelReturnList.Where(mprog => mprog.ProgZoneTypeID == (int)ProgZoneType.ON).ToList().ForEach(l =>
                        {
                            // Appends to whatever the field already holds; when it is null the
                            // first number is written with no leading separator. With ON rows for
                            // zones numbered 2 and 5 this gives "2, 5".
                            i.ProgZoneOn = (i.ProgZoneOn == null ? "" : i.ProgZoneOn + ", ") +
                            zonesList.FirstOrDefault(zone => zone.Id == l.ZoneID).ZoneNumber.ToString(CultureInfo.InvariantCulture);
                        });

                        //ProgZonePulse
                        modelReturnList.Where(mprog => mprog.ProgZoneTypeID == (int)ProgZoneType.PULSE).ToList().ForEach(l =>
                        {
                            i.ProgZonePulse = (i.ProgZonePulse == null ? "" : i.ProgZonePulse + ", ") +
                            zonesList.FirstOrDefault(zone => zone.Id == l.ZoneID).ZoneNumber.ToString(CultureInfo.InvariantCulture);
                        });

                        //ProgZoneDelay
                        modelReturnList.Where(mprog => mprog.ProgZoneTypeID == (int)ProgZoneType.DELAYED).ToList().ForEach(l =>
                        {
                            i.ProgZoneDelay = (i.ProgZoneDelay == null ? "" : i.ProgZoneDelay + ", ") +
                            zonesList.FirstOrDefault(zone => zone.Id == l.ZoneID).ZoneNumber.ToString(CultureInfo.InvariantCulture);
                        });

                        //ProgZoneCoincide
                        modelReturnList.Where(mprog => mprog.ProgZoneTypeID == (int)ProgZoneType.COINCIDENCE).ToList().ForEach(l =>
                        {
                            i.ProgZoneCoincide = (i.ProgZoneCoincide == null ? "" : i.ProgZoneCoincide + ", ") +
                                zonesList.FirstOrDefault(zone => zone.Id == l.ZoneID).ZoneNumber.ToString(CultureInfo.InvariantCulture);
                        });

                        //ProgZoneCoincide3
                        modelReturnList.Where(mprog => mprog.ProgZoneTypeID == (int)ProgZoneType.COINCIDENCEX3).ToList().ForEach(l =>
                        {
                            i.ProgZoneCoincide3 = (i.ProgZoneCoincide3 == null ? "" : i.ProgZoneCoincide3 + ", ") +
                                zonesList.FirstOrDefault(zone => zone.Id == l.ZoneID).ZoneNumber.ToString(CultureInfo.InvariantCulture);
                        });

                    }
                    // Any category left null or empty, such as PULSE with no rows, falls back to
                    // the assign prompt; here an empty string is replaced as well.
                    i.ProgZoneOn = i.ProgZoneOn != null && i.ProgZoneOn != "" ? i.ProgZoneOn : "Assign to Prg Zone";
                    i.ProgZonePulse = i.ProgZonePulse != null && i.ProgZonePulse != "" ? i.ProgZonePulse : "Assign to Prg Zone";
                    i.ProgZoneDelay = i.ProgZoneDelay != null && i.ProgZoneDelay != "" ? i.ProgZoneDelay : "Assign to Prg Zone";
                    i.ProgZoneCoincide = i.ProgZoneCoincide != null && i.ProgZoneCoincide != "" ? i.ProgZoneCoincide : "Assign to Prg Zone";
                    i.ProgZoneCoincide3 = i.ProgZoneCoincide3 != null && i.ProgZoneCoincide3 != "" ? i.ProgZoneCoincide3 : "Assign to Prg Zone";
                }
                    );
            }
            // Modules are added after their strings are filled in, so the returned list holds the
            // same, already-changed objects.
            allModel.AddRange(oModels);
            return allModel;
        }

        /// <summary>
        /// Typed version of GetOnBoardInputByPanelId that returns the input models themselves
        /// without widening them.
        /// </summary>
        public List<OnboardInputModel> GetAppOnBoardInputByPanelId(SQLiteConnection dbConnection, int panelId)
        {
            return dbConnection.Table<OnboardInputModel>().Where(e => e.PanelId == panelId).ToList();
        }

        /// <summary>
        /// Typed variant for the app: same branch rules as GetOnBoardOutputByPanelId, but the first
        /// two branches write "No Prog zones assigned" instead of the assign prompt.
        /// </summary>
        public List<OnboardOutputModel> GetAppOnBoardOutputByPanelId(SQLiteConnection dbConnection, int panelId)
        {
            List<OnboardOutputModel> oModels = dbConnection.Table<OnboardOutputModel>().Where(e => e.PanelId == panelId).ToList();
            if (oModels != null && oModels.Count > 0)
            {
                oModels.ForEach(i =>
                {
                    ProgZoneDataAccess progZoneDataAccess = new ProgZoneDataAccess();
                    ZoneDataAccess zoneDataAccess = new ZoneDataAccess();
                    var zonesList = zoneDataAccess.GetZonesByPanelIdTool(dbConnection, panelId);
                    var modelReturnList = progZoneDataAccess.GetProgZoneByOnBoardModuleId(dbConnection, i.Id);

                    int? programZoneOnCount = modelReturnList.Where(m => m.ProgZoneTypeID == (int)ProgZoneType.ON)?.Count();
                    int? programZoneOffCount = modelReturnList.Where(m => m.ProgZoneTypeID == (int)ProgZoneType.OFF)?.Count();

                    // Condition identical to the tool version: every zone ON, or no
                    // programmable-zone rows, shows "All Zones".
                    if (Convert.ToInt32(programZoneOnCount) == Convert.ToInt32(zonesList?.Count()) || Convert.ToInt32(modelReturnList?.Count()) == 0)
                    {
                        i.ProgZoneOn = "All Zones";
                        i.ProgZonePulse = "No Prog zones assigned";
                        i.ProgZoneDelay = "No Prog zones assigned";
                        i.ProgZoneCoincide = "No Prog zones assigned";
                        i.ProgZoneCoincide3 = "No Prog zones assigned";
                    }
                    else if (Convert.ToInt32(programZoneOffCount) == Convert.ToInt32(zonesList?.Count()))
                    {
                        i.ProgZoneOn = "No Prog zones assigned";
                        i.ProgZonePulse = "No Prog zones assigned";
                        i.ProgZoneDelay = "No Prog zones assigned";
                        i.ProgZoneCoincide = "No Prog zones assigned";
                        i.ProgZoneCoincide3 = "No Prog zones assigned";
                    }
                    else
                    {
                        //ProgZoneOn
                        modelReturnList.Where(mprog => mprog.ProgZoneTypeID == (int)ProgZoneType.ON).ToList().ForEach(l =>
                        {
                            i.ProgZoneOn = (i.ProgZoneOn == null ? "" : i.ProgZoneOn + ", ") +
                            zonesList.FirstOrDefault(zone => zone.Id == l.ZoneID).ZoneNumber.ToString(CultureInfo.InvariantCulture);
                        });

                        //ProgZonePulse
                        modelReturnList.Where(mprog => mprog.ProgZoneTypeID == (int)ProgZoneType.PULSE).ToList().ForEach(l =>
                        {
                            i.ProgZonePulse = (i.ProgZonePulse == null ? "" : i.ProgZonePulse + ", ") +
                            zonesList.FirstOrDefault(zone => zone.Id == l.ZoneID).ZoneNumber.ToString(CultureInfo.InvariantCulture);
                        });

                        //ProgZoneDelay
                        modelReturnList.Where(mprog => mprog.ProgZoneTypeID == (int)ProgZoneType.DELAYED).ToList().ForEach(l =>
                        {
                            i.ProgZoneDelay = (i.ProgZoneDelay == null ? "" : i.ProgZoneDelay + ", ") +
                            zonesList.FirstOrDefault(zone => zone.Id == l.ZoneID).ZoneNumber.ToString(CultureInfo.InvariantCulture);
                        });

                        //ProgZoneCoincide
                        modelReturnList.Where(mprog => mprog.ProgZoneTypeID == (int)ProgZoneType.COINCIDENCE).ToList().ForEach(l =>
                        {
                            i.ProgZoneCoincide = (i.ProgZoneCoincide == null ? "" : i.ProgZoneCoincide + ", ") +
                                zonesList.FirstOrDefault(zone => zone.Id == l.ZoneID).ZoneNumber.ToString(CultureInfo.InvariantCulture);
                        });

                        //ProgZoneCoincide3
                        modelReturnList.Where(mprog => mprog.ProgZoneTypeID == (int)ProgZoneType.COINCIDENCEX3).ToList().ForEach(l =>
                        {
                            i.ProgZoneCoincide3 = (i.ProgZoneCoincide3 == null ? "" : i.ProgZoneCoincide3 + ", ") +
                                zonesList.FirstOrDefault(zone => zone.Id == l.ZoneID).ZoneNumber.ToString(CultureInfo.InvariantCulture);
                        });

                    }
                    // Only null is replaced in this variant, so an empty string already in a field
                    // is kept rather than swapped for "Assign to Prg Zone".
                    i.ProgZoneOn = i.ProgZoneOn != null ? i.ProgZoneOn : "Assign to Prg Zone";
                    i.ProgZonePulse = i.ProgZonePulse != null ? i.ProgZonePulse : "Assign to Prg Zone";
                    i.ProgZoneDelay = i.ProgZoneDelay != null ? i.ProgZoneDelay : "Assign to Prg Zone";
                    i.ProgZoneCoincide = i.ProgZoneCoincide != null ? i.ProgZoneCoincide : "Assign to Prg Zone";
                    i.ProgZoneCoincide3 = i.ProgZoneCoincide3 != null ? i.ProgZoneCoincide3 : "Assign to Prg Zone";
                }
                    );
            }

            // Returns the typed list, which is empty rather than null when the panel has no
            // outputs.
            return oModels;
        }

        /// <summary>
        /// Update All Onboard O/P
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="models"></param>
        /// <returns></returns>
        public int UpdateAll(SQLiteConnection dbConnection, List<OnboardOutputModel> models)
        {
            // A null connection returns -1 and the models are left untouched.
            if (dbConnection != null)
            {
                // Every model gets the current local time before writing, whether the list is
                // inserted or updated.
                models.ForEach(i=> { i.LastModifiedDate = DateTime.Now; });
                int result = 0;
                // The first model alone decides for the whole list: Id 0 means insert all, any
                // other Id means update all. The list must not be empty, because First throws on
                // an empty sequence.
                if (models.First().Id == 0)
                {
                    // The true argument runs the whole batch in one transaction; the result is the
                    // row count reported by sqlite-net.
                    result = dbConnection.InsertAll(models, true);
                    
                }
                else 
                {
                    // Also runs in one transaction and returns the number of rows updated.
                    result = dbConnection.UpdateAll(models,true);
                }


                return result;
            }
            return -1;
        }

        /// <summary>
        /// Update All Onboard I/P
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="models"></param>
        /// <returns></returns>
        public int UpdateAllInput(SQLiteConnection dbConnection, List<OnboardInputModel> models)
        {
            // Same contract as UpdateAll, but for input modules: -1 for a null connection,
            // otherwise a row count.
            if (dbConnection != null)
            {
                models.ForEach(i => { i.LastModifiedDate = DateTime.Now; });
                int result = 0;
                // The insert-or-update choice again rests only on the first model's Id, so a list
                // that mixes new and stored rows is handled as a whole by that first entry.
                if (models.First().Id == 0)
                {
                    result = dbConnection.InsertAll(models, true);
                }
                else
                {
                    result = dbConnection.UpdateAll(models, true);
                }
                return result;
            }
            return -1;
        }
    }
}
