/*
 * Manages loop rows and the device rows that belong to them, over a caller-supplied SQLite
 * connection. Reads return loops whose ISDeleted is 0. Both delete paths first physically remove
 * every device whose LoopID matches and then remove the loop itself, so no device is left pointing
 * at a missing loop. Save inserts a loop and returns its new key.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using SQLite;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Access.LoopAccess
{
   public class LoopAccess :BaseDataAccess
    {
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                // Looks up by primary key without checking ISDeleted.
                return dbConnection.Get<LoopDetailsModel>(modelId);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        #region Get All Loops Saved Loops
        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            try
            {

                List<BaseDataModel> modelList = new List<BaseDataModel>();

                foreach (var item in dbConnection.Table<LoopDetailsModel>().Where(v => v.ISDeleted.Equals(0)))
                {
                    modelList.Add(item);
                }


                return modelList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion


        public List<BaseDataModel> GetAllObjectsBasedonPanelID(SQLiteConnection dbConnection, int modelID)
        {
            try
            {

                List<BaseDataModel> modelList = new List<BaseDataModel>();

                // Selects the loops of one panel through PanelID and leaves out flagged rows.
                foreach (var item in dbConnection.Table<LoopDetailsModel>().Where(v => v.PanelID.Equals(modelID)&& v.ISDeleted.Equals(0)))
                {
                    modelList.Add(item);
                }


                return modelList;

            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        public override int Update(SQLiteConnection dbConnection, BaseDataModel model)
        {
            try
            {
                // Matches on primary key and returns the number of rows updated.
                return dbConnection.Update(model);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        public void Delete(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                // The device query has no ISDeleted filter, so the loop's flagged devices are
                // removed too.
                var lstDevices = dbConnection.Table<DeviceDetailModel>().Where(v => v.LoopID.Equals(modelId));
                foreach (DeviceDetailModel device in lstDevices)
                {
                    // Devices are deleted one at a time by Id, and none of these deletes share a
                    // transaction. If an error occurs, the devices already removed stay gone while
                    // the loop remains.
                    dbConnection.Query<DeviceDetailModel>("Delete From DeviceDetailModel where Id=?", new object[] { device.Id });
                }
                dbConnection.Query<LoopDetailsModel>("Delete From LoopDetailsModel where Id=?", new object[] { modelId });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Runs the same steps as Delete but has no try block, so a database error reaches the
        /// caller directly.
        /// </summary>
        public void DeleteDevicesBasedOnLoopID(SQLiteConnection dbConnection, int loopid)
        {
            var lstDevices = dbConnection.Table<DeviceDetailModel>().Where(v => v.LoopID.Equals(loopid));
            foreach (DeviceDetailModel device in lstDevices)
            {
                dbConnection.Query<DeviceDetailModel>("Delete From DeviceDetailModel where Id=?", new object[] { device.Id });
            }
            dbConnection.Query<LoopDetailsModel>("Delete From LoopDetailsModel where Id=?", new object[] { loopid });
        }
        public override int Save(SQLiteConnection dbConnection, BaseDataModel loopDataModel)
        {
            try
            {

                LoopDetailsModel loopModel = new LoopDetailsModel();
                // Expects a LoopDetailsModel; the insert fills in its Id, which is returned.
                loopModel = loopDataModel as LoopDetailsModel;
                dbConnection.Insert(loopModel);
                return loopModel.Id;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
