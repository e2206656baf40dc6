using System;
using System.Collections.Generic;
using System.Linq;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using SQLite;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Access
{
    /// <summary>
    /// Site data access.
    /// </summary>
    public class SiteDataAccess : BaseDataAccess
    {
        /// <summary>
        /// Get the specified dbConnection and modelId.
        /// </summary>
        /// <returns>The get.</returns>
        /// <param name="dbConnection">Db connection.</param>
        /// <param name="modelId">Model identifier.</param>
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            SiteModel siteModel = null;

            // Null connection returns null instead of throwing. With a connection, SQLite-net's
            // Get throws when no row has this Id, so the count below never runs on a missing site.
            if (dbConnection != null)
            {
                siteModel = dbConnection.Get<SiteModel>(modelId);

                // PanelCount is derived, not read from the row: it is recomputed on every load by
                // counting PanelModel rows whose SiteId matches. Soft-deleted panels are still
                // counted because IsDeleted is not filtered.
                siteModel.PanelCount = (uint) dbConnection.Table<PanelModel>()
                                                          .Where(panel => panel.SiteId == modelId)
                                                          .Count();
            }

            return siteModel;
        }

        /// <summary>
        /// Gets all.
        /// </summary>
        /// <returns>The all.</returns>
        /// <param name="dbConnection">Db connection.</param>
        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            List<BaseDataModel> siteList = null;
            if (dbConnection != null)
            {
                siteList = new List<BaseDataModel>();
                // One count query runs per site, so N sites cost N+1 queries. A site with no
                // panels gets PanelCount 0.
                foreach (SiteModel site in dbConnection.Table<SiteModel>().ToList())
                {
                    var panels = dbConnection.Table<PanelModel>().Where(v => v.SiteId.Equals(site.Id));
                    site.PanelCount = (uint)panels.Count();
                    siteList.Add((BaseDataModel)site);
                }
            }
            // Null when the connection is null, an empty list when the table is empty; callers
            // must tell the two apart.
            return siteList;
        }

        /// <summary>
        /// Save the specified dbConnection and model.
        /// </summary>
        /// <returns>The save.</returns>
        /// <param name="dbConnection">Db connection.</param>
        /// <param name="model">Model.</param>
        public override int Save(SQLiteConnection dbConnection, BaseDataModel model)
        {
            try
            {
                // Transaction details are stamped as NEW before the base save so the stored row
                // carries them.
                BaseDataModel.SetTransactionDetails(model, TransactionType.Save);
                return base.Save(dbConnection, model);
            }
            catch (Exception excep)
            {
                throw excep;
            }
        }

        /// <summary>
        /// Delete the specified dbConnection and modelId.
        /// </summary>
        /// <returns>The delete.</returns>
        /// <param name="dbConnection">Db connection.</param>
        /// <param name="modelId">Model identifier.</param>
        public void Delete(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                // Hard delete by Id; panels and timers pointing at this site are left in place. A
                // missing Id deletes nothing and does not throw.
                dbConnection.Query<SiteModel>("Delete From SiteModel where Id=?", modelId);
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Delete the specified dbConnection and model.
        /// </summary>
        /// <returns>The delete.</returns>
        /// <param name="dbConnection">Db connection.</param>
        /// <param name="model">Model.</param>
        public override int Delete(SQLiteConnection dbConnection, BaseDataModel model)
        {
            return base.Delete(dbConnection, model);
        }

        /// <summary>
        /// Only LastModifiedDate changes; no transaction details are stamped. Returns the passed Id
        /// whether or not a row matched.
        /// </summary>
        public int UpdateModifiedData(SQLiteConnection dbConnection, DateTime modified, int Id)
        {
            dbConnection.Query<SiteModel>("Update SiteModel set LastModifiedDate=? where Id=?", modified, Id);
            return Id;
        }

        /// <summary>
        /// Update the specified dbConnection and model.
        /// </summary>
        /// <returns>The update.</returns>
        /// <param name="dbConnection">Db connection.</param>
        /// <param name="model">Model.</param>
        public override int Update(SQLiteConnection dbConnection, BaseDataModel model)
        {
            try
            {
                // The model returned by SetTransactionDetails, stamped as UPDATE, is what gets
                // written.
                BaseDataModel siteModel = BaseDataModel.SetTransactionDetails(model, TransactionType.Update);
                return base.Update(dbConnection, siteModel);
            }
            catch (Exception excep)
            {
                throw excep;
            }
        }
    }
}
