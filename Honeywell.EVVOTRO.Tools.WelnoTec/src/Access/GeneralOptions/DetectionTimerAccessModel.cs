/*
 * Stores the detection timer rows of the general options through a SQLite connection that the
 * caller opens and passes to every method. Inserts return the keys that SQLite assigns. Delete
 * only flags a row by setting ISDeleted to 1, and both list methods return only rows whose
 * ISDeleted is 0, so a deleted timer stays in the table but drops out of every list. Each method
 * rethrows any database error to its caller.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Access.GeneralOptions
{
    public class DetectionTimerAccessModel : BaseDataAccess
    {
        /// <summary>
        /// Inserts each timer in list order and returns a new list holding the same objects, whose
        /// Id the insert has filled in. Rows go in one by one outside a transaction, so an error
        /// partway leaves the earlier timers saved. An empty input gives an empty list.
        /// </summary>
        public List<DetectionTimerDetailsModel> Save(SQLiteConnection dbConnection, List<DetectionTimerDetailsModel> timersDataModel)
        {
            try
            {
                DetectionTimerDetailsModel timerModel = new DetectionTimerDetailsModel();
                List<DetectionTimerDetailsModel> i = new List<DetectionTimerDetailsModel>(); 
                foreach (DetectionTimerDetailsModel item in timersDataModel)
                {
                    timerModel = item;
                    dbConnection.Insert(timerModel);
                    i.Add(timerModel);
                }
                return i;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Returns the Id that the insert writes back into the passed model.
        /// </summary>
        public int Save(SQLiteConnection dbConnection, DetectionTimerDetailsModel timerDataModel)
        {
            try
            {
                DetectionTimerDetailsModel timerModel = new DetectionTimerDetailsModel();
               timerModel = timerDataModel;

                    dbConnection.Insert(timerModel);
                    
                
                return timerDataModel.Id;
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
                // This is a soft delete: the row keeps its data, and the ISDeleted filter hides it
                // from GetAll and GetAllObjectsBasedonPanelID. An Id with no row changes nothing.
                dbConnection.Query<DetectionTimerDetailsModel>("Update DetectionTimerDetailsModel set ISDeleted='1' where Id=?", new object[] { modelId });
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

                // Matches the row by the model's primary key and returns the number of rows SQLite
                // updated.
                return dbConnection.Update(model);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update(SQLiteConnection dbConnection,List<DetectionTimerDetailsModel> timerDataModel)
        {
            try
            {
                // Each item is updated on its own, so a failure stops the loop with the earlier
                // items already written.
                foreach (var item in timerDataModel)
                {
                    dbConnection.Update(item);
                }
                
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

                List<BaseDataModel> modelList = new List<BaseDataModel>();

                // Filters on GeneralOptionsID, not on a panel column, and keeps only rows that are
                // not flagged as deleted.
                foreach (var item in dbConnection.Table<DetectionTimerDetailsModel>().Where(v => v.GeneralOptionsID.Equals(modelID)&& v.ISDeleted.Equals(0)))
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

        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                // Looks up by primary key without the ISDeleted filter, so a flagged timer is
                // still returned.
                return dbConnection.Get<DetectionTimerDetailsModel>(modelId);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        #region Get All Detection Timer Devices
        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            try
            {

                List<BaseDataModel> modelList = new List<BaseDataModel>();

                foreach (var item in dbConnection.Table<DetectionTimerDetailsModel>().Where(v => v.ISDeleted.Equals(0)))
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
    }
}
