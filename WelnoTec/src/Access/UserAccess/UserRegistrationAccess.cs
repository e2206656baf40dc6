/*
 * Stores and reads user records on an SQLite connection the caller passes into each call, and
 * soft-deletes a user together with everything the user owns. Deleting a user follows the
 * ownership chain in the queries: job sites by UserID, panels by ProjectID, loops by PanelID and
 * devices by LoopID. It sets IsDeleted on each of these rows instead of removing them. GetAll
 * hides flagged users, while GetProjectsForUser and GetCount read job sites without checking any
 * deleted flag. Each method rethrows whatever the connection throws.
 */
using System;
using DataAccess;
using System.Collections.Generic;
using SQLite;
using WelnoTec.Model;
using DeviceCommunicator.Models;
using System.Linq;
namespace WelnoTec.Access.UserAccess
{
    public class UserRegistrationAccess : BaseDataAccess
    {
        /// <summary>
        /// Reads the user by primary key through the connection's Get and returns it as the base
        /// model type.
        /// </summary>
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                return dbConnection.Get<UserDetailsModel>(modelId);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Soft delete, one UPDATE per row: first the user, then each of the user's job sites,
        /// their panels, those panels' loops and those loops' devices. Example: one job site with
        /// two panels of three loops each issues 1 + 1 + 2 + 6 updates, plus one per device. No
        /// transaction is opened here, so an exception partway through leaves the rows flagged
        /// before it as they are.
        /// </summary>
        public void Delete(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                dbConnection.Query<UserDetailsModel>("Update UserDetailsModel set IsDeleted='1' where UserID=?", modelId);
                List<BaseDataModel> job = new List<BaseDataModel>();
                // Job sites are found by UserID with no IsDeleted filter, so sites that are
                // already flagged are flagged again along with their children.
                job = GetProjectsForUser(dbConnection, modelId);
                foreach (var jobs in job)
                {
                    dbConnection.Query<JobSiteModel>("Update JobSiteModel set IsDeleted='1' where Id=?", jobs.Id);
                    var panels = dbConnection.Table<PanelDetailsModel>().Where(v => v.ProjectID.Equals(jobs.Id));
                    foreach (var panel in panels)
                    {
                        dbConnection.Query<PanelDetailsModel>("Update PanelDetailsModel set IsDeleted='1' where Id=?", panel.Id);
                        var loops = dbConnection.Table<LoopDetailsModel>().Where(v => v.PanelID.Equals(panel.Id));
                        foreach (var loop in loops)
                        {
                            dbConnection.Query<LoopDetailsModel>("Update LoopDetailsModel set IsDeleted='1' where Id=?", loop.Id);
                            var devices = dbConnection.Table<DeviceDetailModel>().Where(v => v.LoopID.Equals(loop.Id));
                            foreach (var device in devices)
                            {
                                dbConnection.Query<DeviceDetailModel>("Update DeviceDetailModel set IsDeleted='1' where Id=?", device.Id);
                            }
                        }
                    }
                }
               
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Only users whose IsDeleted is 0 are returned, copied into a BaseDataModel list to match
        /// the base signature.
        /// </summary>
        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            try
            {
                List<BaseDataModel> panels = new List<BaseDataModel>();
                var row = dbConnection.Table<UserDetailsModel>().Where(v => v.IsDeleted.Equals(0));

                foreach (var modal in row)
                {
                    panels.Add(modal);
                }
                return panels;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Returns the row count reported by the connection's Update, not the model's Id.
        /// </summary>
        public override int Update(SQLiteConnection dbConnection, BaseDataModel model)
        {
            try
            {
                int id = dbConnection.Update(model);
                return id;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Casts the incoming model to UserDetailsModel and inserts it. The result is the Id held
        /// on the model after the insert, not the Insert return value kept in id.
        /// </summary>
        public override int Save(SQLiteConnection dbConnection, BaseDataModel UserModel)
        {
            try
            {
                var usermodel = new UserDetailsModel();
                usermodel = UserModel as UserDetailsModel;
                int id = dbConnection.Insert(usermodel);
                return usermodel.Id;//return the unique id after insert

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Counts every job site row with this UserID, including rows flagged as deleted.
        /// </summary>
        public int GetCount(SQLiteConnection dbConnection, int UserID)
        {
            try
            {
                int count = dbConnection.ExecuteScalar<int>("select count(*) from JobSiteModel where UserID = ?", UserID);
                return count;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Returns all job sites of the user as BaseDataModel items, flagged or not, and Delete
        /// relies on this to reach every site.
        /// </summary>
        public List<BaseDataModel> GetProjectsForUser(SQLiteConnection dbConnection, int modelID)
        {

            try
            {
                List<BaseDataModel> jobsite = new List<BaseDataModel>();
                List<JobSiteModel> panel = dbConnection.Query<JobSiteModel>("select * from JobSiteModel where UserID = ?", modelID);
                foreach (var jobmodal in panel)
                {
                    jobsite.Add(jobmodal);
                }
                return jobsite;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
