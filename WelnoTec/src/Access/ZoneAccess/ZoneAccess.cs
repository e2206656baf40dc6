/*
 * Reads and writes zone rows for panels on an SQLite connection the caller supplies, and links
 * each new zone to the patterns of its panel. Saving a zone inserts it, then adds one
 * PatternZoneMapping row for each pattern already stored for the same panel, so patterns saved
 * afterwards are not linked by this code. GetZonesforPanel loads the panel's ungrouped, undeleted
 * zones and attaches their undeleted devices using two queries. Delete only sets the ISDeleted
 * flag, and the description lookups ignore that flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataAccess;
using WelnoTec.Model;
using DeviceCommunicator.Models;
using SQLite;
namespace WelnoTec.Access.ZoneAccess
{
    public class ZoneAccess : BaseDataAccess
    {
        /// <summary>
        /// Unlike the user variant, this returns the model's own Id rather than the row count
        /// reported by the connection.
        /// </summary>
        public int Update(SQLiteConnection dbConnection, BaseDataModel model)
        {
            try
            {
                int id = dbConnection.Update(model);
                return model.Id;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public override int Save(SQLiteConnection dbConnection, BaseDataModel ZoneModel)
        {
            try
            {
                var zonemodel = new ZoneDetailsModel();
                zonemodel = ZoneModel as ZoneDetailsModel;
                int id = dbConnection.Insert(zonemodel);
                // Patterns are matched on the PanelID of the zone just inserted.
                var patterns = dbConnection.Table<PatternDetailsModel>().Where(v => v.PanelID.Equals(zonemodel.PanelID));
                foreach (var pattern in patterns)
                {
                    // The mapping stores the zone's ZoneNumber and the pattern's PatternNumber
                    // rather than their row Ids, plus the zone's patternMode and PanelID. Example:
                    // a panel with three patterns gains three mapping rows, all carrying this
                    // zone's number and mode. Query<int> is what runs the INSERT here.
                    dbConnection.Query<int>("Insert into PatternZoneMapping (ZoneID,PatternID,patternMode,PanelID) values (?,?,?,?)", zonemodel.ZoneNumber, pattern.PatternNumber, zonemodel.patternMode, zonemodel.PanelID);
                }
                return zonemodel.Id;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Returns only ungrouped zones (ISGrouped 0) of the panel that are not deleted.
        /// </summary>
        public List<BaseDataModel> GetZonesforPanel(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                List<BaseDataModel> zones = new List<BaseDataModel>();
                
                    // ToList runs the zone query once, so its Ids can feed the device query that
                    // follows.
                    var zonesTemp = dbConnection.Table<ZoneDetailsModel>().Where(v => v.PanelID.Equals(modelId) && v.ISGrouped.Equals(0) && v.ISDeleted.Equals(0)).ToList();
                    var zonesIds= zonesTemp.Select(x => x.Id).ToList();
                    // A single query fetches the undeleted devices of all these zones through
                    // Contains on the Id list, instead of one query per zone.
                    var devices = dbConnection.Table<DeviceDetailModel>().Where(v => zonesIds.Contains(v.ZoneID) && v.ISDeleted.Equals(0)).ToList();
                    foreach (var zone in zonesTemp)
                    {
                        // Devices are grouped in memory. Example: for zones 4 and 7 with two
                        // devices in zone 4, zone 4 gets a new two-item list and zone 7 keeps
                        // whatever ListOfDevices the model already holds.
                        var zonedevices = devices.Where(v => v.ZoneID == zone.Id).ToList();
                        if(zonedevices.Any()==true)
                        {
                            zone.ListOfDevices = new List<DeviceDetailModel>();
                            zone.ListOfDevices.AddRange(zonedevices);
                        }
                       
                    }
                    zones.AddRange(zonesTemp);
               
                    return zones;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Counts zones with exactly this description across all panels, deleted ones included.
        /// </summary>
        public int GetCount(SQLiteConnection dbConnection, string ZDesc)
        {
            try
            {
                int count = dbConnection.ExecuteScalar<int>("select count(*) from ZoneDetailsModel where ZoneDescription = ?", ZDesc);
                return count;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Uses the same match as GetCount but returns the rows, with no panel or deleted filter.
        /// </summary>
        public List<ZoneDetailsModel> GetAllObjectsBasedonZoneDescription(SQLiteConnection dbConnection, string ZDesc)
        {
            try
            {
                List<ZoneDetailsModel> zone = new List<ZoneDetailsModel>();
                var row = dbConnection.Table<ZoneDetailsModel>().Where(v => v.ZoneDescription.Equals(ZDesc));

                foreach (var modal in row)
                {
                    zone.Add(modal);
                }
                return zone;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Only the zone row is flagged, and its devices and PatternZoneMapping rows are left
        /// unchanged.
        /// </summary>
        public void Delete(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                dbConnection.Query<ZoneDetailsModel>("Update ZoneDetailsModel set ISDeleted='1' where Id=?", modelId);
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
                return dbConnection.Get<ZoneDetailsModel>(modelId);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Returns the undeleted zones of every panel, grouped or not, with no devices attached.
        /// </summary>
        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            try
            {
                List<BaseDataModel> zone = new List<BaseDataModel>();
                var row = dbConnection.Table<ZoneDetailsModel>().Where(v => v.ISDeleted.Equals(0));

                foreach (var modal in row)
                {
                    zone.Add(modal);
                }
                return zone;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
