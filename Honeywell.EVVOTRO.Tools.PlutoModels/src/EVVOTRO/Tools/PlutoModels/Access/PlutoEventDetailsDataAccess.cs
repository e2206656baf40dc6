using System.Collections.Generic;
using System.Linq;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using SQLite;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Access
{
    /// <summary>
    /// Data accessor for PlutoEventDetails
    /// </summary>
    /// <seealso cref="Honeywell.EVVOTRO.Tools.DataAccess.BaseDataAccess" />
    public class PlutoEventDetailsDataAccess : BaseDataAccess
    {
        /// <summary>
        /// Gets the event details by the specified id.
        /// </summary>
        /// <param name="dbConnection">The database connection.</param>
        /// <param name="modelId">The identifier of model.</param>
        /// <returns></returns>
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            BaseDataModel model = null;
            if (dbConnection != null)
            {
                // SQLite-net Get throws when no row has this key, so a missing id raises rather
                // than returning null.
                model = dbConnection.Get<PlutoEventDetails>(modelId);
            }
            return model;
        }

        /// <summary>
        /// Gets all the event details.
        /// </summary>
        /// <param name="dbConnection">The database connection.</param>
        /// <returns></returns>
        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            // Returns null without a connection, not an empty list.
            if (dbConnection != null)
            {
                return (dbConnection.Table<PlutoEventDetails>().ToList()).ToList<BaseDataModel>();
            }
            return null;
        }

        /// <summary>
        /// Save All PanelEventDetails
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="eventmodels"></param>
        /// <returns></returns>
        public override int SaveAll(SQLiteConnection dbConnection, IEnumerable<BaseDataModel> eventmodels)
        {
            // Inserts every model inside one transaction; there is no null check, so a null
            // connection throws here.
            return dbConnection.InsertAll(eventmodels, true);
        }

        /// <summary>
        /// Gets the events by panel identifier.
        /// </summary>
        /// <param name="dbConnection">The database connection.</param>
        /// <param name="panelId">The panel identifier.</param>
        /// <returns></returns>
        public List<PlutoEventDetails> GetEventsByPanelId(SQLiteConnection dbConnection, int panelId)
        {
            List<PlutoEventDetails> model = null;

            if (dbConnection != null)
            {
                model = dbConnection.Table<PlutoEventDetails>().Where(e => e.PanelID == panelId).ToList();
            }
            return model;
        }

        /// <summary>
        /// Removes every event row for the panel; Query is used to run the delete statement and its
        /// result is discarded.
        /// </summary>
        public void Delete(SQLiteConnection dbConnection, int panelId)
        {
            dbConnection.Query<PlutoEventDetails>("Delete from PlutoEventDetails where PanelID=?", panelId);
        }
    }
}
