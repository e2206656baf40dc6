/*
 * Reads and deletes logic zones, with their input and output rows, from a SQLite database, by
 * panel or by zone. Some reads return bare zone rows. Others also fill each zone's Inputs and
 * Outputs lists from the input and output tables. Delete runs a transaction on the shared
 * persistence instance. In it, it removes zones with their own inputs and outputs, removes other
 * zones' inputs that select them, and sets the zone number on modules and onboard outputs to 0.
 * GetNextAvailableZoneNumber picks the lowest unused zone number for a panel.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Access
{
    /// <summary>
    /// Most methods return null, 0 or -1 when the connection is null. GetZonesByPanelIdApp,
    /// GetNextAvailableZoneNumber, GetZoneById and the two single-table delete methods use it
    /// without a check.
    /// </summary>
    public class LogicZoneDataAccess : BaseDataAccess
    {
        /// <summary>
        /// This is the lowest zone number handed out and the start of the gap search in
        /// GetNextAvailableZoneNumber.
        /// </summary>
        private readonly int MIN_ZONE_NUMBER_LIMIT = 1;

        /// <summary>
        /// SingleOrDefault gives null when no row has this Id, and throws if more than one does.
        /// </summary>
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            if (dbConnection != null)
                return dbConnection.Table<LogicZoneModel>().Where(i => i.Id == modelId).SingleOrDefault();
            else
                return null;
        }

        /// <summary>
        /// A null connection yields null here, not an empty list.
        /// </summary>
        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            IEnumerable<BaseDataModel> DataModels = null;
            if (dbConnection != null)
            {
                DataModels = dbConnection.Table<LogicZoneModel>().ToList();
            }

            return DataModels?.ToList();
        }

        /// <summary>
        /// This returns the zone rows only. Inputs and Outputs are left as stored, unlike
        /// GetZonesByPanelIdApp.
        /// </summary>
        public List<LogicZoneModel> GetZonesByPanelIdTool(SQLiteConnection dbConnection, int panelId)
        {
            List<LogicZoneModel> lstZones = null;
            if (dbConnection != null)
                lstZones = dbConnection.Table<LogicZoneModel>().Where(e => e.PanelId == panelId)?.ToList();
            return lstZones;
        }
        /// <summary>
        /// This loads the panel's zones, then attaches each zone's inputs and outputs so callers
        /// get fully populated models.
        /// </summary>
        public List<BaseDataModel> GetZonesByPanelIdApp(SQLiteConnection dbConnection, int panelId)
        {
            var lstBaseData = new List<BaseDataModel>();
            try
            {
                var lstZones = dbConnection.Table<LogicZoneModel>().Where(v => v.PanelId == panelId).ToList();
                var zonesIds = lstZones.Select(x => x.Id).ToList();
                // This stays a deferred table query. Each pass of the loop below adds a zone
                // filter and runs its own database query.
                var inputTable = dbConnection.Table<LogicZoneInputModel>().Where(v => zonesIds.Contains(v.LogicZoneId));

                foreach (var zone in lstZones)
                {
                    var inputs = inputTable.Where(v =>
                        v.LogicZoneId == zone.Id).ToList();
                    // Inputs is always replaced with a new list, so a zone without inputs ends up
                    // with an empty list rather than null.
                    zone.Inputs = new List<LogicZoneInputModel>();
                    if (inputs.Any())
                    {
                        zone.Inputs.AddRange(inputs);
                    }
                }

                // Unlike the inputs, outputs are fetched once with ToList and split per zone in
                // memory.
                var zoneOutputs = dbConnection.Table<LogicZoneOutputModel>().Where(v => zonesIds.Contains(v.LogicZoneId)).ToList();

                foreach (var zone in lstZones)
                {
                    var outputs = zoneOutputs.Where(v =>
                       v.LogicZoneId == zone.Id).ToList();
                    zone.Outputs = new List<LogicZoneOutputModel>();
                    if (outputs.Any())
                    {
                        zone.Outputs.AddRange(outputs);
                    }
                }

                lstBaseData.AddRange(lstZones);
                return lstBaseData;
            }
            catch (Exception ex)
            {
                throw ex;     
            }
        }

        /// <summary>
        /// Example: used numbers {1,2,4} give max 4. Range(1,4) is 1..4, and removing the used
        /// numbers leaves {3}, so 3 is returned. For {1,2,3} no gap remains and 4 is returned. No
        /// zones, or a maximum of 0, returns 1. Duplicate numbers do not change the result.
        /// </summary>
        public int GetNextAvailableZoneNumber(SQLiteConnection dbConnection, int panelId)
        {
            try
            {
                var lstUsedZoneNumbers = dbConnection.Table<LogicZoneModel>().Where(v => v.PanelId == panelId).Select(z => z.LogicZoneNumber).ToList();
                if (lstUsedZoneNumbers == null || lstUsedZoneNumbers.Count == 0)
                    return MIN_ZONE_NUMBER_LIMIT;

                var maxZoneNumber = lstUsedZoneNumbers.Max();
                if(maxZoneNumber == 0)
                    return MIN_ZONE_NUMBER_LIMIT;

                // Range takes a start and a count, so this covers 1 through maxZoneNumber. A
                // negative maximum would make Range throw.
                var missingNumbers =  Enumerable.Range(MIN_ZONE_NUMBER_LIMIT, maxZoneNumber).Except(lstUsedZoneNumbers);

                if (missingNumbers.Any())
                {
                    // This takes the lowest gap, so freed numbers are reused before the range
                    // grows.
                    return missingNumbers.OrderBy(x => x).First();
                }
                maxZoneNumber = maxZoneNumber + 1;
                return maxZoneNumber;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// This returns the sum of the base Delete results for inputs, outputs and zones. The
        /// module and onboard updates are not counted.
        /// </summary>
        public int Delete(SQLiteConnection dbConnection, int[] zoneIds)
        {
            int rowsUpdated = 0;

            try
            {
                if (dbConnection != null)
                {
                    DataPersistence.PersistenceInstance.BeginTransaction();

                    var lstZonesToDel = dbConnection.Table<LogicZoneModel>().Where(item => zoneIds.Contains(item.Id)).ToList();
                    // First throws when no stored zone matches the ids, including an empty array.
                    // The catch then rolls back and rethrows.
                    var firstItem = lstZonesToDel.First();
                    int panelId = firstItem.PanelId;

                    var lstZoneInputsToDel = GetInputList(dbConnection, zoneIds);
                    var lstZoneOutputsToDel = GetOutputList(dbConnection, zoneIds);

                    // Inputs and outputs are removed before their zones, so no child row is left
                    // pointing at a deleted zone.
                    lstZoneInputsToDel.ForEach(i => rowsUpdated += Delete(dbConnection, i));
                    lstZoneOutputsToDel.ForEach(o => rowsUpdated += Delete(dbConnection, o));
                    lstZonesToDel.ForEach(z => rowsUpdated += Delete(dbConnection, z));

                    // remove Inputs in Zones: the other logic zones' inputs that are a deleted logic
                    // zone (a zone input's SelectedInput is a zone's Id, which may be equal).
                    var lstInputsSelectedInLogicZone = dbConnection.Table<LogicZoneInputModel>().Where(item => item.InputType == InputCategoryType.LogicZone && zoneIds.Contains(item.SelectedInput)).ToList();
                    lstInputsSelectedInLogicZone.ForEach(i => rowsUpdated += Delete(dbConnection, i));

                    // Modules and onboard outputs refer to zones by zone number, not Id. They are
                    // kept but set to LogicZone_No 0, a value below any number this class hands
                    // out.
                    var zonesNumbers = lstZonesToDel.Select(z => z.LogicZoneNumber);
                    var lstModules = dbConnection.Table<ModulesModel>().Where(item => zonesNumbers.Contains(item.LogicZone_No)).ToList();
                    var lstOnboard = dbConnection.Table<OnboardOutputModel>().Where(item => zonesNumbers.Contains(item.LogicZone_No)).ToList();

                    lstModules.ForEach(d => 
                    {
                        d.LogicZone_No = 0;
                        Update(dbConnection, d);
                    });

                    lstOnboard.ForEach(m =>
                    {
                        m.LogicZone_No = 0;
                        Update(dbConnection, m);
                    });

                    DataPersistence.PersistenceInstance.CommitTransaction();
                }
            }
            catch (Exception ex)
            {
                // The count is reset and the transaction rolled back. The exception is rethrown,
                // so callers never receive the 0.
                rowsUpdated = 0;
                DataPersistence.PersistenceInstance.RollbackTransaction();
                throw ex;

            }
            return rowsUpdated;

        }

        /// <summary>
        /// This runs outside any transaction. Ids with no matching row are skipped, and the result
        /// counts only rows actually deleted.
        /// </summary>
        public int DeleteLogicZoneInput(SQLiteConnection dbConnection, int[] inputId)
        {
            int rowsUpdated = 0;
            try
            {
                dbConnection.Table<LogicZoneInputModel>().Where(item => inputId.Contains(item.Id)).ToList().ForEach(i => rowsUpdated += Delete(dbConnection, i));
            }
            catch (Exception ex)
            {
                rowsUpdated = 0;
                throw ex;
            }
            return rowsUpdated;

        }

        /// <summary>
        /// Like DeleteLogicZoneInput, but for output rows. Each deletion stands alone, with no
        /// surrounding transaction.
        /// </summary>
        public int DeleteLogicZoneOutput(SQLiteConnection dbConnection, int[] outputId)
        {
            int rowsUpdated = 0;
            try
            {
                dbConnection.Table<LogicZoneOutputModel>().Where(item => outputId.Contains(item.Id)).ToList().ForEach(i => rowsUpdated += Delete(dbConnection, i));
            }
            catch (Exception ex)
            {
                rowsUpdated = 0;
                throw ex;
            }
            return rowsUpdated;

        }
        /// <summary>
        /// This selects inputs owned by any of the given zones. Delete uses it to gather child rows
        /// before removing the zones.
        /// </summary>
        public List<LogicZoneInputModel> GetInputList(SQLiteConnection dbConnection, int[] zoneIds)
        {
            List<LogicZoneInputModel> lstZones = null;
            if (dbConnection != null)
                lstZones = dbConnection.Table<LogicZoneInputModel>().Where(e => zoneIds.Contains(e.LogicZoneId))?.ToList();
            return lstZones;
        }
        /// <summary>
        /// This returns the output rows owned by any of the given zones, or null when there is no
        /// connection.
        /// </summary>
        public List<LogicZoneOutputModel> GetOutputList(SQLiteConnection dbConnection, int[] zoneIds)
        {
            List<LogicZoneOutputModel> lstZones = null;
            if (dbConnection != null)

                lstZones = dbConnection.Table<LogicZoneOutputModel>().Where(e => zoneIds.Contains(e.LogicZoneId))?.ToList();
            return lstZones;
        }

        /// <summary>
        /// For LoopDevice outputs, SelectedOutput holds a device id. This finds the zone outputs
        /// that drive any of the given devices.
        /// </summary>
        public List<LogicZoneOutputModel> GetOutputListForDevices(SQLiteConnection dbConnection, int[] deviceIds)
        {
            List<LogicZoneOutputModel> lstZones = null;
            if (dbConnection != null)
                lstZones = dbConnection.Table<LogicZoneOutputModel>().Where(e => e.OutputType == OutputCategoryType.LoopDevice && deviceIds.Contains(e.SelectedOutput))?.ToList();
            return lstZones;

        }

        /// <summary>
        /// The -1 for a missing connection lets callers tell it apart from a zone with zero inputs.
        /// </summary>
        public int GetInputCount(SQLiteConnection dbConnection, int zoneId)
        {
            if (dbConnection != null)
                return dbConnection.Table<LogicZoneInputModel>().Count(e => e.LogicZoneId == zoneId);
            return -1;
        }
        public int GetOutputCount(SQLiteConnection dbConnection, int zoneId)
        {
            if (dbConnection != null)
                return dbConnection.Table<LogicZoneOutputModel>().Count(e => e.LogicZoneId == zoneId);
            return -1;
        }

        /// <summary>
        /// This gets every logic zone input on the panel, across all of its zones.
        /// </summary>
        public List<LogicZoneInputModel> GetInputsByPanelId(SQLiteConnection dbConnection, int panelId)
        {
            List<LogicZoneInputModel> lstInputs = null;
            if (dbConnection != null)
                lstInputs = dbConnection.Table<LogicZoneInputModel>().Where(x=>x.PanelId==panelId).ToList();
            return lstInputs;
        }

        /// <summary>
        /// This uses FirstOrDefault rather than Get's SingleOrDefault, and fills Inputs and Outputs
        /// the way GetZonesByPanelIdApp does. It returns null when no zone has this Id.
        /// </summary>
        public LogicZoneModel GetZoneById(SQLiteConnection dbConnection, int zoneId)
        {
            LogicZoneModel zoneModel = dbConnection.Table<LogicZoneModel>().Where(z => z.Id == zoneId).FirstOrDefault();
            if (zoneModel != null)
            {
                // This query is deferred. Any and AddRange each run it, so the inputs are read
                // twice, and the outputs below likewise.
                var inputs = dbConnection.Table<LogicZoneInputModel>().Where(i => i.LogicZoneId == zoneId);
                zoneModel.Inputs = new List<LogicZoneInputModel>();
                if (inputs.Any())
                {
                    zoneModel.Inputs.AddRange(inputs);
                }

                var outputs = dbConnection.Table<LogicZoneOutputModel>().Where(o => o.LogicZoneId == zoneId);
                zoneModel.Outputs = new List<LogicZoneOutputModel>();
                if (outputs.Any())
                {
                    zoneModel.Outputs.AddRange(outputs);
                }

            }
            return zoneModel;
        }
        /// <summary>
        /// This returns the panel's outputs from all of its zones, or null when there is no
        /// connection.
        /// </summary>
        public List<LogicZoneOutputModel> GetOutputsByPanelId(SQLiteConnection dbConnection, int panelId)
        {
            List<LogicZoneOutputModel> lstOutputs = null;
            if (dbConnection != null)
                lstOutputs = dbConnection.Table<LogicZoneOutputModel>().Where(x => x.PanelId == panelId).ToList();
            return lstOutputs;
        }

        /// <summary>
        /// This returns the zone's inputs as rows only, without loading the zone itself.
        /// </summary>
        public List<LogicZoneInputModel> GetInputsByZoneId(SQLiteConnection dbConnection, int zoneId)
        {
            List<LogicZoneInputModel> lstInputs = null;
            if (dbConnection != null)
                lstInputs = dbConnection.Table<LogicZoneInputModel>().Where(d => d.LogicZoneId == zoneId)?.ToList();
            return lstInputs;
        }

        /// <summary>
        /// This is the output counterpart of GetInputsByZoneId.
        /// </summary>
        public List<LogicZoneOutputModel> GetOutputsByZoneId(SQLiteConnection dbConnection, int ZoneId)
        {
            List<LogicZoneOutputModel> lstOutputs = null;
            if (dbConnection != null)
                lstOutputs = dbConnection.Table<LogicZoneOutputModel>().Where(s => s.LogicZoneId == ZoneId).ToList();
            return lstOutputs;
        }
    }
}
