using DeviceCommunicator.Utils;
using DataAccess;
using WelnoTec.Model;
using SQLite;
using System;
using System.Collections.Generic;

namespace WelnoTec.Access.DeviceAccess
{
    /// <summary>
    /// Data access for loop devices. Get reads LoopDetailsModel, while the other methods read and
    /// write DeviceDetailModel or ZoneDetailsModel.
    /// </summary>
    public class DeviceAccess : BaseDataAccess
    {


        /// <summary>
        /// Method to get loop details from mobile database based on Id
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="modelId"></param>
        /// <returns></returns>
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                // The key is looked up in DeviceDetailModel; this throws when no row matches.
                return dbConnection.Get<DeviceDetailModel>(modelId);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// Method to get all devices from mobile database
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <returns></returns>
        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            try
            {
                List<BaseDataModel> deviceObjectList = new List<BaseDataModel>();
                // Only devices not soft-deleted by Delete are returned.
                var query = dbConnection.Table<DeviceDetailModel>().Where(v => v.ISDeleted.Equals(0));

                foreach (var item in query)
                {
                    deviceObjectList.Add(item);
                }

                return deviceObjectList;

            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// Method to UPDATE DEVICE DETAILS into mobile database Based on Id
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="loopDataModel"></param>
        /// <returns></returns>
        public void Update(SQLiteConnection dbConnection, List<DeviceDetailModel> loopDataModel)
        {
            try
            {
                DeviceDetailModel deviceData = new DeviceDetailModel();
                // Each device is written with its own Update call, with no transaction around
                // them. An exception partway through leaves the earlier rows already changed, and
                // an empty list does nothing.
                foreach (DeviceDetailModel deviceDetails in loopDataModel)
                {
                    deviceData = deviceDetails;
                    dbConnection.Update(deviceData);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        public int UpdatewithZone(SQLiteConnection dbConnection, int zoneID, int deviceID)
        {
            // Returns the affected row count, so 0 means no device has deviceID.
            int rowCount = dbConnection.Execute("Update DeviceDetailModel set ZoneID=? where Id=?", new object[] { zoneID, deviceID });
            return rowCount;
        }
        /// <summary>
        /// Method to update Label info
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="Description"></param>
        /// <param name="Id"></param>
        /// <returns></returns>
        public int UpdateDeviceLabel(SQLiteConnection dbConnection, string Description, int Id)
        {

            // Query only runs the UPDATE here. The Id passed in is returned whether or not a row
            // matched.
            var query = dbConnection.Query<DeviceDetailModel>("Update DeviceDetailModel set Description=? where Id=?", new object[] { Description, Id });

            return Id;
        }

        public int UpdateDeviceType(SQLiteConnection dbConnection, BaseType DeviceType, int Id)
        {

            // The BaseType value is bound as the parameter for the BaseType column. As with the
            // label, the given Id is returned even if no row matched.
            var query = dbConnection.Query<DeviceDetailModel>("Update DeviceDetailModel set BaseType=? where Id=?", new object[] { DeviceType, Id });

            return Id;
        }

		/// <summary>
		/// Method to Delete Device Details from mobile database
		/// </summary>
		/// <param name="dbConnection"></param>
		/// <param name="loopDataModel"></param>
		/// <returns></returns>
		public void Delete(SQLiteConnection dbConnection, List<DeviceDetailModel> loopDataModel)
		{
			// This is a soft delete: rows stay in the table with ISDeleted=1 and drop out of the
			// filtered reads. There is no try/catch here, so an error stops the loop with earlier
			// devices already flagged.
			foreach (DeviceDetailModel deviceDetails in loopDataModel)
			{
				List<DeviceDetailModel> geoptionList = dbConnection.Query<DeviceDetailModel>("Update DeviceDetailModel set ISDeleted='1' where Id=?", new object[] { deviceDetails.Id });
				
			}
		}

        /// <summary>
        /// Method to SAVE Device Details into mobile database
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="loopDataModel"></param>
        /// <returns></returns>
        public List<DeviceDetailModel> Save(SQLiteConnection dbConnection, List<DeviceDetailModel> loopDataModel)
        {
            try
            {
                DeviceDetailModel deviceData = new DeviceDetailModel();
                List<DeviceDetailModel> returnObjectlst = new List<DeviceDetailModel>();
                // Inserts happen one by one with no transaction, so a failure leaves the earlier
                // devices inserted. The same instances are returned, so any key that Insert sets
                // is visible to the caller.
                foreach (var item in loopDataModel)
                {
                    deviceData = item;
                    int result = dbConnection.Insert(deviceData);
                    returnObjectlst.Add(deviceData);

                }
                return returnObjectlst;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
    
        /// <summary>
        /// Method to get all the details of Devices from mobile database based on modelID
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="modelID"></param>
        /// <returns></returns>
        public List<BaseDataModel> GetAllObjectsBasedonLoopID(SQLiteConnection dbConnection, int modelID)
        {
            try
            {
                List<BaseDataModel> listObjectModels = new List<BaseDataModel>();

                // Both the loop match and ISDeleted=0 are required.
                var query = dbConnection.Table<DeviceDetailModel>().Where(v => v.LoopID.Equals(modelID) && v.ISDeleted.Equals(0));

                foreach (var item in query)
                {
                    listObjectModels.Add(item);
                }

                return listObjectModels;
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// Method to get all the devices from mobile database
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="modelID"></param>
        /// <returns></returns>
        public List<BaseDataModel> GetAllObjectsBasedonPatternID(SQLiteConnection dbConnection, int modelID)
        {
            try
            {
                List<BaseDataModel> listObjectModels = new List<BaseDataModel>();

                // Both the pattern match and ISDeleted=0 are required.
                var query = dbConnection.Table<DeviceDetailModel>().Where(v => v.PatternID.Equals(modelID) && v.ISDeleted.Equals(0));

                foreach (var item in query)
                {
                    listObjectModels.Add(item);
                }

                return listObjectModels;
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }
        /// <summary>
        /// Method to get all Zone from Mobile Database foe a panel
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="modelId"></param>
        /// <returns>List of Zone Details</returns>
        public List<BaseDataModel> GetZonesforPanel(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                List<BaseDataModel> listObjectModels = new List<BaseDataModel>();

                // Zones are not filtered by ISDeleted. Each zone triggers a separate device query,
                // so a panel with 10 zones costs 11 queries.
                var query = dbConnection.Table<ZoneDetailsModel>().Where(v => v.PanelID.Equals(modelId));

                foreach (var item in query)
                {

                    ZoneDetailsModel zone = item;
                    var newquery = dbConnection.Table<DeviceDetailModel>().Where(v => v.ZoneID.Equals(zone.Id) && v.ISDeleted.Equals(0));
                    foreach (DeviceDetailModel newitem in newquery)
                    {
                        // ListOfDevices stays null for a zone with no live devices, so callers
                        // must handle null as well as an empty list.
                        if (zone.ListOfDevices == null)
                            zone.ListOfDevices = new List<DeviceDetailModel>();
                        zone.ListOfDevices.Add(newitem);
                    }
                    listObjectModels.Add(zone);
                }

                return listObjectModels;
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// Method to get all devices from Mobile Database based on zoneid
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="modelID"></param>
        /// <returns></returns>
        public List<BaseDataModel> GetAllObjectsBasedonZoneID(SQLiteConnection dbConnection, int modelID)
        {
            try
            {
                List<BaseDataModel> listObjectModels = new List<BaseDataModel>();

                // Only live devices are returned; soft-deleted ones are skipped.
                var query = dbConnection.Table<DeviceDetailModel>().Where(v => v.ZoneID.Equals(modelID) && v.ISDeleted.Equals(0));

                foreach (var item in query)
                {
                    listObjectModels.Add(item);
                }

                return listObjectModels;
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

    }
}
