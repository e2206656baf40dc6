/*
 * Reads and writes loop rows in a SQLite database through sqlite-net, building on the shared base
 * save, update and delete. Save and Update stamp transaction details on the model before handing
 * it to the base class, while Delete passes it straight through. Loading the loops of a panel also
 * fills each loop's DeviceCount with the number of detector and module rows that carry its Id.
 * Removing a loop deletes its detectors and modules first, then the loop row itself.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Access
{
    //  Data Access Implementation for LoopModel.
    public class LoopDataAccess : BaseDataAccess
    {
        /// <summary>
        /// Looks up a LoopModel by primary key; with no connection it returns null instead of
        /// querying.
        /// </summary>
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            if (dbConnection != null)
            {
                return dbConnection.Get<LoopModel>(modelId);
            }
            return null;
        }

        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            // Null, not an empty list, tells the caller there was no connection; an open
            // connection with no rows gives an empty list.
            List<BaseDataModel> models = null;
            if (dbConnection != null)
            {
                models = new List<BaseDataModel>();
                var list = dbConnection.Table<LoopModel>().ToList();
                models.AddRange(list);
            }
            return models;
        }

        public override int Save(SQLiteConnection dbConnection, BaseDataModel model)
        {
            BaseDataModel.SetTransactionDetails(model, TransactionType.Save);
            return base.Save(dbConnection, model);
        }

        public override int Delete(SQLiteConnection dbConnection, BaseDataModel model)
        {
            // No transaction details are set on delete; the model reaches the base class
            // unchanged.
            return base.Delete(dbConnection, model);
        }

        public override int Update(SQLiteConnection dbConnection, BaseDataModel model)
        {
            BaseDataModel updateModel = BaseDataModel.SetTransactionDetails(model, TransactionType.Update);
            return base.Update(dbConnection, updateModel);
        }

        public List<BaseDataModel> GetLoopsByPanelId(SQLiteConnection dbConnection, int panelId)
        {
            List<BaseDataModel> models = null;
            if (dbConnection != null)
            {
                models = new List<BaseDataModel>();
                // Each loop's DeviceCount is its detector count plus its module count; for
                // example, a loop with 3 detectors and 2 modules gets 5.
                var list = dbConnection.Table<LoopModel>().Where(e => e.PanelId == panelId).ToList();
                if (list.Any())
                {
                    foreach (var item in list)
                    {
                        var count = this.GetDetectorsByLoopId(dbConnection, item.Id);
                        count += GetModulesByLoopId(dbConnection, item.Id);
                        item.DeviceCount = count;
                    }
                }
                models.AddRange(list);
            }
            return models;
        }

        public int GetDetectorsByLoopId(SQLiteConnection dbConnection, int loopId)
        {
            if (dbConnection != null)
            {
                var list = dbConnection.Table<DetectorsModel>().Where(e => e.LoopId == loopId);
                return list.Count();
            }
            // -1 marks a missing connection, so it cannot be mistaken for a real count of zero.
            return -1;
        }

        public int GetModulesByLoopId(SQLiteConnection dbConnection, int loopId)
        {
            if (dbConnection != null)
            {
                var list = dbConnection.Table<ModulesModel>().Where(e => e.LoopId == loopId);
                return list.Count();
            }
            return -1;
        }

        public void DeleteDevicesBasedOnLoopID(SQLiteConnection dbConnection, int loopid)
        {
            // Detectors are deleted one row at a time by Id, then modules, and the loop row last.
            var MapDeviceList = dbConnection.Table<DetectorsModel>().Where(v => v.LoopId.Equals(loopid));

            if (MapDeviceList != null)
            {

                foreach (var item in MapDeviceList)
                {
                    dbConnection.Query<DetectorsModel>("Delete From " + "DetectorsModel" + " where Id=?", item.Id);
                }
            }

            var ModuleList = dbConnection.Table<ModulesModel>().Where(v => v.LoopId.Equals(loopid));

            if(ModuleList != null)
            {
                foreach (var module in ModuleList)
                {
                    dbConnection.Query<ModulesModel>("Delete From " + "ModulesModel" + " where Id=?", module.Id);
                }
            }

            // Here loopid is matched against the loop's own Id column rather than a LoopId column.
            dbConnection.Query<LoopModel>("Delete From " + "LoopModel" + " where Id=?", loopid);
        }

    }
}
