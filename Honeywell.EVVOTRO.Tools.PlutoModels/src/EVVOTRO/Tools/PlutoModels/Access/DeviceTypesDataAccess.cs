/*
 * Reads DeviceTypesModel rows from SQLite: Get returns one row by Id, and GetAll returns every row
 * as base models.
 */
using Newtonsoft.Json;
using SQLite;
using System.Collections.Generic;
using System.Linq;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Access
{
    public class DeviceTypesDataAccess : BaseDataAccess
    {

        /// <summary>
        /// Description
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="modelId"></param>
        /// <returns></returns>
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            // SingleOrDefault returns null when no row has this Id and throws if several do.
            return dbConnection.Table<DeviceTypesModel>().Where(i => i.Id == modelId).SingleOrDefault();
        }

        /// <summary>
        /// Description
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <returns></returns>
        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            List<BaseDataModel> returnList = new List<BaseDataModel>();
            IList<DeviceTypesModel> list = dbConnection.Table<DeviceTypesModel>().ToList();

            // List<DeviceTypesModel> cannot be returned as List<BaseDataModel>, so the typed rows
            // are copied into the base-typed list.
            returnList.AddRange(list);

            return returnList;
        }

    }
}
