using SQLite;
using System.Collections.Generic;
using System.Linq;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Access
{
    public class FanControlDataAccess : BaseDataAccess
    {
        /// <summary>
        /// Description
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="modelId"></param>
        /// <returns></returns>
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            // Noting that the ID here is the ID for the FanControlModel and not the FanControlId combination
            // from the panel
            try
            {
                // Get throws when no row has this primary key, so every failure here, a missing
                // row included, comes back as null.
                return dbConnection.Get<FanControlModel>(modelId);
            }
            catch
            {
                return null;
            }

        }

        /// <summary>
        /// Description
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <returns></returns>
        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            List<BaseDataModel> retList = null;

            // A null connection yields null rather than an empty list, unlike the panel and zone
            // lookups, which return an empty list.
            if (dbConnection != null)
            {
                retList = new List<BaseDataModel>();

                // The identity Select only enumerates the table; each row is added as a
                // BaseDataModel.
                foreach (FanControlModel model in dbConnection.Table<FanControlModel>().Select(v => { return v; }))
                    retList.Add(model);

                return retList;

            }

            return retList;
        }
        /// <summary>
        /// Gets all fan control events
        /// </summary>
        /// <param name="dbConnection"> database connection</param>
        /// <returns>list of fan control events</returns>
        public List<FanControlEventModel> GetFanControlEvents(SQLiteConnection dbConnection)
        {
            IEnumerable<FanControlEventModel> list = null;

            if (dbConnection != null)
            {
                list = dbConnection.Table<FanControlEventModel>().ToList();
            }


            // Null is passed through for a missing connection; otherwise the materialized list is
            // returned as a new list.
            return (list == null) ? null : list.ToList();
        }

        /// <summary>
        /// Description Saves all the models list that was passed in
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="models"></param>
        /// <returns></returns>
        public override int SaveAll(SQLiteConnection dbConnection, IEnumerable<BaseDataModel> models)
        {
            // The true argument runs every insert in one transaction, so a failure partway rolls
            // back the whole batch; the return value is the number of rows inserted.
            return dbConnection.InsertAll(models, true);
        }
        /// <summary>
        /// Updates all the models list that was passed in
        /// </summary>
        /// <param name="dbConnection">database connection</param>
        /// <param name="models">models</param>
        /// <returns></returns>
        public int UpdateAll(SQLiteConnection dbConnection, IEnumerable<BaseDataModel> models)
        {
            // -1 tells the caller there was no connection, while 0 means no rows were updated.
            int ret = -1;

            if (dbConnection != null)
            {
                // Updates match on primary key inside a single transaction; models with no
                // matching Id change nothing.
                ret = dbConnection.UpdateAll(models, true);
            }

            return ret;
        }
        /// <summary>
        /// Gets fan control ponits on panelId
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="panelId"></param>
        /// <returns></returns>
        public List<FanControlModel> GetFanControlsByPanelId(SQLiteConnection dbConnection, int panelId)
        {
            IList<FanControlModel> fanList = new List<FanControlModel>();
            if (dbConnection != null)
            {
                fanList = dbConnection.Table<FanControlModel>().Where(e => e.PanelId == panelId).ToList();
            }

            return fanList.ToList();

        }

        /// <summary>
        /// Gets the duct detector zone numbers
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="panelId"></param>
        /// <returns>list of duct detector zone numbers</returns>
        public List<int> GetDuctDectorZonesNumbersByPanelId(SQLiteConnection dbConnection, int panelId)
        {
            List<int> ductDetectorList = new List<int>();

            if (dbConnection != null)
            {
                // Zones of 0 or below count as unassigned and are left out; duplicates stay, one
                // entry for each fan sharing a zone.
                ductDetectorList = (dbConnection.Table<FanControlModel>().Where(f => f.PanelId == panelId && f.FanFunction == FanFunction.CustomOptions && f.DuctDetectorZone > 0)
                                  .Select(f => f.DuctDetectorZone)).ToList();

            }

            return ductDetectorList;
        }
        /// <summary>
        /// Gets the fan controls by duct detector zone number
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="panelId"></param>
        /// <param name="zoneNumber"></param>
        /// <returns></returns>
        public List<FanControlModel> GetFanControlsByDuctDetectorZoneNumber(SQLiteConnection dbConnection, int panelId, int zoneNumber)
        {

            List<FanControlModel> fanControlList = new List<FanControlModel>();

            if (dbConnection != null)
            {
                // Only duct detector fans on this panel are matched, so a zone number used by
                // another panel or fan function is ignored.
                fanControlList = (dbConnection.Table<FanControlModel>().Where(f => f.PanelId == panelId && f.FanFunction == FanFunction.CustomOptions && f.DuctDetectorZone == zoneNumber)).ToList();

            }


            return fanControlList;
        }

        /// <summary>
        /// Updates the CBE zone information in the Fan Control table
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="cbeZone"></param>
        /// <param name="Id"></param>
        /// <returns></returns>
        public int UpdateCBEZone(SQLiteConnection dbConnection, FanCBEZone cbeZone, int Id)
        {

            // The statement is parameterized with the enum value and row Id; it returns no rows,
            // and an unknown Id updates nothing.
            dbConnection.Query<FanControlModel>("Update FanControlModel set FanCBEZone=? where Id=?", cbeZone, Id);

            // The input Id is echoed back whether or not a row was changed.
            return Id;
        }
    }
}
