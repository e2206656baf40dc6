/*
 * Reads and writes job site rows over a caller-supplied SQLite connection. Delete removes the row
 * outright, unlike the flag-based delete used for detection timers. GetAll still skips rows whose
 * ISDeleted is 1, and GetCount counts by user with no such filter. Errors are rethrown to the
 * caller.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Access.JobSite
{
    public class JobSiteAccess : BaseDataAccess
    {
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                // Fetches by primary key regardless of ISDeleted; with no matching row the
                // library's Get throws.
                return dbConnection.Get<JobSiteModel>(modelId);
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
                // Hard delete: the row is gone rather than flagged, so this class has no way to
                // restore it.
                dbConnection.Query<JobSiteModel>("Delete From JobSiteModel where Id=?", new object[] { modelId });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            try
            {

                List<BaseDataModel> modelList = new List<BaseDataModel>();
                foreach (var item in dbConnection.Table<JobSiteModel>().Where(v => v.ISDeleted.Equals(0)))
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
                // Matches on the model's primary key and returns how many rows changed.
                return dbConnection.Update(model);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Expects a JobSiteModel. After the insert, its Id holds the new key, which is returned.
        /// </summary>
        public override int Save(SQLiteConnection dbConnection, BaseDataModel jobSiteDataModel)
        {
            try
            {
                JobSiteModel jobSiteModel = new JobSiteModel();
                jobSiteModel = jobSiteDataModel as JobSiteModel;
                dbConnection.Insert(jobSiteModel);
                return jobSiteModel.Id;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public int GetCount(SQLiteConnection dbConnection,int userID)
        {
            try
            {
                // Counts every row for the user, including rows flagged as deleted, so the result
                // can be higher than the number of that user's rows that GetAll returns.
                return dbConnection.ExecuteScalar<int>("select count(*) from JobSiteModel where UserID = ?",userID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
