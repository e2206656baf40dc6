using System;
using System.Collections.Generic;
using System.Linq;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using SQLite;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Access
{
    /// <summary>
    /// Timer data access.
    /// </summary>
    public class TimerDataAccess : BaseDataAccess
    {
        /// <summary>
        /// Get the specified dbConnection and modelId.
        /// </summary>
        /// <returns>The get.</returns>
        /// <param name="dbConnection">Db connection.</param>
        /// <param name="modelId">Model identifier.</param>
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            // Null connection gives null; a missing Id makes SQLite-net's Get throw.
            if (dbConnection != null)
            {
                return dbConnection.Get<TimerModel>(modelId);
            }
            return null;
        }

        /// <summary>
        /// Gets all.
        /// </summary>
        /// <returns>The all.</returns>
        /// <param name="dbConnection">Db connection.</param>
        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            // Null for a null connection, otherwise every timer across all panels.
            List<BaseDataModel> timersList = null;
            if (dbConnection != null)
            {
                timersList = new List<BaseDataModel>();
                List<TimerModel> timesSchedArray = dbConnection.Table<TimerModel>().ToList();
                timersList.AddRange((IEnumerable<BaseDataModel>)timesSchedArray);
            }
            return timersList;
        }

        /// <summary>
        /// Save the specified dbConnection and model.
        /// </summary>
        /// <returns>The save.</returns>
        /// <param name="dbConnection">Db connection.</param>
        /// <param name="model">Model.</param>
        public override int Save(SQLiteConnection dbConnection, BaseDataModel model)
        {
            // Stamped as NEW before insert, mirroring Update, which stamps UPDATE.
            BaseDataModel.SetTransactionDetails(model, TransactionType.Save);
            return base.Save(dbConnection, model);
        }

        /// <summary>
        /// Delete the specified dbConnection and modelId.
        /// </summary>
        /// <returns>The delete.</returns>
        /// <param name="dbConnection">Db connection.</param>
        /// <param name="modelId">Model identifier.</param>
        public void Delete(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                // Hard delete by Id; zero matches is not an error.
                dbConnection.Query<TimerModel>("Delete From TimerModel where Id=?", modelId);
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Deletes every timer whose Id is in keys, one row at a time through the base delete, and
        /// returns the total removed. Returns -1 for a null connection and 0 when no key matches,
        /// so callers can tell a missing connection from an empty result.
        /// </summary>
        public int Delete(SQLiteConnection dbConnection,object[] keys)
        {
            if (dbConnection != null)
            {
                int rowsDeleted = 0;
                // The filter is evaluated in memory after ToList, so all matching rows are loaded
                // before any is deleted. Keys must be boxed ints for Contains to match Id.
                dbConnection.Table<TimerModel>().Where(i => keys.Contains(i.Id)).ToList().ForEach(m => { rowsDeleted += base.Delete(dbConnection, m); });

                return rowsDeleted;
            }

            return -1;
        }

        /// <summary>
        /// Update the specified dbConnection and model.
        /// </summary>
        /// <returns>The update.</returns>
        /// <param name="dbConnection">Db connection.</param>
        /// <param name="model">Model.</param>
        public override int Update(SQLiteConnection dbConnection, BaseDataModel model)
        {
            BaseDataModel timerModel = BaseDataModel.SetTransactionDetails(model, TransactionType.Update);
            return base.Update(dbConnection, timerModel);
        }

        /// <summary>
        /// Gets the timers by panel identifier.
        /// </summary>
        /// <returns>The timers by panel identifier.</returns>
        /// <param name="dbConnection">Db connection.</param>
        /// <param name="panelId">Panel identifier.</param>
        public List<BaseDataModel> GetTimersByPanelId(SQLiteConnection dbConnection, int panelId)
        {
           
            // Null only when the connection is null; an empty list means the panel has no timers.
            List<BaseDataModel> TimersList = null;

            if (dbConnection != null)
            {
                TimersList = new List<BaseDataModel>();
                var timers = dbConnection.Table<TimerModel>().Where(i => i.PanelId == panelId).ToList();
                TimersList.AddRange(timers);
                return TimersList;
            }

            return TimersList;
        }
    }
}
