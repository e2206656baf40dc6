/*
 * Manages loop records in SQLite through sqlite-net, using a connection the caller passes to each
 * method. Delete soft-deletes a loop together with every device whose LoopID matches it. GetAll
 * and GetAllObjectsBasedonPanelID return only rows whose ISDeleted is 0, while Get reads any row
 * by key.
 */
using DataAccess;
using WelnoTec.Model;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelnoTec.Access.LoopAccess
{
    public class LoopAccess : BaseDataAccess
    {
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                // There is no ISDeleted check here, so a soft-deleted loop is still returned.
                return dbConnection.Get<LoopDetailsModel>(modelId);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            try
            {
                List<BaseDataModel> loopDetailsModel = new List<BaseDataModel>();
                var query = dbConnection.Table<LoopDetailsModel>().Where(v => v.ISDeleted.Equals(0));
                foreach (LoopDetailsModel loopModel in query)
                {
                    loopDetailsModel.Add(loopModel);
                }

                return loopDetailsModel;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public List<BaseDataModel> GetAllObjectsBasedonPanelID(SQLiteConnection dbConnection, int modelID)
        {
            try
            {
                List<BaseDataModel> loopDetailsModel = new List<BaseDataModel>();
                // For example, modelID 2 returns every loop with PanelID 2 and ISDeleted 0, and a
                // loop on panel 2 with ISDeleted 1 is left out.
                var query = dbConnection.Table<LoopDetailsModel>().Where(v => v.PanelID.Equals(modelID) && v.ISDeleted.Equals(0));
                foreach (LoopDetailsModel loopModel in query)
                {
                    loopDetailsModel.Add(loopModel);
                }

                return loopDetailsModel;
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
                // Returns the number of rows changed, matched by the model's primary key.
                int rowsAffected = dbConnection.Update(model);
                return rowsAffected;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        public void Delete(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                // The loop is flagged first, and then its devices are flagged. An exception
                // partway leaves the loop flagged and only some of its devices flagged.
                dbConnection.Query<LoopDetailsModel>("Update LoopDetailsModel set ISDeleted='1' where Id=?", modelId);
                // Devices are found by LoopID with no ISDeleted filter, so devices that are
                // already deleted are flagged again.
                var query = dbConnection.Table<DeviceDetailModel>().Where(v => v.LoopID.Equals(modelId));
                foreach (var device in query)
                {
                    dbConnection.Query<DeviceDetailModel>("Update DeviceDetailModel set ISDeleted='1' where Id=?", device.Id);
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        public override int Save(SQLiteConnection dbConnection, BaseDataModel loopDataModel)
        {
            try
            {
                LoopDetailsModel loopModel = new LoopDetailsModel();
                {
                    // The argument must be a LoopDetailsModel. Any other type gives null, and
                    // reading Id below then throws.
                    loopModel = loopDataModel as LoopDetailsModel;
                };
                dbConnection.Insert(loopModel);

                // Returns the Id the object holds after Insert. loopModel is the caller's own
                // instance, so the caller sees the same value.
                return loopModel.Id;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }
    }
}
