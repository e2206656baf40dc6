/*
 * Reads program zone type rows from the SQLite database, either a single row by Id or the whole
 * table returned as base models.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using SQLite;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using System.Collections.Generic;
using System.Linq;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Access
{
    public class ProgZoneTypesDataAccess : BaseDataAccess
    {
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            if (dbConnection != null)
            {
                // SingleOrDefault gives null when no row has this Id and throws if more than one
                // does.
                return dbConnection.Table<ProgZoneTypesModel>()
                    .Where(i => i.Id == modelId).SingleOrDefault();
            }
            return null;
        }

        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            List<BaseDataModel> model = null;
            if (dbConnection != null)
            {
                // The result stays null without a connection. The typed rows are copied in with
                // AddRange because a list of the derived model cannot be returned as a list of
                // base models.
                model = new List<BaseDataModel>();
                IList<ProgZoneTypesModel> listProg = dbConnection.Table<ProgZoneTypesModel>().ToList();
                model.AddRange(listProg);
            }
            return model;
        }
    }
}
