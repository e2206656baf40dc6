/*
 * Reads and writes user records over a caller-supplied SQLite connection and links each user to
 * the sites they own through the UserID column of SiteModel. Deleting a user does not remove rows;
 * it sets IsDeleted to '1' on the user and then on each site, panel, loop, detector and module
 * beneath them. When the connection is null, most methods return null, -1 or an empty list, but
 * UpdatewithUserAccess, UpdateIsAppRated and Save use it without a check. Caught exceptions are
 * thrown again to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using SQLite;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Access
{
    public class UserRegAccess : BaseDataAccess
    {
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                if (dbConnection != null)
                {
                    return dbConnection.Get<UserModel>(modelId);
                }
                return null;
            }
            catch(Exception exc)
            {
                throw exc;
            }
        }
        public bool IsUserRegistered(SQLiteConnection dbConnection, string emailId)
        {
            bool retValue = false;
            try
            {
                if (dbConnection != null)
                {
                    var models = dbConnection.Table<UserModel>().ToList().Where(v => string.Equals(v.EmailID, emailId, StringComparison.OrdinalIgnoreCase));
                    if(models.Any())
                    {
                        retValue = true;
                    }
                    
                }
            }
            catch(Exception exc)
            {
                throw exc;
            }
            return retValue;
        }
        public void Delete(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                if (dbConnection != null)
                {
                    // The user row is matched on its UserID column, while UpdatewithUserAccess and
                    // UpdateIsAppRated match on Id.
                    dbConnection.Query<UserModel>("Update UserModel set IsDeleted='1' where UserID=?", modelId);

                    // GetProjectsForUser does not filter on IsDeleted, so marking the user first
                    // does not change which sites are found, and sites that are already marked are
                    // marked again.
                    foreach (var jobs in GetProjectsForUser(dbConnection, modelId))
                    {
                        dbConnection.Query<SiteModel>("Update SiteModel set IsDeleted='1' where Id=?", jobs.Id);

                        // The cascade follows SiteId, then PanelId, then LoopId. For example, one
                        // site with two panels of three loops each runs six LoopModel updates plus
                        // one update per detector and module on those loops.
                        foreach (var panels in dbConnection.Table<PanelModel>().Where(v => v.SiteId.Equals(jobs.Id)))
                        {
                            dbConnection.Query<PanelModel>("Update PanelModel set IsDeleted='1' where Id=?", panels.Id);
                            foreach (var loop in dbConnection.Table<LoopModel>().Where(v => v.PanelId.Equals(panels.Id)))
                            {
                                dbConnection.Query<LoopModel>("Update LoopModel set IsDeleted='1' where Id=?", loop.Id);

                                // Detectors and modules both hang off the loop, so each loop runs
                                // two separate lookups.
                                foreach (var detectors in dbConnection.Table<DetectorsModel>().Where(v => v.LoopId.Equals(loop.Id)))
                                {
                                    dbConnection.Query<DetectorsModel>("Update DetectorsModel set IsDeleted='1' where Id=?", detectors.Id);
                                }
                                foreach (var modules in dbConnection.Table<ModulesModel>().Where(v => v.LoopId.Equals(loop.Id)))
                                {
                                    dbConnection.Query<ModulesModel>("Update ModulesModel set IsDeleted='1' where Id=?", modules.Id);
                                }

                            }
                        }
                    }

                }
            }
            catch(Exception exc)
            {
                throw exc;
            }
        }
        public List<UserModel> GetAllUserDetails(SQLiteConnection dbConnection)
        {
           try {
              
                if (dbConnection != null)
                {
                    return dbConnection.Table<UserModel>().ToList();
                }
                // A null connection gives an empty list, not null, so callers can enumerate the
                // result without a check.
                return new List<UserModel>(); 
            }
            catch(Exception exc)
            {
                throw exc;
            }
        }

        public override int Update(SQLiteConnection dbConnection, BaseDataModel model)
        {
            try
            {
                if (dbConnection != null)
                {
                    // Unlike Save here, this passes the model straight to the connection without
                    // SetTransactionDetails, and returns the connection's count of updated rows.
                    return dbConnection.Update(model);
                }
                return -1;
                
            }
            catch(Exception exc)
            {
                throw exc;
            }
        }
        public int UpdatewithUserAccess(SQLiteConnection dbConnection,int Nooftimes,int userId)
        {
            // This returns the number of rows changed, which is 0 when no user has that Id.
            return dbConnection.Execute("Update UserModel set NumberofTimeAppUsed=? where Id=?", Nooftimes, userId);
        }

        public int UpdateIsAppRated(SQLiteConnection dbConnection, bool IsAppRated, int userId)
        {
            return dbConnection.Execute("Update UserModel set IsAppRated=? where Id=?", IsAppRated, userId);
        }

        public override int Save(SQLiteConnection dbConnection, BaseDataModel UserModel)
        {
            try
            {
                // The as cast gives null when the argument is not a UserModel.
                Honeywell.EVVOTRO.Tools.PlutoModels.Model.UserModel profile = UserModel as Honeywell.EVVOTRO.Tools.PlutoModels.Model.UserModel;
                dbConnection.Insert(profile);
                // The return value is the Id held by the object after the insert, so the caller
                // gets the key of the stored row.
                return profile.Id;
            }
            catch(Exception excep)
            {
                throw excep;
            }
        }

        public int GetCount(SQLiteConnection dbConnection,int UserID)
        {
            try
            {
                // -1 marks a missing connection; a real query returns 0 or more, so callers can
                // tell the two apart.
                int count = -1;
                if (dbConnection != null)
                {
                    count = dbConnection.ExecuteScalar<int>("select count(*) from SiteModel where UserID = ?", UserID);
                 
                }
                return count;
            }
            catch(Exception exc)
            {
                throw exc;
            }
        }
        public List<BaseDataModel> GetProjectsForUser(SQLiteConnection dbConnection, int modelID)
        {
            try
            {
                List<BaseDataModel> model = new List<BaseDataModel>();
                if (dbConnection != null)
                {
                    // These are the sites Delete walks. Rows are matched on the UserID column,
                    // including sites already marked as deleted.
                    var projects = dbConnection.Query<SiteModel>("select * from SiteModel where UserID = ?", modelID);
                    foreach (SiteModel s in projects)
                    {
                        model.Add((BaseDataModel)s);
                    }
                }
                return model;
            }
            catch(Exception exc)
            {
                throw exc;
            }
        }

        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            try
            {
                if (dbConnection != null)
                {
                    // The explicit type argument lets the UserModel rows be returned as a list of
                    // BaseDataModel, as the override requires.
                    return dbConnection.Table<UserModel>().ToList<BaseDataModel>();
                }
                return new List<BaseDataModel>();
            }
            catch(Exception exc)
            {
                throw exc;
            }
        }
        
    }
}
