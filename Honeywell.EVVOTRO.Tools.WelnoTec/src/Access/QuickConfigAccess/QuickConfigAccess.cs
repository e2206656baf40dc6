/*
 * Saves a panel with its loops and devices into SQLite inside one transaction, and adds default
 * zones, patterns and pattern-zone mappings for that panel. Save opens the transaction and calls
 * SavePanel, which inserts the panel, its zone rows, five patterns and the mappings.
 * SaveLoopDetails then reads those zones and patterns back and inserts each loop. It also starts
 * one device-saving task per loop, and those tasks turn each device's zone number and pattern 1
 * into row Ids. Every insert of a loop or device goes through SaveDetails, which locks the shared
 * connection, and Save commits only after all device tasks finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using SQLite;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Access.QuickConfigAccess
{
    /// <summary>
    /// Provides methods for accessing quick configuration data.
    /// Inherits from BaseDataAccess.
    /// </summary>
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
        /// Locks on the connection object so that device tasks for different loops, which share
        /// this connection, insert one at a time. It returns the Id the model holds after Insert,
        /// so callers can store it as a foreign key.
        /// </summary>
        private async Task<int> SaveDetails(SQLiteConnection dbConnection, BaseDataModel DataModel)
        {
            try
            {
                lock (dbConnection)
                {
                    dbConnection.Insert(DataModel);

                    return DataModel.Id;
                }
            }
            catch (Exception ex)
            {
                await Task.Delay(1).ConfigureAwait(false);
                throw ex;
            }
        }

        /// <summary>
        /// The panel is inserted first so that Model.Id is set before any zone, pattern or mapping
        /// row refers to it.
        /// </summary>
        private int SavePanel(SQLiteConnection dbConnection, BaseDataModel panelSiteDataModel)
        {
            try
            {
                List<ZoneDetailsModel> zoneDetails = new List<ZoneDetailsModel>();

                List<PatternDetailsModel> ListofPatterns = new List<PatternDetailsModel>();

                List<PatternZoneMapping> ListofPatternZoneMapping = new List<PatternZoneMapping>();

                PanelDetailsModel Model = new PanelDetailsModel();

                Model = panelSiteDataModel as PanelDetailsModel;

                dbConnection.Insert(Model);

                // At least zones 1 to 5 are always created, even when no device names a zone.
                int HighestZoneIndex = 5;
                // Gathers devices from all loops, skipping null loops, null device lists, null
                // devices and devices without zone details, so later zone lookups can read
                // ZoneDetails without null checks.
                List<DeviceDetailModel> ListofDevices = Model.ListofLoops
                    .Where(loop => loop != null && loop.ListofDevices != null)
                    .SelectMany(loop => loop.ListofDevices, (loop, device) => new { loop, device })
                    .Where(d => d.device != null && d.device.ZoneDetails != null)
                    .Select(d => d.device)?
                    .ToList();

                if (ListofDevices != null)
                {
                    // Only zone numbers above 5 can raise the count. For example, devices in zones
                    // 3, 7 and 12 give HighestZoneIndex 12, so zones 1 to 12 are created and the
                    // grouped row reads "Zone 13-160".
                    var distinctZoneNumbers = ListofDevices.Select(d => d.ZoneDetails.ZoneNumber).Distinct().Where(x => x > 5);

                    if (distinctZoneNumbers != null && distinctZoneNumbers.ToList() != null && distinctZoneNumbers.ToList().Count > 0)
                    {
                        HighestZoneIndex = distinctZoneNumbers.Max();
                    }

                }

                // Creates one row for each zone number from 1 to HighestZoneIndex, with no gaps.
                for (int zoneNumber = 1; zoneNumber <= HighestZoneIndex; zoneNumber++)
                {
                    CreateOrUpdateZone(zoneDetails, Model, ListofDevices, zoneNumber, ("Zone " + zoneNumber));
                }

                // Zone 161 is a single grouped row (ISGrouped = 1) that stands for every zone
                // number above HighestZoneIndex up to 160.
                zoneDetails.Add(new ZoneDetailsModel()
                {
                    ZoneNumber = 161,
                    ZoneDescription = "Zone " + (HighestZoneIndex + 1) + "-160",
                    PanelID = Model.Id,
                    CreatedTimeStamp = DateTime.Today,
                    LastModifiedTimeStamp = DateTime.Today,
                    AppVersion = 0,
                    ISGrouped = 1
                });
                dbConnection.InsertAll(zoneDetails, true);

                // Five default patterns, numbered 1 to 5, each with zero delay.
                for (int iPatternNumber = 1; iPatternNumber < 6; iPatternNumber++)
                {
                    ListofPatterns.Add(new PatternDetailsModel()
                    {
                        PatternNumber = iPatternNumber,
                        PatternName = "Pattern " + iPatternNumber,
                        PanelID = Model.Id,
                        PatternDelay = 0,
                        CreatedTimeStamp = DateTime.Today,
                        LastModifiedTimeStamp = DateTime.Today,
                        AppVersion = 0
                    });
                }

                dbConnection.InsertAll(ListofPatterns, true);

                // Each of the five patterns gets an ON mapping to zone 161 and to every zone from
                // 1 to HighestZoneIndex, so five zones give 5 × 6 = 30 rows. PatternID and ZoneID
                // hold the loop counters, which are pattern and zone numbers.
                for (int iPatternID = 1; iPatternID < 6; iPatternID++)
                {
                    ListofPatternZoneMapping.Add(new PatternZoneMapping()
                    {
                        PatternID = iPatternID,
                        ZoneID = 161,
                        patternMode = PatternMode.ON,
                        PanelID = Model.Id
                    });

                    for (int iZoneID = 1; iZoneID < HighestZoneIndex + 1; iZoneID++)
                    {
                        ListofPatternZoneMapping.Add(new PatternZoneMapping()
                        {
                            PatternID = iPatternID,
                            ZoneID = iZoneID,
                            patternMode = PatternMode.ON,
                            PanelID = Model.Id
                        });
                    }
                }

                dbConnection.InsertAll(ListofPatternZoneMapping, true);

                return Model.Id;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// A zone with no device keeps the default "Zone n" text. Otherwise it takes the
        /// description of the first device that names that zone number.
        /// </summary>
        private void CreateOrUpdateZone(List<ZoneDetailsModel> zoneDetails, PanelDetailsModel PanelModel, List<DeviceDetailModel> ListofDevices, int zoneNumber, string defaultZoneDescription)
        {
            try
            {
                if (ListofDevices != null && !ListofDevices.Any(device => device.ZoneDetails.ZoneNumber == zoneNumber))
                {
                    zoneDetails.Add(new ZoneDetailsModel()
                    {
                        ZoneNumber = zoneNumber,
                        ZoneDescription = defaultZoneDescription,
                        PanelID = PanelModel.Id,
                        CreatedTimeStamp = DateTime.Today,
                        LastModifiedTimeStamp = DateTime.Today,
                        AppVersion = 0,
                    });
                }
                else
                {
                    zoneDetails.Add(new ZoneDetailsModel()
                    {
                        ZoneNumber = zoneNumber,
                        ZoneDescription = GetZoneDescription(zoneNumber, ListofDevices),
                        PanelID = PanelModel.Id,
                        CreatedTimeStamp = DateTime.Today,
                        LastModifiedTimeStamp = DateTime.Today,
                        AppVersion = 0,
                    });
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Takes the description of the first matching device in list order. ToList()[0] throws if
        /// no device matches, so callers use this only for zones that have a device.
        /// </summary>
        private string GetZoneDescription(int zoneNumber, List<DeviceDetailModel> list)
        {
            try
            {
                return list.Where(device => device.ZoneDetails.ZoneNumber == zoneNumber).Select(device => device.ZoneDetails.ZoneDescription).ToList()[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Only a PanelDetailsModel is saved. Any other model returns -1 without opening a
        /// transaction.
        /// </summary>
        public async Task<int> Save(SQLiteConnection dbConnection, BaseDataModel panelSiteDataModel)
        {
            try
            {
                if (panelSiteDataModel is PanelDetailsModel)
                {
                    PanelDetailsModel panelSiteModel = new PanelDetailsModel();

                    panelSiteModel = panelSiteDataModel as PanelDetailsModel;

                    dbConnection.BeginTransaction();

                    // Panel defaults must be written before the loops, because SaveLoopDetails
                    // reads the zones and patterns back by this panel Id.
                    panelSiteModel.Id = this.SavePanel(dbConnection, panelSiteModel);

                    await this.SaveLoopDetails(dbConnection, panelSiteModel).ConfigureAwait(false);

                    dbConnection.Commit();

                    return panelSiteModel.Id;
                }
                return -1;
            }
            catch (Exception ex)
            {
                // Any exception from the panel, loops or devices rolls back the whole panel, so no
                // partial panel stays in the database.
                dbConnection.Rollback();
                throw ex;
            }
        }

        private async Task SaveLoopDetails(SQLiteConnection dbConnection, PanelDetailsModel panelSiteModel)
        {
            try
            {
                // The zones and patterns are read once, here, so every device task maps zone and
                // pattern numbers to row Ids from the same lists.
                List<ZoneDetailsModel> zones = dbConnection.Table<ZoneDetailsModel>().Where(z => z.PanelID == panelSiteModel.Id).ToList();

                List<PatternDetailsModel> patterns = dbConnection.Table<PatternDetailsModel>().Where(p => p.PanelID == panelSiteModel.Id).ToList();

                var tasks = new List<Task>();

                // Each loop insert is awaited before its device task starts, so item.Id is set
                // before devices copy it into LoopID.
                foreach (LoopDetailsModel item in panelSiteModel.ListofLoops)
                {
                    item.PanelID = panelSiteModel.Id;
                    item.Id = await this.SaveDetails(dbConnection, item).ConfigureAwait(false);
                    // StartNew with an async lambda returns a task that wraps another task. Unwrap
                    // makes the added task finish only when the device saves finish.
                    var task = Task.Factory.StartNew(async () =>
                    {
                        if (item.ListofDevices.Count > 0)
                        {
                            await this.SaveDeviceDetails(dbConnection, item, zones, patterns).ConfigureAwait(false);
                        }

                        return 0;
                    }).Unwrap();

                    tasks.Add(task);
                }
                
                // Waits for the device saves of every loop, so Save commits only after all devices
                // are inserted or one of them fails.
                await Task.WhenAll(tasks.ToArray()).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Fills in each device's foreign keys (loop, zone and pattern) before inserting it. The
        /// devices of one loop are processed in order.
        /// </summary>
        private async Task SaveDeviceDetails(SQLiteConnection dbConnection, LoopDetailsModel item, List<ZoneDetailsModel> zones, List<PatternDetailsModel> patterns)
        {
            foreach (DeviceDetailModel device in item.ListofDevices)
            {
                device.LoopID = item.Id;
                if(device.ZoneDetails != null)
                {
                    device.ZoneDetails.PanelID = item.PanelID;
                    device.ZoneDetails.CreatedTimeStamp = DateTime.Today;
                    device.ZoneDetails.LastModifiedTimeStamp = DateTime.Today;
                    // Takes the Id of the first zone row with this panel and zone number. If no
                    // row matches, the index throws and Save rolls back.
                    device.ZoneID = zones.Where(v => v.PanelID.Equals(item.PanelID) && v.ZoneNumber.Equals(device.ZoneDetails.ZoneNumber)).Select(v => v.Id).ToList()[0];
                }
                else
                {
                    // A device without zone details gets an empty ZoneDetailsModel, and its ZoneID
                    // is not changed.
                    device.ZoneDetails = new ZoneDetailsModel();
                }

                // An output module is linked to the row of pattern 1 when it exists. Other
                // categories leave PatternID unchanged.
                if(device.DeviceCategory == DevCategory.OutputModules)
                {
                    if(patterns.Any(p => p.PatternNumber == 1))
                    {
                        device.PatternID = patterns.Where(p => p.PatternNumber == 1).ToList()[0].Id;
                    }
                }

                await this.SaveDetails(dbConnection, device).ConfigureAwait(false);
            }
        }

    }
}
