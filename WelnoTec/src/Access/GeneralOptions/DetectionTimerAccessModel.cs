/*
 * Stores and reads detection timer rows in SQLite through sqlite-net calls on a connection the
 * caller passes in. Deletion is soft: Delete sets ISDeleted to 1, the two list readers return only
 * rows whose ISDeleted is 0, and Get fetches by key with no such filter. Save and Update each take
 * either one object or a list, and the list forms write one row per call without opening a
 * transaction here.
 */
using DataAccess;
using WelnoTec.Model;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelnoTec.Access.GeneralOptions
{
    public class DetectionTimerAccessModel : BaseDataAccess
    {

        /// <summary>
        /// Inserts each timer in input order and returns a new list holding the same objects, so
        /// the caller sees any keys Insert writes back. An empty input gives an empty list, and an
        /// exception partway leaves the earlier rows inserted.
        /// </summary>
        public List<DetectionTimerDetailsModel> Save(SQLiteConnection dbConnection, List<DetectionTimerDetailsModel> timersDataModel)
        {
            try
            {
                DetectionTimerDetailsModel newModel = new DetectionTimerDetailsModel();
                List<DetectionTimerDetailsModel> lists = new List<DetectionTimerDetailsModel>();
                foreach (DetectionTimerDetailsModel timer in timersDataModel)
                {
                    // This copies the reference and not the object, so newModel is the timer
                    // itself and the instance created above is discarded.
                    newModel = timer;
                    int rowsAffected = dbConnection.Insert(newModel);
                    lists.Add(newModel);
                }
                return lists;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        public int Save(SQLiteConnection dbConnection, DetectionTimerDetailsModel timerDataModel)
        {
            try
            {
                DetectionTimerDetailsModel newModel = new DetectionTimerDetailsModel();
                {
                    newModel = timerDataModel;
                };
                int rowsAffected = dbConnection.Insert(newModel);


                // newModel and timerDataModel are the same object, so the returned Id is whatever
                // the object holds after Insert.
                return timerDataModel.Id;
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
                // Soft delete: the row stays in the table, and GetAll and
                // GetAllObjectsBasedonPanelID skip it from then on because they require ISDeleted
                // to be 0.
                dbConnection.Query<DetectionTimerDetailsModel>("Update DetectionTimerDetailsModel set ISDeleted='1' where Id=?", modelId);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        public override int Update(SQLiteConnection dbConnection, BaseDataModel model)
        {
            try
            {
                // sqlite-net matches the row by the model's primary key and returns the number of
                // rows changed, which is 0 when no row has that key.
                int rowsAffected = dbConnection.Update(model);
                return rowsAffected;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        public void Update(SQLiteConnection dbConnection, List<DetectionTimerDetailsModel> timerDataModel)
        {
            try
            {
                // Each object is updated with its own call, so a failure partway keeps the updates
                // already made.
                foreach (DetectionTimerDetailsModel timerDataModels in timerDataModel)
                {
                    dbConnection.Update(timerDataModels);
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }
        public List<BaseDataModel> GetAllObjectsBasedonPanelID(SQLiteConnection dbConnection, int modelID)
        {
            try
            {
                List<BaseDataModel> detectionTimers = new List<BaseDataModel>();
                // Filters on GeneralOptionsID, not on a panel column. For example, modelID 5
                // returns the rows with GeneralOptionsID 5 and ISDeleted 0, and leaves out a row
                // with GeneralOptionsID 5 that has ISDeleted 1.
                var query = dbConnection.Table<DetectionTimerDetailsModel>().Where(v => v.GeneralOptionsID.Equals(modelID) && v.ISDeleted.Equals(0));
                foreach (DetectionTimerDetailsModel detectionTimer in query)
                {
                    detectionTimers.Add(detectionTimer);
                }
                return detectionTimers;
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
                // No ISDeleted check is made, so a soft-deleted timer is still returned by key.
                return dbConnection.Get<DetectionTimerDetailsModel>(modelId);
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
                List<BaseDataModel> jobSiteModel = new List<BaseDataModel>();
                var query = dbConnection.Table<DetectionTimerDetailsModel>().Where(v => v.ISDeleted.Equals(0));
                foreach (DetectionTimerDetailsModel jobModel in query)
                {
                    jobSiteModel.Add(jobModel);
                }
                return jobSiteModel;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }
}
