/*
 * Saves a whole panel configuration to SQLite inside one transaction. Save opens the transaction,
 * SavePanel inserts the panel with its default zones, patterns and pattern-to-zone links, and
 * SaveLoopDetails then inserts each loop and its devices. Devices are linked to the zone and
 * pattern rows that SavePanel just wrote, so SavePanel must run first. Any exception rolls the
 * whole save back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataAccess;
using WelnoTec.Model;
using SQLite;

namespace WelnoTec.Access.QuickConfigAccess
{
    public class QuickConfigAccess : BaseDataAccess
    {
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            throw new NotImplementedException();
        }

        public override System.Collections.Generic.List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Holds a lock on the connection while it inserts, so device saves running on other tasks
        /// cannot insert at the same time. It contains no await, so it finishes before it returns.
        /// The returned Id is the one the model holds after Insert.
        /// </summary>
        async Task<int> SaveDetails(SQLiteConnection dbConnection, BaseDataModel DataModel)
        {
            try
            {
                lock (dbConnection)
                {
                    {
                        var query = dbConnection.Insert(DataModel);
                        return DataModel.Id;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

           
        }

        /// <summary>
        /// Returns the panel's Id after the insert, which Save writes back onto the model.
        /// </summary>
        int SavePanel(SQLiteConnection dbConnection, BaseDataModel panelSiteDataModel)
        {
            try
            {
                List<ZoneDetailsModel> zoneDetails = new System.Collections.Generic.List<ZoneDetailsModel>();
                List<PatternDetailsModel> patterns = new System.Collections.Generic.List<PatternDetailsModel>();
                List<PatternZoneMapping> patternZoneMappings = new System.Collections.Generic.List<PatternZoneMapping>();


                var panelSiteModel = new PanelDetailsModel();
                panelSiteModel = panelSiteDataModel as PanelDetailsModel;

                {
                    var query = dbConnection.Insert(panelSiteModel);

                    // Five zones are always created. A higher device zone number raises the count:
                    // devices in zones 2, 7 and 12 give distinct numbers above 5 of {7, 12}, so
                    // maxZone is 12. That makes zones 1 to 12 plus the grouped zone 161, which is
                    // 13 rows.
                    int maxZone = 5;
                    // Only devices in non-null loops that have ZoneDetails count here.
                    // CreateOrUpdateZone and the zone range depend on every device in this list
                    // having ZoneDetails.
                    List<DeviceDetailModel> ListofDevices = panelSiteModel.ListofLoops.Where(loop => loop != null && loop.ListofDevices != null).SelectMany(loop => loop.ListofDevices, 
                        (loop, device) => new { loop, device }).Where(d => d.device != null && d.device.ZoneDetails != null).Select(d => d.device).ToList();

                    if (ListofDevices != null)
                    {
                        var maxArray = ListofDevices.Select(d => d.ZoneDetails.ZoneNumber).Distinct()?.Where(x => x > 5)?.ToList();
                        if (maxArray != null && maxArray.ToList() != null && maxArray.ToList().Count > 0)
                            maxZone = maxArray.Max();
                    }

                    for (int i = 1; i <= maxZone; i++)
                    {
                        CreateOrUpdateZone(zoneDetails, panelSiteModel, ListofDevices, i, "Zone " + i);

                    }

                    // Zone 161 is one extra grouped row (ISGrouped = 1), added after the numbered
                    // zones.
                    zoneDetails.Add(new ZoneDetailsModel() { ZoneNumber = 161, ZoneDescription = "Zone 6-160", PanelID = panelSiteModel.Id, CreatedTimeStamp = DateTime.Today, LastModifiedTimeStamp = DateTime.Today, AppVersion = 0, ISGrouped = 1 });

                    dbConnection.InsertAll(zoneDetails);


                    for (int z = 1; z < 6; z++)
                        patterns.Add(new PatternDetailsModel() { PatternNumber = z, PatternName = "Pattern " + z, PanelID = panelSiteModel.Id, PatternDelay = 0, CreatedTimeStamp = DateTime.Today, LastModifiedTimeStamp = DateTime.Today, AppVersion = 0 });

                    dbConnection.InsertAll(patterns);

                    // Each of the five patterns is linked to zone 161 and to zones 1 to 5, all ON,
                    // which makes 5 × 6 = 30 rows. PatternID and ZoneID hold the pattern and zone
                    // numbers here, not the Ids of the inserted rows.
                    for (int p = 1; p < 6; p++)
                    {
                        patternZoneMappings.Add(new PatternZoneMapping() { PatternID = p, ZoneID = 161, patternMode = PatternMode.ON, PanelID = panelSiteModel.Id });
                        for (int z = 1; z < 6; z++)
                        {
                            patternZoneMappings.Add(new PatternZoneMapping() { PatternID = p, ZoneID = z, patternMode = PatternMode.ON, PanelID = panelSiteModel.Id });
                        }
                    }

                    dbConnection.InsertAll(patternZoneMappings);

                    return panelSiteModel.Id;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Adds a zone row to the list and does not touch the database. If no device uses the zone
        /// number, the row is named "Zone N". Otherwise it takes the name from a device in that
        /// zone.
        /// </summary>
        void CreateOrUpdateZone(List<ZoneDetailsModel> zoneDetails, PanelDetailsModel PanelModel, List<DeviceDetailModel> ListofDevices, int zoneNumber, string defaultZoneDescription)
        {
            try
            {
                if (ListofDevices != null && !ListofDevices.Any(device => device.ZoneDetails.ZoneNumber == zoneNumber))
                {
                    zoneDetails.Add(new ZoneDetailsModel() { ZoneNumber = zoneNumber, ZoneDescription = defaultZoneDescription, PanelID = PanelModel.Id, CreatedTimeStamp = DateTime.Today, LastModifiedTimeStamp = DateTime.Today, AppVersion = 0 });
                    return;
                }

                var zone = GetZoneDescription(zoneNumber, ListofDevices);

                zoneDetails.Add(new ZoneDetailsModel() { ZoneNumber = zoneNumber, ZoneDescription = zone, PanelID = PanelModel.Id, CreatedTimeStamp = DateTime.Today, LastModifiedTimeStamp = DateTime.Today, AppVersion = 0 });



            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Returns the description from the first device whose zone number matches. It throws if
        /// none match, which is why CreateOrUpdateZone calls it only once a match is known.
        /// </summary>
        string GetZoneDescription( int zoneNumber, List<DeviceDetailModel> list)
        {
            try
            {
                return list.Where(device => device.ZoneDetails.ZoneNumber == zoneNumber).Select(device => device.ZoneDetails.ZoneDescription).ToList()[0];
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// A model that is not a PanelDetailsModel returns -1 and writes nothing.
        /// </summary>
        public async Task<int> Save(SQLiteConnection dbConnection, BaseDataModel panelSiteDataModel)
        {
            try
            {
                if (panelSiteDataModel is PanelDetailsModel)
                {
                    var panelSiteModel = new PanelDetailsModel();
                    panelSiteModel = panelSiteDataModel as PanelDetailsModel;

                    dbConnection.BeginTransaction();

                    // The Id must be set before SaveLoopDetails runs, because it filters zones and
                    // patterns by this Id and stamps it onto each loop.
                    panelSiteModel.Id = SavePanel(dbConnection, panelSiteModel);

                    await SaveLoopDetails(dbConnection, panelSiteModel);

                    dbConnection.Commit();

                    return panelSiteModel.Id;
                }

                return -1;
            }
            catch (Exception e)
            {
                dbConnection.Rollback();
                throw e;
            }
            


        }

        async Task SaveLoopDetails(SQLiteConnection dbConnection, PanelDetailsModel panelSiteModel)
        {
            try
            {
                // These reads see the rows SavePanel inserted earlier in the same transaction.
                var zones = dbConnection.Table<ZoneDetailsModel>().Where(z => z.PanelID == panelSiteModel.Id).ToList();
                var patterns = dbConnection.Table<PatternDetailsModel>().Where(p => p.PanelID == panelSiteModel.Id).ToList();

                List<Task> tasks = new System.Collections.Generic.List<Task>();


                foreach (var item in panelSiteModel.ListofLoops)
                {
                    item.PanelID = panelSiteModel.Id;
                    // Each loop is inserted before its device task starts, so its Id is ready to
                    // be written as LoopID on the devices.
                    item.Id = await SaveDetails(dbConnection, item);

                    // Device saves for different loops may run at once on the thread pool. Their
                    // inserts are serialized by the lock in SaveDetails.
                    tasks.Add(Task.Run(async () =>  
                    {
                        if (item.ListofDevices.Count > 0)
                        {
                            await SaveDeviceDetails(dbConnection, item, zones, patterns);
                        }
                    }));
                }

                // Waits for every loop's devices, so Save commits only after all device rows are
                // written. A failing task makes this throw, and Save then rolls back.
                await Task.WhenAll(tasks.ToArray());


            }
            catch (Exception e)
            {
                throw e;
            }
        }

        async Task SaveDeviceDetails(SQLiteConnection dbConnection, LoopDetailsModel item, List<ZoneDetailsModel> zones, List<PatternDetailsModel> patterns)
        {

            foreach (var device in item.ListofDevices)
            {
                device.LoopID = item.Id;
                if (device.ZoneDetails != null)
                {
                    device.ZoneDetails.PanelID = item.PanelID;
                    device.ZoneDetails.CreatedTimeStamp = DateTime.Today;
                    device.ZoneDetails.LastModifiedTimeStamp = DateTime.Today;
                    // Takes the first zone row for this panel with the device's zone number. Every
                    // zone number from 1 to the highest one used has a row, but a number with no
                    // row makes the [0] index throw.
                    var ZoneId = zones.Where(v => v.PanelID.Equals(item.PanelID) && v.ZoneNumber.Equals(device.ZoneDetails.ZoneNumber)).Select(v => v.Id).ToList()[0];
                    device.ZoneID = ZoneId;

                }
                else
                   device.ZoneDetails = new ZoneDetailsModel();


                // Output modules are linked to the row for pattern number 1, when it exists.
                if (device.DeviceCategory == DevCategory.OutputModules && patterns.Any(p => p.PatternNumber == 1))
                    device.PatternID = patterns.Where(p => p.PatternNumber == 1).ToList()[0].Id;

                var query = await SaveDetails(dbConnection, device);
            }
        }
    }
}
