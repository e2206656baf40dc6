/*
 * Handles user records on a SQLite connection supplied by the caller. Deletion is soft: Delete
 * sets the deleted flag on the user, then on each of the user's job sites, their panels, their
 * loops and their devices, following UserID, ProjectID, PanelID and LoopID down the hierarchy.
 * GetAll hides flagged users, while GetCount and GetProjectsForUser read job sites by UserID.
 * Exceptions are rethrown to the caller.
 */
using System;
using SQLite;
using System.Transactions;
using System.Linq;
using Honeywell.EVVOTRO.Tools.DataAccess;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Access.UserAccess
{
    public class UserRegistrationAccess : BaseDataAccess
    {
        //Get Operation
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                var userdetails = dbConnection.Get<UserDetailsModel>(modelId);
                return userdetails;

            }
            catch (Exception exc)
            {

                throw exc;
            }

        }

        //Delete operation

        public void Delete(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                
                // The user row is flagged first, with the value 1. An UPDATE run through Query
                // returns no rows, so its result is discarded.
                dbConnection.Query<UserDetailsModel>("Update UserDetailsModel set IsDeleted='1' where UserID=?", modelId);
                List<BaseDataModel> UserList = new List<BaseDataModel>();
               // Job sites are found by UserID with no deleted filter, so every project the user
               // owns is flagged, including ones already flagged.
               UserList=GetProjectsForUser(dbConnection, modelId);
                foreach (var jobs in UserList)
                {
                    dbConnection.Query<JobSiteModel>("Update JobSiteModel set IsDeleted='1' where Id=?", jobs.Id);
                    // Each level is queried once per parent row. For 2 job sites with 3 panels
                    // each and 4 loops per panel, that makes 2 panel queries, 6 loop queries and
                    // 24 device queries.
                    foreach (var panels in dbConnection.Table<PanelDetailsModel>().Where(v => v.ProjectID.Equals(jobs.Id)))
                    {
                        dbConnection.Query<PanelDetailsModel>("Update PanelDetailsModel set IsDeleted='1' where Id=?", panels.Id);
                        foreach (var loop in dbConnection.Table<LoopDetailsModel>().Where(v => v.PanelID.Equals(panels.Id)))
                        {
                            dbConnection.Query<LoopDetailsModel>("Update LoopDetailsModel set IsDeleted='1' where Id=?", loop.Id);
                            foreach (var device in dbConnection.Table<DeviceDetailModel>().Where(v => v.LoopID.Equals(loop.Id)))
                            {
                                dbConnection.Query<DeviceDetailModel>("Update DeviceDetailModel set IsDeleted='1' where Id=?", device.Id);
                            }
                        }

                    }

                }
               
            }
            catch (Exception exc)
            {

                throw exc;
            }
        }

        //Get All Operation
        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            try
            {
                List<BaseDataModel> UserList = new List<BaseDataModel>();
                // Only users whose ISDeleted is 0 are listed, so a user flagged by Delete drops
                // out of this list while its row stays in the table.
                foreach (UserDetailsModel Item in dbConnection.Table<UserDetailsModel>().Where(v => v.ISDeleted.Equals(0)))
                {
                    UserList.Add(Item);
                }

                return UserList;

            }
            catch (Exception exc)
            {

                throw exc;
            }

        }

        //Update Operation

        public override Int32 Update(SQLiteConnection dbConnection, BaseDataModel model)
        {
            try
            {
                // Update matches on the primary key and returns the number of rows changed, so 0
                // means that no stored row had the model's Id.
                return dbConnection.Update(model);

            }
            catch (Exception exc)
            {

                throw exc;
            }
        }

        /* Save operation */
        public override Int32 Save(SQLiteConnection dbConnection, BaseDataModel UserModel)
        {

            try
            {
                UserDetailsModel userregisterModel = new UserDetailsModel();
                // The model must be a UserDetailsModel, because the as-cast gives null for any
                // other type. The cast result replaces the instance made on the line above.
                userregisterModel = UserModel as UserDetailsModel;
                dbConnection.Insert(userregisterModel);
                // After Insert, the Id property holds the new row's key when the model's key is
                // auto-incremented; otherwise it is whatever the caller set.
                return userregisterModel.Id;

            }
            catch (Exception exc)
            {

                throw exc;
            }

        }
           
        //Subordinate Read operations

        public Int32 GetCount(SQLiteConnection dbConnection,  int UserID)
        {
            try
            {
                // The count covers every job site with this UserID, including ones flagged as
                // deleted.
                return dbConnection.ExecuteScalar<int>("select count(*) from JobSiteModel where UserID = ?", UserID);

            }
            catch (Exception exc)
            {

                throw exc;
            }

        }
        public List<BaseDataModel> GetProjectsForUser(SQLiteConnection dbConnection,int modelID)
        {
            try
            {
                List<BaseDataModel> ProjectList = new List<BaseDataModel>();
                foreach (var item in dbConnection.Query<JobSiteModel>("select * from JobSiteModel where UserID = ?", modelID))
                {
                    ProjectList.Add(item);
                }

                return ProjectList;

            }
            catch (Exception exc)
            {

                throw exc;
            }

        }
    }
}
