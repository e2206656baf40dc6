/*
 * Reads and writes ModulesModel rows through a sqlite-net SQLiteConnection, on top of the generic
 * Get, GetAll and Delete of BaseDataAccess. It covers bulk insert and update, key-based deletes,
 * single-column SQL updates and per-loop lookups. DeleteApp wraps its deletes in a DataPersistence
 * transaction and first clears programmable-zone mappings for output modules through
 * ProgZoneDataAccess. GetModulesByLoopId does more than load rows: it attaches the parent
 * LoopModel and fills five display strings per module from its programmable-zone rows.
 * UpdateDeviceCount relies on that method and on DetectorsDataAccess to recount a loop's devices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Honeywell.EVVOTRO.Tools.DataAccess;
using SQLite;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Access
{
    public class ModulesDataAccess : BaseDataAccess
    {
        /// <summary>
        ///  Method to get Modules details based on id
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="moduleId"></param>
        /// <returns></returns>
        public override BaseDataModel Get(SQLiteConnection dbConnection, int moduleId)
        {
            try
            {
                // Any exception from the lookup, including the one sqlite-net's Get raises when no
                // row has this key, comes back as null instead of propagating.
                return dbConnection.Get<ModulesModel>(moduleId);
            }
            catch (Exception ex)
            {
                return null;
            }

        }
        /// <summary>
        /// Returns null when there is no connection, and an empty list when the table has no rows;
        /// each ModulesModel is added upcast to BaseDataModel.
        /// </summary>
        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            List<BaseDataModel> ret = null;

            if (dbConnection != null)
            {
                ret = new List<BaseDataModel>();

                foreach (var v in from v in dbConnection.Table<ModulesModel>() select v)
                {
                    ret.Add(v);
                }
            }

            return ret;
        }

        /// <summary>
        /// Stamps every model with the same kind of local-time LastModifiedDate before inserting,
        /// and the true argument runs the whole InsertAll in one transaction. Returns the inserted
        /// row count, or -1 without a connection.
        /// </summary>
        public int SaveAll(SQLiteConnection dbConnection, List<ModulesModel> models)
        {
            if (dbConnection != null)
            {
                //Modules Data Model
                models.ForEach((i) => { i.LastModifiedDate = DateTime.Now; });

                return dbConnection.InsertAll(models, true);
            }
            return -1;
        }

        /// <summary>
        /// Recomputes LoopModel.DeviceCount as modules plus detectors on the loop, e.g. 3 modules
        /// and 5 detectors give 8, then marks the loop updated and saves it. Get&lt;LoopModel&gt;
        /// throws if the loop id has no row.
        /// </summary>
        public void UpdateDeviceCount(SQLiteConnection dbConnection, int loopId)
        {
            if (dbConnection != null)
            {
                var loopModel = dbConnection.Get<LoopModel>(loopId);

                // A null module list counts as 0.
                var moudleCount = GetModulesByLoopId(dbConnection, loopId)?.Count ?? 0;
                DetectorsDataAccess detectorsDataAccess = new DetectorsDataAccess();
                var detectorsCount = detectorsDataAccess.GetDetectorsCountByLoopId(dbConnection, loopId);

                loopModel.DeviceCount = moudleCount + detectorsCount;
                LoopDataAccess loopDataAccess = new LoopDataAccess();
                loopModel.IsUpdated = true;
                loopModel.LastModifiedDate = DateTime.Now;
                loopDataAccess.Update(dbConnection, loopModel);
            }
        }


        /// <summary>
        /// Inserts the models one at a time, outside any transaction here, and returns a new list
        /// holding the same instances in input order.
        /// </summary>
        public List<ModulesModel> Save(SQLiteConnection dbConnection, List<ModulesModel> detector)
        {
            try
            {
                List<ModulesModel> detectors = new List<ModulesModel>();
                foreach (ModulesModel data in detector)
                {
                    int retValue = (int)dbConnection?.Insert(data);
                    detectors.Add(data);
                }
                return detectors;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Updates each model by its key in turn; with a null connection the loop runs but nothing
        /// is written.
        /// </summary>
        public void UpdateList(SQLiteConnection dbConnection, List<ModulesModel> listDataModel)
        {
            try
            {
                foreach (var data in listDataModel)
                {
                    dbConnection?.Update(data);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The keys are matched against Id in the query, and each matching row is then removed
        /// through the base Delete so the counts add up. Keys with no row are ignored, so empty
        /// keys return 0; a missing connection returns -1.
        /// </summary>
        public int Delete(SQLiteConnection dbConnection, object[] keys)
        {
            if (dbConnection != null)
            {
                int rowsDeleted = 0;
                dbConnection.Table<ModulesModel>()
                    .Where(item => keys.Contains(item.Id))
                    .ToList().ForEach((m) =>
                    {
                        rowsDeleted += base.Delete(dbConnection, m);
                    });

                return rowsDeleted;
            }

            return -1;
        }

        /// <summary>
        /// Runs the whole delete inside a DataPersistence transaction: any exception rolls it back
        /// and is rethrown, otherwise it is committed. Every path that does not throw returns 1,
        /// even when no key matched.
        /// </summary>
        public int DeleteApp(SQLiteConnection dbConnection, object[] keys)
        {
            DataPersistence.PersistenceInstance.BeginTransaction();
            try
            {
                var records = dbConnection.Table<ModulesModel>()
                    .Where(item => keys.Contains(item.Id))
                    .ToList();
                ProgZoneDataAccess progZoneDataAccess = new ProgZoneDataAccess();
                if (records.Count > 0)
                {
                    records.ForEach((mod) =>
                    {
                        // Only output modules carry programmable-zone mappings here, so those are
                        // removed before the module row itself.
                        if (mod.ModulesCategory == ModuleCategory.Output_Modules)
                        {
                            List<ProgZoneMapModel> retrecord = dbConnection.Table<ProgZoneMapModel>()
                    .Where(item => mod.Id == item.Id)
                    .ToList();
                            var module = progZoneDataAccess.GetProgZoneByModuleId(dbConnection, mod.Id);
                            if (module.Count > 0)
                            {
                                progZoneDataAccess.DeleteByModuleId(dbConnection, mod.Id);
                            }
                        }
                        base.Delete(dbConnection, mod);

                    });
                }

            }
            catch
            {
                DataPersistence.PersistenceInstance.RollbackTransaction();
                throw;
            }
            DataPersistence.PersistenceInstance.CommitTransaction();
            return 1;

        }

        /// <summary>
        /// Sends one raw DELETE per model by Id and reports no count.
        /// </summary>
        public void Delete(SQLiteConnection dbConnection, List<ModulesModel> DataModel)
        {
            foreach (var data in DataModel)
            {
                dbConnection.Query<ModulesModel>("Delete from ModulesModel where Id=?", data.Id);
            }
        }

        /// <summary>
        /// Sets the zone and refreshes LastModifiedDate in one statement, returning the rows
        /// affected, so 0 means no module with that Id; -1 means no connection.
        /// </summary>
        public int UpdatewithZone(SQLiteConnection dbConnection, int zoneID, int deviceID)
        {
            if (dbConnection != null)
            {
                return dbConnection.Execute("Update ModulesModel set ZoneID=?, LastModifiedDate=? where Id=?", zoneID, DateTime.Now, deviceID);
            }

            return -1;
        }

        /// <summary>
        /// This and the following single-field updates run their UPDATE through Query and return
        /// the Id they were given, not the number of rows changed. Unlike UpdatewithZone they leave
        /// LastModifiedDate as it was.
        /// </summary>
        public int UpdateDeviceLabelandlatching(SQLiteConnection dbConnection, string Description, bool latched, DeviceAction action, int Id)
        {
            dbConnection.Query<ModulesModel>("Update ModulesModel set Description=?,IsLatched = ?,Action=? where Id=?", Description, latched, action, Id);
            return Id;
        }


        public int UpdateDeviceLabel(SQLiteConnection dbConnection, string Description, int Id)
        {
            dbConnection.Query<ModulesModel>("Update ModulesModel set Description=? where Id=?", Description, Id);
            return Id;
        }


        public int UpdateDeviceType(SQLiteConnection dbConnection, DeviceType DeviceType, int Id)
        {
            dbConnection.Query<ModulesModel>("Update ModulesModel set DeviceTypeID=? where Id=?", DeviceType, Id);
            return Id;
        }

        public int UpdateLogicZoneNumber(SQLiteConnection dbConnection, int LogicZoneNumber, int Id)
        {
            dbConnection.Query<ModulesModel>("Update ModulesModel set LogicZone_No=? where Id=?", LogicZoneNumber, Id);
            return Id;
        }
        public int UpdateFanEvent(SQLiteConnection dbConnection, int FanEvent, bool FanControlConfigured, int Id)
        {
            dbConnection.Query<ModulesModel>("Update ModulesModel set FanEvent=?,ConfiguredFanControl=? where Id=?", FanEvent, FanControlConfigured, Id);
            return Id;
        }

        /// <summary>
        /// Counts by loading the loop's module rows and taking the list size.
        /// </summary>
        public int GetModulesCountByLoopId(SQLiteConnection dbConnection, int loopId)
        {
            List<BaseDataModel> listDetail = new List<BaseDataModel>();
            var combinedDevices = dbConnection.Table<ModulesModel>().Where(e => e.LoopId == loopId).ToList();
            return combinedDevices.Count;
        }

        /// <summary>
        /// Returns the first module on the loop whose DeviceAddress equals the given string, or
        /// null when none matches or the query throws.
        /// </summary>
        public ModulesModel GetModuleByLoopIdAndAdress(SQLiteConnection dbConnection, int loopId, string address)
        {
            try
            {
                return dbConnection.Table<ModulesModel>()
                        .Where(m => m.LoopId == loopId)
                        .Where(m => m.DeviceAddress.Equals(address))
                        .FirstOrDefault();
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null without a connection, otherwise the loop's modules with LoopDetails set and
        /// the five ProgZone display strings filled in. The loop row must exist, since its PanelId
        /// selects the zones used to turn zone ids into zone numbers.
        /// </summary>
        public List<ModulesModel> GetModulesByLoopId(SQLiteConnection dbConnection, int loopId)
        {
            List<ModulesModel> ret = null;

            if (dbConnection != null)
            {
                var query = dbConnection.Table<ModulesModel>()
                            .Where(e => e.LoopId == loopId);
                ProgZoneTypesDataAccess progZoneTypesDataAccess = new ProgZoneTypesDataAccess();
                ProgZoneDataAccess progZoneDataAccess = new ProgZoneDataAccess();
                ZoneDataAccess zoneDataAccess = new ZoneDataAccess();

                LoopDataAccess loopdataaccess = new LoopDataAccess();
                var loop = loopdataaccess.Get(dbConnection, loopId) as LoopModel;

                ret = query.ToList();
                List<ZoneModel> zonesList = zoneDataAccess.GetZonesByPanelIdTool(dbConnection, loop.PanelId);
                if (ret != null && ret.ToList().Count > 0)
                {
                    ret.ForEach((i => {
                        i.LoopDetails = loop;

                        // Input modules show "-" in all five columns; every other category is
                        // described from its programmable-zone rows.
                        if (i.ModulesCategory != ModuleCategory.Input_Modules)
                        {
                            var progzones = progZoneDataAccess.GetProgZoneByModuleId(dbConnection, i.Id);
                            int? zones_counton = progzones?.Where((m) => m.ProgZoneTypeID == (int)ProgZoneType.ON).Count();
                            int? zones_countoff = progzones?.Where((m) => m.ProgZoneTypeID == (int)ProgZoneType.OFF).Count();
                            // When every row is ON, or there are none, the module shows "All
                            // Zones" for ON and the placeholder for the rest; e.g. three ON rows
                            // give "All Zones".
                            if (Convert.ToInt32(zones_counton) == Convert.ToInt32(progzones?.Count) || Convert.ToInt32(progzones?.Count) == 0)
                            {
                                i.ProgZoneOn = "All Zones";
                                i.ProgZonePulse = "Assign to Prg Zone";
                                i.ProgZoneDelay = "Assign to Prg Zone";
                                i.ProgZoneCoincide = "Assign to Prg Zone";
                                i.ProgZoneCoincide3 = "Assign to Prg Zone";
                            }
                            else if (Convert.ToInt32(zones_countoff) == Convert.ToInt32(progzones?.Count))
                            {
                                i.ProgZoneOn = "Assign to Prg Zone";
                                i.ProgZonePulse = "Assign to Prg Zone";
                                i.ProgZoneDelay = "Assign to Prg Zone";
                                i.ProgZoneCoincide = "Assign to Prg Zone";
                                i.ProgZoneCoincide3 = "Assign to Prg Zone";
                            }
                            else
                            {
                                progzones.Where(mprog => mprog.ProgZoneTypeID == (int)ProgZoneType.ON).ToList().ForEach((l) =>
                                {
                                    // A null property starts the list with no separator; a
                                    // non-null one gets ", " before the next number. Zone numbers
                                    // are formatted with the invariant culture.
                                    i.ProgZoneOn=(i.ProgZoneOn == null ? "" : i.ProgZoneOn + ", ") + zonesList.FirstOrDefault((zone) => zone.Id == l.ZoneID).ZoneNumber.ToString(CultureInfo.InvariantCulture);
                                });
                                progzones.Where(mprog => mprog.ProgZoneTypeID == (int)ProgZoneType.PULSE).ToList().ForEach((l) =>
                                {
                                    i.ProgZonePulse=(i.ProgZonePulse == null ? "" : i.ProgZonePulse + ", ") + zonesList.FirstOrDefault((zone) => zone.Id == l.ZoneID).ZoneNumber.ToString(CultureInfo.InvariantCulture);
                                });
                                progzones.Where(mprog => mprog.ProgZoneTypeID == (int)ProgZoneType.DELAYED).ToList().ForEach((l) =>
                                {
                                    i.ProgZoneDelay=(i.ProgZoneDelay == null ? "" : i.ProgZoneDelay + ", ") + zonesList.FirstOrDefault((zone) => zone.Id == l.ZoneID).ZoneNumber.ToString(CultureInfo.InvariantCulture);
                                });
                                progzones.Where(mprog => mprog.ProgZoneTypeID == (int)ProgZoneType.COINCIDENCE).ToList().ForEach((l) =>
                                {
                                    i.ProgZoneCoincide= (i.ProgZoneCoincide == null ? "" : i.ProgZoneCoincide + ", ") + zonesList.FirstOrDefault((zone) => zone.Id == l.ZoneID).ZoneNumber.ToString(CultureInfo.InvariantCulture);
                                });
                                progzones.Where(mprog => mprog.ProgZoneTypeID == (int)ProgZoneType.COINCIDENCEX3).ToList().ForEach((l) =>
                                {
                                    i.ProgZoneCoincide3=(i.ProgZoneCoincide3 == null ? "" : i.ProgZoneCoincide3 + ", ") + zonesList.FirstOrDefault((zone) => zone.Id == l.ZoneID).ZoneNumber.ToString(CultureInfo.InvariantCulture);
                                });
                            }
                            // Any type that gained no zone in the mixed case falls back to the
                            // placeholder text.
                            i.ProgZoneOn = (i.ProgZoneOn != null) ? (i.ProgZoneOn) : ("Assign to Prg Zone");
                            i.ProgZonePulse = (i.ProgZonePulse != null) ? (i.ProgZonePulse) : ("Assign to Prg Zone");
                            i.ProgZoneDelay = (i.ProgZoneDelay != null) ? (i.ProgZoneDelay) : ("Assign to Prg Zone");
                            i.ProgZoneCoincide = (i.ProgZoneCoincide != null) ? (i.ProgZoneCoincide) : ("Assign to Prg Zone");
                            i.ProgZoneCoincide3 = (i.ProgZoneCoincide3 != null) ? (i.ProgZoneCoincide3) : ("Assign to Prg Zone");
                        }
                        else
                        {
                            i.ProgZoneOn = "-";
                            i.ProgZonePulse = "-";
                            i.ProgZoneDelay = "-";
                            i.ProgZoneCoincide = "-";
                            i.ProgZoneCoincide3 = "-";
                        }
                    }));
                }
            }

            return ret;
        }

    }
}
