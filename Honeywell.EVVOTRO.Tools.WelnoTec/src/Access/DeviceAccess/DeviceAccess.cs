using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Access.DeviceAccess
{
    /// <summary>   Access for device. </summary>
    public class DeviceAccess : BaseDataAccess
    {
        /// <summary>   Gets a model. </summary>
        /// <param name="dbConnection"> The database connection. </param>
        /// <param name="modelId">      Identifier for the model. </param>
        ///
        /// <returns>   The model. </returns>
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                // This reads DeviceDetailModel like the rest of the class, so the id here is a
                // device key.
                return dbConnection.Get<DeviceDetailModel>(modelId);
            }
            catch (Exception excp)
            {
                throw excp;
            }
        }
        /// <summary>   Gets all. </summary>
        /// <param name="dbConnection"> The database connection. </param>
        ///
        /// <returns>
        ///     A list of this object model that allow you to enumerate the items in the collection.
        /// </returns>
        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            try
            {
                List<BaseDataModel> modelList = new List<BaseDataModel>();
                // Only devices not soft-deleted are returned.
                var loopList = dbConnection.Table<DeviceDetailModel>().Where(v => v.ISDeleted.Equals(0));
                foreach (DeviceDetailModel modObj in loopList)
                {
                    modelList.Add(modObj);
                }

                return modelList;
            }
            catch (Exception excpt)
            {
                throw excpt;
            }
        }
        /// <summary>   Updates. </summary>
        /// <param name="dbConnection">     The database connection. </param>
        /// <param name="loopDataModel">    The loop data model. </param>
        public void Update(SQLiteConnection dbConnection, List<DeviceDetailModel> loopDataModel)
        {
            try
            {
                DeviceDetailModel modObj = new DeviceDetailModel();
                // Each device is updated by its own primary key in turn. An exception stops the
                // loop, and the rows already written stay changed unless the caller wraps this in
                // a transaction.
                foreach (DeviceDetailModel mod in loopDataModel)
                {
                    modObj = mod;
                    dbConnection.Update(modObj);
                }
            }
            catch (Exception excpt)
            {
                throw excpt;
            }
        }

        /// <summary>   Assigns a device to a zone. </summary>
        /// <param name="dbConnection"> The database connection. </param>
        /// <param name="zoneID">       Identifier for the zone. </param>
        /// <param name="deviceID">     Identifier for the device. </param>
        ///
        /// <returns>   The number of rows changed. </returns>
        public int UpdatewithZone(SQLiteConnection dbConnection, int zoneID, int deviceID)
        {
            
               // Execute returns the count of changed rows, so 0 means no device has this Id.
               return dbConnection.Execute("Update DeviceDetailModel set ZoneID=? where Id=?", zoneID, deviceID);
            
         
        }
        /// <summary>
        /// The given Id is handed back whether or not a row matched, so the return value does not
        /// confirm the update.
        /// </summary>
        public int UpdateDeviceLabel(SQLiteConnection dbConnection, string Description,int Id)
        {
            dbConnection.Query<DeviceDetailModel>("Update DeviceDetailModel set Description=? where Id=?", Description, Id);
            return Id;
        }

        public int UpdateDeviceType(SQLiteConnection dbConnection, BaseType DeviceType, int Id)
        {
            // The enum value is bound as a query parameter and stored in the BaseType column. The
            // given Id is returned whether or not a row matched.
            dbConnection.Query<DeviceDetailModel>("Update DeviceDetailModel set BaseType=? where Id=?", DeviceType, Id);
            return Id;
        }
        /// <summary>   Deletes. </summary>
        /// <param name="dbConnection">     The database connection. </param>
        /// <param name="loopDataModel">    The loop data model. </param>

        public void Delete(SQLiteConnection dbConnection, List<DeviceDetailModel> loopDataModel)
        {
            // Each listed device is marked deleted by Id; rows remain in the table and are
            // filtered out by the reads below. An empty list changes nothing.
            foreach (DeviceDetailModel mod in loopDataModel)
            {
                dbConnection.Query<DeviceDetailModel>("Update DeviceDetailModel set ISDeleted='1' where Id=?",mod.Id);

            }
        }

        /// <summary>   Saves. </summary>
        /// <param name="dbConnection">     The database connection. </param>
        /// <param name="loopDataModel">    The loop data model. </param>
        ///
        /// <returns>   A list of device detail models. </returns>
        public List<DeviceDetailModel> Save(SQLiteConnection dbConnection, List<DeviceDetailModel> loopDataModel)
        {
            try
            {
                DeviceDetailModel modObj = new DeviceDetailModel();
                List<DeviceDetailModel> deviceObj = new List<DeviceDetailModel>();
                // Insert fills in each model's auto-increment Id, so the returned list holds the
                // same objects, now with their new keys.
                foreach (DeviceDetailModel mod in loopDataModel)
                {
                    modObj = mod;
                    dbConnection.Insert(modObj);
                    deviceObj.Add(modObj);
                }
                return deviceObj;
            }
            catch (Exception excpt)
            {
                throw excpt;
            }
        }

        /// <summary>   Gets all objects baseonloopid. </summary>
        /// <param name="dbConnection"> The database connection. </param>
        /// <param name="modelID">      Identifier for the model. </param>
        ///
        /// <returns>
        ///     all objects baseonloopid.
        /// </returns>
        public List<BaseDataModel> GetAllObjectsBasedonLoopID(SQLiteConnection dbConnection, int modelID)
        {
            try
            {
                List<BaseDataModel> modelList = new List<BaseDataModel>();
                // Devices on the loop that are soft-deleted are left out.
                var loopList = dbConnection.Table<DeviceDetailModel>().Where(v => v.LoopID.Equals(modelID)&& v.ISDeleted.Equals(0));
                foreach (DeviceDetailModel modObj in loopList)
                {
                    modelList.Add(modObj);
                }

                return modelList;
            }
            catch (Exception excpt)
            {
                throw excpt;
            }
        }
        public int GetAllDevicesCountByLoopId(SQLiteConnection dbConnection, int loopId)
        {
            
           // Unlike the other queries, this compares ISDeleted with false. The whole result is
           // loaded before counting.
           return dbConnection.Table<DeviceDetailModel>().Where(e => e.LoopID == loopId && e.ISDeleted == false).ToList().Count;
            
        }

        public List<BaseDataModel> GetAllObjectsBasedonPatternID(SQLiteConnection dbConnection, int modelID)
        {
            try
            {
                List<BaseDataModel> modelList = new List<BaseDataModel>();
                // Devices in the pattern that are soft-deleted are left out.
                var loopList = dbConnection.Table<DeviceDetailModel>().Where(v => v.PatternID.Equals(modelID) && v.ISDeleted.Equals(0));
                foreach (DeviceDetailModel modObj in loopList)
                {
                    modelList.Add(modObj);
                }

                return modelList;
            }
            catch (Exception excpt)
            {
                throw excpt;
            }
        }


        public List<BaseDataModel> GetZonesforPanel(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                List<BaseDataModel> modelList = new List<BaseDataModel>();
                // Zones are not filtered by a deleted flag here; every zone of the panel is
                // returned.
                var loopList = dbConnection.Table<ZoneDetailsModel>().Where(v => v.PanelID.Equals(modelId));
                foreach (ZoneDetailsModel zone in loopList)
                {
                    // One device query runs per zone, and only live devices in that zone are
                    // attached.
                    var loopList2 = dbConnection.Table<DeviceDetailModel>().Where(v => v.ZoneID.Equals(zone.Id) && v.ISDeleted.Equals(0));
                    foreach (DeviceDetailModel modObj in loopList2)
                    {
                        // ListOfDevices is created only when at least one device is found, so a
                        // zone with no devices keeps whatever value it was loaded with, which may
                        // be null.
                        if (zone.ListOfDevices == null)
                        {
                            zone.ListOfDevices = new List<DeviceDetailModel>();
                        }
                        zone.ListOfDevices.Add(modObj);

                    }
                    modelList.Add(zone);

                }

                return modelList;
            }
            catch (Exception excpt)
            {
                throw excpt;
            }
        }
        /// <summary>   Gets all objects based on zone id. </summary>
        /// <param name="dbConnection"> The database connection. </param>
        /// <param name="modelID">      Identifier for the zone. </param>
        ///
        /// <returns>
        ///     all objects based on zone id.
        /// </returns>
        public List<BaseDataModel> GetAllObjectsBasedonZoneID(SQLiteConnection dbConnection, int modelID)
        {
            try
            {
                List<BaseDataModel> modelList = new List<BaseDataModel>();
                // Devices in the zone that are soft-deleted are left out.
                var loopList = dbConnection.Table<DeviceDetailModel>().Where(v => v.ZoneID.Equals(modelID) && v.ISDeleted.Equals(0));
                foreach (DeviceDetailModel modObj in loopList)
                {
                    modelList.Add(modObj);
                }

                return modelList;
            }
            catch (Exception excpt)
            {
                throw excpt;
            }
        }
    }
    /// <summary>
    /// Read-only access to DeviceUpdateModel rows, the stored device label updates.
    /// </summary>
    public class UpdateLabelAccess : BaseDataAccess
    {

        /// <summary>   Gets a model. </summary>
        /// <param name="dbConnection"> The database connection. </param>
        /// <param name="modelId">      Identifier for the model. </param>
        ///
        /// <returns>   The model. </returns>
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                // Get throws when no DeviceUpdateModel row has this key.
                return dbConnection.Get<DeviceUpdateModel>(modelId);
            }
            catch (Exception excpt)
            {
                throw excpt;
            }
        }
        /// <summary>   Gets all. </summary>
        /// <param name="dbConnection"> The database connection. </param>
        ///
        /// <returns>
        ///     A list of this object model that allow you to enumerate the items in the collection.
        /// </returns>
        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            try
            {
                List<BaseDataModel> modelList = new List<BaseDataModel>();
                var loopList = dbConnection.Table<DeviceUpdateModel>();
                foreach (DeviceUpdateModel modObj in loopList)
                {
                    modelList.Add(modObj);
                }

                return modelList;
            }
            catch (Exception excpt)
            {
                throw excpt;
            }
        }
    }
}
