/*
 * Reads device type rows from the MasterDeviceTypes table over a SQLite connection that the caller
 * opens and owns. It can return one row by key, every row whose Model is Generic, or the Generic
 * rows of one device type. Each method rethrows whatever the query raises, so callers handle
 * database errors.
 */
using WelnoTec.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelnoTec.Access
{
    public class MasterDeviceTypeAccess : DataAccess.BaseDataAccess
    {

        #region Get
        /// <summary>
        /// Gets the specified connection.
        /// </summary>
        /// <param name="dbConnection">The db connection.</param>
        /// <param name="modelId">The model identifier.</param>
        /// <returns></returns>
        public override DataAccess.BaseDataModel Get(SQLite.SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                // Looks the row up by its primary key and returns it typed as the base model, so
                // callers cast it back to MasterDeviceTypes.
                return dbConnection.Get<MasterDeviceTypes>(modelId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region Get All
        /// <summary>
        /// Gets all.
        /// </summary>
        /// <param name="dbConnection">The db connection.</param>
        /// <returns></returns>
        public override List<DataAccess.BaseDataModel> GetAll(SQLite.SQLiteConnection dbConnection)
        {
            try
            {
                // Rows are copied one by one because a List of MasterDeviceTypes cannot be
                // returned as a List of the base model type.
                List<DataAccess.BaseDataModel> listDetails = new List<DataAccess.BaseDataModel>();
                // Only rows whose Model column equals Generic are read, so other models never
                // appear here; with no match the list is empty.
                var result = dbConnection.Query<MasterDeviceTypes>("select * from MasterDeviceTypes where Model=\"Generic\"");
                foreach (var item in result)
                {
                    listDetails.Add(item);
                }

                return listDetails;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Gets the device details.
        /// </summary>
        /// <param name="dbConnection">The db connection.</param>
        /// <param name="DeviceType">Type of the device.</param>
        /// <returns></returns>
        public List<MasterDeviceTypes> GetDeviceDetails(SQLite.SQLiteConnection dbConnection, string DeviceType)
        {
            try
            {
                List<MasterDeviceTypes> listDetails = new List<MasterDeviceTypes>();
                // A row must match both conditions: DType equal to the argument and Model equal to
                // Generic. The query is lazy and runs during the foreach below.
                var result = dbConnection.Table<MasterDeviceTypes>().Where(v => v.DType.Equals(DeviceType) && v.Model.Equals("Generic"));
                foreach (var item in result)
                {
                    listDetails.Add(item);
                }

                return listDetails;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
