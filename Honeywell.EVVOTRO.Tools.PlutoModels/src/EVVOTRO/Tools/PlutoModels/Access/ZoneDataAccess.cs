/*
 * Reads and changes zone rows, and the detectors, modules and other records that point at zones,
 * through a SQLite connection passed to each method. Most methods return null, -1 or 0 when the
 * connection is null instead of throwing. Zone numbers on a panel are kept within 1 to 160, and
 * the free-number methods pick the lowest unused ones. The Assing methods stamp update details on
 * moved devices and save them in one UpdateAll transaction. Delete moves everything in the deleted
 * zones to the panel's zone number 1 before removing the zones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using SQLite;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Access
{
    /// <summary>
    /// Every method takes the connection as an argument, so the class holds no connection of its
    /// own; its only state is the two zone number limits.
    /// </summary>
    public class ZoneDataAccess : BaseDataAccess
    {
        /// <summary>
        /// Used as the count argument of Enumerable.Range, not as an end value; with
        /// MIN_ZONE_NUMBER_LIMIT at 1 the candidate numbers are 1 through 160.
        /// </summary>
        private readonly int MAX_ZONE_NUMBER_LIMIT = 160;
        private readonly int MIN_ZONE_NUMBER_LIMIT = 1;

        /// <summary>
        /// Returns the zone whose Id matches, or null when none matches or there is no connection;
        /// SingleOrDefault throws if more than one row matches.
        /// </summary>
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            if (dbConnection != null)
            {
                return dbConnection.Table<ZoneModel>().Where(i => i.Id == modelId).SingleOrDefault();
            }

            return null;
        }

        /// <summary>
        /// Returns null, not an empty list, when the connection is null.
        /// </summary>
        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            IEnumerable<BaseDataModel> DataModels = null;
            if (dbConnection != null)
            {
                DataModels = dbConnection.Table<ZoneModel>().ToList();
            }

            return DataModels?.ToList();
        }

        /// <summary>
        /// Returns the panel's zones as stored, with no detectors or modules attached, or null when
        /// there is no connection.
        /// </summary>
        public List<ZoneModel> GetZonesByPanelIdTool(SQLiteConnection dbConnection, int panelId)
        {
            List<ZoneModel> zones = null;
            if (dbConnection != null)
            {
                zones = dbConnection.Table<ZoneModel>().Where(e => e.PanelId == panelId)?.ToList();
            }
            return zones;
        }

        /// <summary>
        /// Unlike GetZonesByPanelIdTool, this method does not check the connection, and it also
        /// attaches each zone's detectors and modules.
        /// </summary>
        public List<BaseDataModel> GetZonesByPanelIdApp(SQLiteConnection dbConnection, int panelId)
        {
            try
            {
                var zones = new List<BaseDataModel>();

                var filteredZones = dbConnection.Table<ZoneModel>().Where(v => v.PanelId.Equals(panelId)).ToList();

                var zonesIds = filteredZones.Select(x => x.Id).ToList();
                // Detectors for all of the panel's zones are read in one query and then split per
                // zone in memory, instead of one query per zone; modules are handled the same way
                // below.
                var detectors = dbConnection.Table<DetectorsModel>().Where(v => zonesIds.Contains(v.ZoneId)).ToList();

                foreach (var zone in filteredZones)
                {
                    var filteredDetectors = detectors.Where(v => v.ZoneId == zone.Id).ToList();
                    // A zone with no detectors keeps whatever Detectors value the model already
                    // had; a new list is created only when at least one detector matches.
                    if (filteredDetectors.Any())
                    {
                        zone.Detectors = new List<DetectorsModel>();
                        zone.Detectors.AddRange(filteredDetectors);
                    }
                }
                var modules = dbConnection.Table<ModulesModel>().Where(v => zonesIds.Contains(v.ZoneId)).ToList();
                foreach (var zone in filteredZones)
                {
                    var filteredModules = modules.Where(v => v.ZoneId == zone.Id).ToList();
                    if (filteredModules.Any())
                    {
                        zone.Modules = new List<ModulesModel>();
                        zone.Modules.AddRange(filteredModules);
                    }
                }

                zones.AddRange(filteredZones);
                return zones;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the lowest number from 1 to 160 that no zone on the panel uses, or -1 when all
        /// 160 are taken.
        /// </summary>
        public int GetNextAvailableZoneNumber(SQLiteConnection dbConnection,  int panel_Id)
        {
            try
            {
                int[] zoneArray = dbConnection.Table<ZoneModel>().Where(v => v.PanelId.Equals(panel_Id)).
                                    ToList().Select(z => z.ZoneNumber).ToArray();
                // Max gives 0 when the panel has no zones. The value itself is not used afterwards.
                int maxValue = zoneArray.DefaultIfEmpty(0).Max();
                int zoneNumber = -1;

                // Example: zones numbered 1, 2 and 4 leave 3, 5, 6 ... 160 after Except, so 3 is
                // returned. Zone numbers outside 1 to 160 in zoneArray have no effect.
                var numbers = Enumerable.Range(MIN_ZONE_NUMBER_LIMIT, MAX_ZONE_NUMBER_LIMIT).Except(zoneArray);
                if (numbers.Any())
                {
                    zoneNumber = numbers.OrderBy(x => x).ToList().First();
                }
                return zoneNumber;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the numberOfZones lowest free numbers in ascending order, or an empty list when
        /// none are free.
        /// </summary>
        public List<int> GetNextAvailableZoneNumbers(SQLiteConnection dbConnection, int panel_Id, int numberOfZones)
        {
            try
            {
                var freeZoneNumbers = new List<int>();
                int[] zoneArray = dbConnection.Table<ZoneModel>().Where(v => v.PanelId.Equals(panel_Id)).
                                    ToList().Select(z => z.ZoneNumber).ToArray();

                var numbers = Enumerable.Range(MIN_ZONE_NUMBER_LIMIT, MAX_ZONE_NUMBER_LIMIT).Except(zoneArray);
                if (numbers.Any())
                {
                    // GetRange throws ArgumentException when fewer free numbers remain than
                    // numberOfZones, so callers must ask for no more than are free. Example: with
                    // 1 and 3 in use, asking for 2 gives 2 and 4.
                    freeZoneNumbers = numbers.OrderBy(x => x).ToList().GetRange(0, numberOfZones);
                }
                return freeZoneNumbers;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the detectors whose ZoneId is in zoneIds, or null when there is no connection.
        /// Delete uses this method and GetModuleList to find what must move out of the deleted
        /// zones.
        /// </summary>
        public List<DetectorsModel> GetDetectorList(SQLiteConnection dbConnection, int[] zoneIds)
        {
            List<DetectorsModel> detectors = null;
            if (dbConnection != null)
            {
                detectors = dbConnection.Table<DetectorsModel>().Where(e => zoneIds.Contains(e.ZoneId))?.ToList();
            }
            return detectors;
        }

        public List<ModulesModel> GetModuleList(SQLiteConnection dbConnection, int[] zoneIds)
        {
            List<ModulesModel> modules = null;
            if (dbConnection != null)
            {
                modules = dbConnection.Table<ModulesModel>().Where(e => zoneIds.Contains(e.ZoneId))?.ToList();
            }
            return modules;
        }

        /// <summary>
        /// -1 means there was no connection; 0 is a real count for a zone with no detectors.
        /// </summary>
        public int GetDetectorCount(SQLiteConnection dbConnection, int zoneId)
        {
            int count = -1;
            if (dbConnection != null)
            {
                count = dbConnection.Table<DetectorsModel>().Count((DetectorsModel e) => e.ZoneId == zoneId);
            }

            return count;
        }

        public int GetModuleCount(SQLiteConnection dbConnection, int zoneId)
        {
            int count = -1;
            if (dbConnection != null)
            {
                count = dbConnection.Table<ModulesModel>().Count((ModulesModel e) => e.ZoneId == zoneId);
            }

            return count;
        }

        /// <summary>
        /// Finds detectors through the panel's loops, not through its zones, so a detector is
        /// included by its LoopId whatever its ZoneId.
        /// </summary>
        public List<DetectorsModel> GetDetectorsByPanelId(SQLiteConnection dbConnection, int panelId)
        {
            List<DetectorsModel> detectors = null;
            if (dbConnection != null)
            {
                var loops = dbConnection.Table<LoopModel>().Where(l => l.PanelId == panelId).ToList();
                int[] loopIds = loops.Select(a => a.Id).ToArray();
                detectors = (dbConnection.Table<DetectorsModel>().Where(x => loopIds.Contains(x.LoopId))).ToList();
            }

            return detectors;
        }

        /// <summary>
        /// Returns the zone's ZoneNumber, not its Id, and 0 when no zone has that Id.
        /// </summary>
        public int GetZoneById(SQLiteConnection dbConnection, int zoneId)
        {
            return dbConnection.Table<ZoneModel>().Where(z => z.Id == zoneId).Select(a => a.ZoneNumber).FirstOrDefault();
        }

        public List<ModulesModel> GetModulesByPanelId(SQLiteConnection dbConnection, int panelId)
        {
            List<ModulesModel> modules = null;
            if (dbConnection != null)
            {
                var loops = dbConnection.Table<LoopModel>().Where(l => l.PanelId == panelId).ToList();
                int[] loopIds = loops.Select(a => a.Id).ToArray();
                modules = (dbConnection.Table<ModulesModel>().Where(s => loopIds.Contains(s.LoopId))).ToList();
            }

            return modules;
        }

        /// <summary>
        /// Moves the detectors whose Id is in keys into zoneId, stamps each as updated, and saves
        /// them in one transaction. Keys with no matching detector are skipped. The result is the
        /// row count from UpdateAll, or -1 without a connection.
        /// </summary>
        public int AssingDetectorsToZone(SQLiteConnection dbConnection, int[] keys, int zoneId)
        {
            if (dbConnection != null)
            {
                var detectors = dbConnection.Table<DetectorsModel>().Where(d => keys.Contains(d.Id)).ToList();
                detectors.ForEach(d => { d.ZoneId = zoneId; BaseDataModel.SetTransactionDetails(d, TransactionType.Update); });
                return dbConnection.UpdateAll(detectors, true);
            }

            return -1;
        }

        public int AssingModulesToZone(SQLiteConnection dbConnection, int[] keys, int zoneId)
        {
            if (dbConnection != null)
            {
                var modules = dbConnection.Table<ModulesModel>().Where(m => keys.Contains(m.Id)).ToList();
                modules.ForEach(m => { m.ZoneId = zoneId; BaseDataModel.SetTransactionDetails(m, TransactionType.Update); });
                // When the target zone is missing, the modules are still moved, but the ADF rule
                // below is skipped.
                var zone = dbConnection.Table<ZoneModel>().Where(i => i.Id == zoneId).SingleOrDefault();
                if (zone != null)
                {
                    // Only output modules are checked. Example: an output module with IsADF true
                    // that moves into a zone whose FireAlarmDependency is not ADF becomes a
                    // silenceable sounder with IsADF false; in an ADF zone it keeps its flags.
                    modules.Where(m => m.ModulesCategory == ModuleCategory.Output_Modules).ToList().ForEach(m =>
                    {
                        if (zone.FireAlarmDependency != DependencyENAUS.ADF && m.IsADF)
                        {
                            m.IsSounder = true;
                            m.IsSilenceable = true;
                            m.IsADF = false;
                        }
                    });
                }
               
                return dbConnection.UpdateAll(modules, true);
            }

            return -1;
        }

        public List<DetectorsModel> GetDetectorsByZoneId(SQLiteConnection dbConnection, int zoneId)
        {
            List<DetectorsModel> detectors = null;
            if (dbConnection != null)
            {
                detectors = dbConnection.Table<DetectorsModel>().Where(d => d.ZoneId == zoneId)?.ToList();
            }

            return detectors;
        }

        public List<ModulesModel> GetModulesByZoneId(SQLiteConnection dbConnection, int ZoneId)
        {
            List<ModulesModel> modules = null;
            if (dbConnection != null)
            {
                modules = dbConnection.Table<ModulesModel>().Where(s => s.ZoneId == ZoneId).ToList();
            }

            return modules;
        }

        /// <summary>
        /// Moves everything that belongs to the zones in zoneIds to the panel's zone number 1, then
        /// deletes the zones. It returns the sum of all update and delete counts, or 0 without a
        /// connection.
        /// </summary>
        public int Delete(SQLiteConnection dbConnection, int[] zoneIds, ApplicationType Application)
        {
            int rowsUpdated = 0;
            try
            {
                if (dbConnection != null)
                {
                    List<ZoneModel> lz = dbConnection.Table<ZoneModel>().Where(item => zoneIds.Contains(item.Id)).ToList();
                    // The panel is taken from the first matched zone, so all zoneIds are expected
                    // to share one panel; First throws when no zone matches.
                    var panelId = lz.First().PanelId;
                    List<DetectorsModel> detectors = GetDetectorList(dbConnection, zoneIds);
                    List<ModulesModel> modulesALL = GetModuleList(dbConnection, zoneIds);
                    // Of the loaded modules, only IO modules and output modules are moved below.
                    // IO modules keep their flags, while output modules go through the ADF rule.
                    List<ModulesModel> doors = modulesALL.Where(m => m.ModulesCategory == ModuleCategory.IO_Modules).ToList();
                    List<ModulesModel> modules = modulesALL.Where(m => m.ModulesCategory == ModuleCategory.Output_Modules).ToList();
                    List<ProgZoneMapModel> progZoneMap = dbConnection.Table<ProgZoneMapModel>().Where(p => zoneIds.Contains(p.ZoneID)).ToList();
                    List<OnboardInputModel> onboardInputs = dbConnection.Table<OnboardInputModel>().Where(e => zoneIds.Contains(e.ZoneId)).ToList();
                    int defaultZoneIdForZone1 = 0;

                        // Both branches find the Id of the panel's zone number 1, and Single
                        // throws if the panel has none or more than one. The App branch also loads
                        // each zone's detectors and modules, which are not used here.
                        if (Application == ApplicationType.Tools)
                        {
                            List<ZoneModel> zones = GetZonesByPanelIdTool(dbConnection, panelId);
                            defaultZoneIdForZone1 = zones.Single(e => e.ZoneNumber == 1).Id;
                        }
                        else
                        {
                            List<BaseDataModel> zones = GetZonesByPanelIdApp(dbConnection, panelId);
                            defaultZoneIdForZone1 = zones.Single(e => ((ZoneModel)e).ZoneNumber == 1).Id;
                        }

                    // Detectors, modules, program maps and onboard inputs are all reassigned
                    // before any zone row is deleted.
                    detectors.ForEach(d => { d.ZoneId = defaultZoneIdForZone1; });
                    rowsUpdated += dbConnection.UpdateAll(detectors, true);

                    doors.ForEach(d => { d.ZoneId = defaultZoneIdForZone1; });
                    rowsUpdated += dbConnection.UpdateAll(doors, true);

                    // Modules moving to zone 1 lose their ADF flag and become silenceable
                    // sounders unless zone 1's FireAlarmDependency is ADF, as in
                    // AssingModulesToZone.
                    var zone1Dependency = dbConnection.Table<ZoneModel>().Where(i => i.Id == defaultZoneIdForZone1).SingleOrDefault()?.FireAlarmDependency;
                    modules.ForEach(m =>
                    {
                        m.ZoneId = defaultZoneIdForZone1;
                        if (zone1Dependency != DependencyENAUS.ADF && m.IsADF)
                        {
                            m.IsSounder = true;
                            m.IsSilenceable = true;
                            m.IsADF = false;
                        }
                    });
                    rowsUpdated += dbConnection.UpdateAll(modules, true);

                    progZoneMap.ForEach(m => { m.ZoneID = defaultZoneIdForZone1; });
                    rowsUpdated += dbConnection.UpdateAll(progZoneMap, true);

                    onboardInputs.ForEach(o => { o.ZoneId = defaultZoneIdForZone1; });
                    rowsUpdated += dbConnection.UpdateAll(onboardInputs, true);

                    // Each zone is removed through the Delete overload that takes a single model,
                    // and its count is added to the total.
                    lz.ForEach(z => { rowsUpdated += Delete(dbConnection, z); });
                }
            }
            catch (Exception e)
            {
                // The count is reset before the exception is rethrown, so a failure reaches the
                // caller as an exception and not as a partial total.
                rowsUpdated = 0;
                throw e;
            }
            return rowsUpdated;
        }

        public int GetZoneIdByZoneNumber(SQLiteConnection dbConnection, int zoneNumber, int panelId)
        {
            int zoneId = -1;
            if (dbConnection != null)
            {
                // SingleOrDefault returns null when no zone matches, and -1 is then returned. It
                // throws InvalidOperationException when a panel has that number twice. -1 is also
                // returned when there is no connection.
                zoneId = dbConnection.Table<ZoneModel>().Where(s => s.ZoneNumber == zoneNumber && s.PanelId == panelId).SingleOrDefault()?.Id ?? -1;
            }

            return zoneId;
        }

        /// <summary>
        /// Stamps the model with update transaction details before passing it to the base Update.
        /// </summary>
        public override int Update(SQLiteConnection dbConnection, BaseDataModel model)
        {
            BaseDataModel zone = BaseDataModel.SetTransactionDetails(model, TransactionType.Update);
            return base.Update(dbConnection, zone);
        }
    }
}
