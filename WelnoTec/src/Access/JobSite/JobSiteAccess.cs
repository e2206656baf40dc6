/*
 * Manages job site records in SQLite through sqlite-net on a connection the caller supplies.
 * Delete soft-deletes a job site and then walks down its panels, their loops and the loops'
 * devices, setting ISDeleted to 1 at each level. GetAll returns only job sites whose ISDeleted is
 * 0, Get reads by key without that filter, and GetCount counts a user's rows.
 */
using DataAccess;
using WelnoTec.Model;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelnoTec.Access.JobSite
{
    public class JobSiteAccess : BaseDataAccess
    {
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                return dbConnection.Get<JobSiteModel>(modelId);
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
                dbConnection.Query<JobSiteModel>("Update JobSiteModel set ISDeleted='1' where Id=?", modelId);
                List<PanelDetailsModel> PanelList = new List<PanelDetailsModel>();
                // Panels are matched to the job site by ProjectID. The panel, loop and device
                // queries do not filter on ISDeleted, so children that are already deleted are
                // flagged again.
                var query = dbConnection.Table<PanelDetailsModel>().Where(v => v.ProjectID.Equals(modelId));
                foreach (var panels in query)
                {
                    dbConnection.Query<PanelDetailsModel>("Update PanelDetailsModel set ISDeleted='1' where Id=?", panels.Id);
                    List<LoopDetailsModel> LoopList = new List<LoopDetailsModel>();
                    // Cascade example: deleting job site 3 flags every panel with ProjectID 3,
                    // then each loop whose PanelID is one of those panels, then each device whose
                    // LoopID is one of those loops.
                    var query1 = dbConnection.Table<LoopDetailsModel>().Where(v => v.PanelID.Equals(panels.Id));
                    foreach (var loop in query1)
                    {
                        dbConnection.Query<LoopDetailsModel>("Update LoopDetailsModel set ISDeleted='1' where Id=?", loop.Id);
                        List<LoopDetailsModel> DeviceList = new List<LoopDetailsModel>();
                        var query2 = dbConnection.Table<DeviceDetailModel>().Where(v => v.LoopID.Equals(loop.Id));
                        foreach (var device in query2)
                        {
                            dbConnection.Query<DeviceDetailModel>("Update DeviceDetailModel set ISDeleted='1' where Id=?", device.Id);
                        }
                    }

                }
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
                // Soft-deleted job sites are excluded because Delete sets ISDeleted to 1.
                var query = dbConnection.Table<JobSiteModel>().Where(v => v.ISDeleted.Equals(0));
                foreach (JobSiteModel jobModel in query)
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

        public override int Update(SQLiteConnection dbConnection, BaseDataModel model)
        {
            try
            {
                // Returns the rows changed for the model's primary key, which is 0 when no row
                // matches.
                int rowsAffected = dbConnection.Update(model);
                return rowsAffected;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        public override int Save(SQLiteConnection dbConnection, BaseDataModel jobSiteDataModel)
        {
            try
            {
                JobSiteModel jobSiteModel = new JobSiteModel();
                {
                    // The argument must be a JobSiteModel. For any other type, as yields null, and
                    // reading Id from null below throws.
                    jobSiteModel = jobSiteDataModel as JobSiteModel;
                };
                int rowsAffected = dbConnection.Insert(jobSiteModel);


                // Returns the Id held by the inserted object after Insert.
                return jobSiteModel.Id;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }
        public int GetCount(SQLiteConnection dbConnection, int userID)
        {
            try
            {
                // The count uses UserID alone, with no ISDeleted condition, so soft-deleted job
                // sites are included in it.
                int count = dbConnection.ExecuteScalar<int>("select count(*) from JobSiteModel where UserID = ?", userID);

                return count;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }
    }
}
