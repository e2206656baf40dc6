using System.Collections.Generic;
using System.Linq;
using SQLite;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Access
{
    /// <summary>
    /// Panel Lbc Data Access
    /// </summary>
    /// <seealso cref="Honeywell.EVVOTRO.Tools.DataAccess.BaseDataAccess" />
    public class PanelLbcDataAccess : BaseDataAccess
    {
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            if (dbConnection != null)
            {
                return dbConnection.Table<PanelLbcModel>().Where(i => i.Id == modelId).SingleOrDefault();
            }

            return null;
        }

        /// <summary>
        /// Gets all the Panel Lbc models.
        /// </summary>
        /// <param name="dbConnection">The database connection.</param>
        /// <returns>The List of data models.</returns>
        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            // A null connection yields null rather than an empty list, so callers must check for
            // null.
            IEnumerable<BaseDataModel> models = null;
            if (dbConnection != null)
            {
                models = dbConnection.Table<PanelLbcModel>().ToList();
            }
            return models?.ToList();
        }

        /// <summary>
        /// Get Panel Lbc model list
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <returns></returns>
        public List<PanelLbcModel> GetPanelLbcModels(SQLiteConnection dbConnection)
        {
            // Same rows as GetAll, but typed as PanelLbcModel so callers need no cast; null is
            // returned when there is no connection.
            IEnumerable<PanelLbcModel> models = null;
            if (dbConnection != null)
            {
                models = dbConnection.Table<PanelLbcModel>().ToList();
            }
            return models?.ToList();
        }
    }
}
