/*
 * Stores a panel's zones and keeps PatternZoneMapping in step with them: saving a zone adds one
 * mapping row for each pattern already defined on the same panel. Delete only sets the zone's
 * ISDeleted flag. GetAll and GetZonesforPanel skip flagged rows, while Get, GetCount and the
 * description lookup include them. GetZonesforPanel also drops grouped zones and attaches each
 * remaining zone's non-deleted devices. Exceptions are rethrown to the caller.
 */
using System;
using SQLite;
using System.Transactions;
using System.Linq;
using Honeywell.EVVOTRO.Tools.DataAccess;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Access.ZoneAccess
{
   public class ZoneAccess : BaseDataAccess
    {
        //Update Operation

        public override Int32 Update(SQLiteConnection dbConnection, BaseDataModel model)
        {
            try
            {
                var ret = dbConnection.Update(model);
                // The model's Id is returned instead of the row count from Update, so the result
                // does not show whether any row matched.
                return model.Id;

            }
            catch (Exception exc)
            {

                throw exc;
            }

        }

        //Save operation
        public override Int32 Save(SQLiteConnection dbConnection, BaseDataModel ZoneModel)
        {
            try
            {
                ZoneDetailsModel zonemodel = new ZoneDetailsModel();
                zonemodel = ZoneModel as ZoneDetailsModel;
                dbConnection.Insert(zonemodel);

                // Patterns are matched by PanelID, and the mapping stores ZoneNumber and
                // PatternNumber rather than row Ids. For example, a new zone 5 on a panel with
                // patterns 1 and 2 gets rows (5,1) and (5,2), each carrying the zone's patternMode
                // and PanelID. If the panel has no patterns, no rows are added.
                foreach (var pattern in dbConnection.Table<PatternDetailsModel>().Where(v => v.PanelID.Equals(zonemodel.PanelID)))
                {
                    dbConnection.Query<PatternZoneMapping>("Insert into PatternZoneMapping (ZoneID,PatternID,patternMode,PanelID) values (?,?,?,?)", zonemodel.ZoneNumber, pattern.PatternNumber,zonemodel.patternMode,zonemodel.PanelID);
                }
                return zonemodel.Id;

            }
            catch (Exception exc)
            {

                throw exc;
            }

        }

        // Read Operation       

        public List<BaseDataModel> GetZonesforPanel (SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                List<BaseDataModel> ZoneList = new List<BaseDataModel>();
                var list = dbConnection.Table<ZoneDetailsModel>().Where(v => v.PanelID.Equals(modelId) && v.ISGrouped.Equals(0) && v.ISDeleted.Equals(0)).ToList();

                List<int> zonesIds = list.Select(x => x.Id).ToList();
                // Devices for all listed zones are read in one query and split per zone in memory,
                // instead of running one query per zone.
                List<DeviceDetailModel> Devices = dbConnection.Table<DeviceDetailModel>().Where(v => zonesIds.Contains(v.ZoneID) && v.ISDeleted.Equals(0)).ToList();


                foreach (ZoneDetailsModel zone in list)
                {
                    // ListOfDevices is assigned only when a zone has at least one device. With two
                    // devices in zone 7 and none in zone 9, zone 7 gets a two-item list and zone 9
                    // is left as loaded.
                    var devices = Devices.Where(v => v.ZoneID == zone.Id).ToList();
                    if (devices.Any())
                    {
                        zone.ListOfDevices = new List<DeviceDetailModel>();
                        zone.ListOfDevices.AddRange(devices);
                    }
                }

                ZoneList.AddRange(list);
                return ZoneList;

            }
            catch (Exception exc)
            {

                throw exc;
            }
        }

        public Int32 GetCount(SQLiteConnection dbConnection, string ZDesc)
        {
            try
            {
                // Counts exact description matches across every panel, including zones flagged as
                // deleted.
                return dbConnection.ExecuteScalar<int>("select count(*) from ZoneDetailsModel where ZoneDescription = ?", ZDesc);

            }
            catch (Exception exc)
            {

                throw exc;
            }

        }

        public List<ZoneDetailsModel> GetAllObjectsBasedonZoneDescription(SQLiteConnection dbConnection, string ZDesc)
        {
            try
            {
                List<ZoneDetailsModel> ZoneList = new List<ZoneDetailsModel>();
                foreach (var item in dbConnection.Table<ZoneDetailsModel>().Where(v => v.ZoneDescription.Equals(ZDesc)))
                {
                    ZoneList.Add(item);
                }

                return ZoneList;

            }
            catch (Exception exc)
            {

                throw exc;
            }

        }


        //Delete Zone

        public void Delete(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                // Only the zone row is flagged; its devices and its PatternZoneMapping rows are
                // left unchanged.
                dbConnection.Query<ZoneDetailsModel>("Update ZoneDetailsModel set ISDeleted='1' where Id=?", modelId);

            }
            catch (Exception exc)
            {

                throw exc;
            }
        }

        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                return dbConnection.Get<ZoneDetailsModel>(modelId);

            }
            catch (Exception exc)
            {

                throw exc;
            }

        }

        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            try
            {
                List<BaseDataModel> ZoneList = new List<BaseDataModel>();
                // Returns non-deleted zones from every panel, grouped zones included.
                foreach (var item in dbConnection.Table<ZoneDetailsModel>().Where(v => v.ISDeleted.Equals(0)))
                {
                    ZoneList.Add(item);
                }
            

                return ZoneList;

            }
            catch (Exception exc)
            {

                throw exc;
            }

        }
    }
}
