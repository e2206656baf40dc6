using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using SQLite;
using System.Collections.Generic;
using System.Linq;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Access
{
    /// <summary>
    /// Each mapping row ties a zone to an output, where ModuleID holds a module id or a relay id
    /// depending on ProgOutPutType.
    /// </summary>
    public class ProgZoneDataAccess : BaseDataAccess
    {
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            if (dbConnection != null)
            {
                return dbConnection.Table<ProgZoneMapModel>().Where(i => i.Id == modelId).SingleOrDefault();
            }

            return null;
        }

        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            IEnumerable<BaseDataModel> DataModels = null;
            if (dbConnection != null)
            {
                DataModels = dbConnection.Table<ProgZoneMapModel>().ToList();
            }

            return DataModels?.ToList();
        }

        /// <summary>
        /// Get the program zones by Module id
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="moduleId"></param>
        /// <returns></returns>
        public List<ProgZoneMapModel> GetProgZoneByModuleId(SQLiteConnection dbConnection, int moduleId)
        {
            if (dbConnection != null)
            {
                // Only Dukane mappings are returned; OnBoard and Relay rows for the same ModuleID
                // are left out.
                var lstProgZones = dbConnection.Table<ProgZoneMapModel>().Where(e => e.ModuleID == moduleId && e.ProgOutPutType == OutputType.Module).ToList();

                return lstProgZones == null ? new List<ProgZoneMapModel>() : lstProgZones;
            }
            return new List<ProgZoneMapModel>();
        }

        /// <summary>
        /// Saves all program Zone.
        /// Deletes zones of a particular Module id, before addition.
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="models"></param>
        /// <returns></returns>
        public int SaveAll(SQLiteConnection dbConnection, List<ProgZoneMapModel> models)
        {
            // An empty list saves nothing and deletes nothing, so existing mappings stay in place.
            if (dbConnection != null && models.Any())
            {
                // The first model decides which output type and module are cleared, so every model
                // in one call is expected to share ModuleID and ProgOutPutType. Rows for other
                // modules in the list are inserted without their old rows being removed.
                switch (models[0].ProgOutPutType)
                {
                    case OutputType.Module:
                        // Old mappings are cleared before insert so the saved set replaces the
                        // previous one rather than adding duplicates.
                        DeleteByModuleId(dbConnection, models[0].ModuleID);
                        break;
                    case OutputType.OnBoard:
                        DeleteByOnboardModuleId(dbConnection, models[0].ModuleID);
                        break;
                    case OutputType.Relay:
                        DeleteByRelayId(dbConnection, models[0].ModuleID);
                        break;
                }
                // Inserted in one transaction after the delete; the delete itself runs outside
                // that transaction.
                return dbConnection.InsertAll(models, true);
            }
            return 0;
        }

        /// <summary>
        ///  Deletes the Prog zone by Module id, before addition.
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="moduleId"></param>
        /// <returns></returns>
        public int DeleteByModuleId(SQLiteConnection dbConnection, int moduleId)
        {
            // Returns the number of rows deleted, 0 when none match, and -1 only when there is no
            // connection.
            if (dbConnection != null)
            {
                //Deleting progzones of a particular module, before adding more zones.
                var lstOfMod = dbConnection.Table<ProgZoneMapModel>().Where(i => i.ModuleID == moduleId && i.ProgOutPutType == OutputType.Module).ToList();
                int count = 0;
                if (lstOfMod.Count > 0)
                {
                    // Rows are deleted one at a time, so the count equals the number of matching
                    // rows.
                    foreach (var mod in lstOfMod)
                    {
                        Delete(dbConnection, mod);
                        count++;
                    }
                }
                return count;
            }
            return -1;
        }

        /// <summary>
        ///  Deletes the Prog zone by Onboard Module id, before addition.
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="moduleId"></param>
        /// <returns></returns>
        public int DeleteByOnboardModuleId(SQLiteConnection dbConnection, int moduleId)
        {
            // Same as DeleteByModuleId, limited to OnBoard rows; -1 means no connection.
            if (dbConnection != null)
            {
                //Deleting progzones of a particular module, before adding more zones.
                var lstOfMod = dbConnection.Table<ProgZoneMapModel>().Where(i => i.ModuleID == moduleId && i.ProgOutPutType == OutputType.OnBoard).ToList();
                int count = 0;
                if (lstOfMod.Count > 0)
                {
                    foreach (var mod in lstOfMod)
                    {
                        Delete(dbConnection, mod);
                        count++;
                    }
                }
                return count;
            }
            return -1;
        }

        /// <summary>
        ///  Deletes the Prog zone by Relay id, before addition.
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="relayId"></param>
        /// <returns></returns>
        public int DeleteByRelayId(SQLiteConnection dbConnection, int relayId)
        {
            // The relay id is matched against ModuleID, limited to Relay rows; -1 means no
            // connection.
            if (dbConnection != null)
            {
                //Deleting progzones of a particular module, before adding more zones.
                var lstOfMod = dbConnection.Table<ProgZoneMapModel>().Where(i => i.ModuleID == relayId && i.ProgOutPutType == OutputType.Relay).ToList();
                int count = 0;
                if (lstOfMod.Count > 0)
                {
                    foreach (var mod in lstOfMod)
                    {
                        Delete(dbConnection, mod);
                        count++;
                    }
                }
                return count;
            }
            return -1;
        }

        /// <summary>
        /// Get the program zones by Onboard Module id
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="moduleId"></param>
        /// <returns></returns>
        public List<ProgZoneMapModel> GetProgZoneByOnBoardModuleId(SQLiteConnection dbConnection, int moduleId)
        {
            // Always returns a list, empty when there is no connection or no match.
            if (dbConnection != null)
            {
                var lstProgZones = dbConnection.Table<ProgZoneMapModel>().Where(e => e.ModuleID == moduleId && e.ProgOutPutType == OutputType.OnBoard).ToList();

                return lstProgZones == null ? new List<ProgZoneMapModel>() : lstProgZones;
            }
            return new List<ProgZoneMapModel>();
        }

        /// <summary>
        /// Get the program zones by Relay id
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="moduleId"></param>
        /// <returns></returns>
        public List<ProgZoneMapModel> GetProgZoneByRelayId(SQLiteConnection dbConnection, int moduleId)
        {
            // The moduleId argument is a relay id, matched against ModuleID for Relay rows.
            if (dbConnection != null)
            {
                var lstProgZones = dbConnection.Table<ProgZoneMapModel>().Where(e => e.ModuleID == moduleId && e.ProgOutPutType == OutputType.Relay).ToList();

                return lstProgZones == null ? new List<ProgZoneMapModel>() : lstProgZones;
            }
            return new List<ProgZoneMapModel>();
        }
    }
}
