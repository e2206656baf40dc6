/*
 * Loads and saves one panel's commissioning profile in SQLite: general options with their
 * detection timers, loops, devices, zones, patterns and pattern-to-zone mappings. Get builds the
 * profile from rows keyed by the panel id, attaching each device's zone and loop, and for output
 * modules its pattern. Save opens a transaction and calls Delete to clear the panel's loop,
 * device, pattern, zone and mapping rows. It then inserts zones, patterns with their mappings,
 * general options and timers, and updates the panel row. Last, SaveLoopDetails inserts the loops
 * and saves each loop's devices on its own task, linking them to the new zone and pattern rows by
 * number, so those rows must be inserted before the loops.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Access.CommissioningProfileAccess
{
    /// <summary>
    /// Holds no state of its own; every method works on the caller's SQLiteConnection.
    /// </summary>
    public class CommissioningProfileAccess : BaseDataAccess
    {



        /// <summary>
        /// Builds the profile for one panel. A device whose zone or pattern row is missing or
        /// flagged deleted gets an empty one; First() on the loop throws when it is flagged deleted.
        /// </summary>
        public override BaseDataModel Get(SQLiteConnection dbConnection, int PanelId)
        {
            int generalOptionId = -1;
            var panelDetails = new CommissioningProfile();
            var panelModel = dbConnection.Query<PanelDetailsModel>("Select * from PanelDetailsModel where Id=?", PanelId);
            if (panelModel != null)
            {
                generalOptionId = panelModel.FirstOrDefault().GeneralOptionsID;
            }
            // A stored GeneralOptionsID of 0 skips both lookups, leaving genOptions as the
            // CommissioningProfile default.
            if (generalOptionId != 0)
            {
                var genOption = dbConnection.Query<GeneralOptionsDataModel>("Select * from GeneralOptionsDataModel where Id=?", generalOptionId);
                if (genOption != null)
                {
                    // The query is by primary key, so First() takes the single match and throws if
                    // the row is gone.
                    panelDetails.genOptions = genOption.First();
                }
                var geoptiontimer = dbConnection.Query<DetectionTimerDetailsModel>("Select * from DetectionTimerDetailsModel where GeneralOptionsId=?", generalOptionId);
                if (geoptiontimer != null)
                {
                    // Timers hang off genOptions, so this depends on genOptions having been set
                    // just above.
                    panelDetails.genOptions.ListofTimers = geoptiontimer;
                }
            }

            // TableQuery runs its SQL each time it is enumerated, so ToList and the foreach below
            // read the loops separately and get distinct objects.
            TableQuery<LoopDetailsModel> loopDetails = dbConnection.Table<LoopDetailsModel>().Where(v => v.PanelID.Equals(PanelId));

            panelDetails.lstLoopDetails = loopDetails.ToList();
            foreach (var loop in loopDetails)
            {
                foreach (var device in dbConnection.Table<DeviceDetailModel>().Where(v => v.LoopID.Equals(loop.Id)))
                {
                    // Only ungrouped (ISGrouped 0), non-deleted zones are attached; any other
                    // match falls back to an empty ZoneDetailsModel on the next lines.
                    TableQuery<ZoneDetailsModel> zone = dbConnection.Table<ZoneDetailsModel>().Where(v => v.Id.Equals(device.ZoneID) && v.ISGrouped.Equals(0) && v.ISDeleted == false);
                    TableQuery<PatternDetailsModel> pattern = dbConnection.Table<PatternDetailsModel>().Where(v => v.Id.Equals(device.PatternID) && v.ISDeleted == false);
                    TableQuery<LoopDetailsModel> eloop = dbConnection.Table<LoopDetailsModel>().Where(v => v.Id.Equals(device.LoopID) && v.ISDeleted == false);
                    device.ZoneDetails = zone.FirstOrDefault() ?? new ZoneDetailsModel();
                    device.LoopDetails = eloop.First();
                    // Only output modules get a pattern; other categories keep whatever
                    // PatternDetails the row mapping produced.
                    if (device.DeviceCategory == DevCategory.OutputModules)
                    {
                        // Both branches end the same way: the matching non-deleted pattern, or a
                        // new empty model when none matches.
                        if (device.PatternDetails!=null)
                        {
                            device.PatternDetails = pattern.FirstOrDefault() ?? new PatternDetailsModel();
                        }
                        else
                        {
                            device.PatternDetails = new PatternDetailsModel();
                            device.PatternDetails = pattern.FirstOrDefault() ?? device.PatternDetails;
                        }
                        
                    }
                    panelDetails.lstDeviceDetailsModel.Add(device);
                }
            }
            // The panel-wide lists are read independently of the devices; zones use the same
            // ungrouped, non-deleted filter, and mappings are not filtered.
            foreach (var zone in dbConnection.Table<ZoneDetailsModel>().Where(v => v.PanelID.Equals(PanelId) && v.ISGrouped.Equals(0) && v.ISDeleted == false))
            {
                panelDetails.lstZoneDetailsModel.Add(zone);
            }
            foreach (var pattern in dbConnection.Table<PatternDetailsModel>().Where(v => v.PanelID.Equals(PanelId) && v.ISDeleted == false))
            {
                panelDetails.lstPatternDetailsModel.Add(pattern);
            }
            foreach (var mapping in dbConnection.Table<PatternZoneMapping>().Where(v => v.PanelID.Equals(PanelId)))
            {
                panelDetails.lstPatternZoneMapping.Add(mapping);
            }
            return panelDetails;

        }

        /// <summary>
        /// Inserts one row under a lock on the connection and returns DataModel.Id as it stands
        /// after Insert, which callers write back onto their objects.
        /// </summary>
        private async Task<int> SaveDetails(SQLiteConnection dbConnection, BaseDataModel DataModel)
        {
            try
            {
                // The lock serializes inserts coming from the per-loop tasks started in
                // SaveLoopDetails.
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
        /// Save runs this inside its transaction, so rows deleted here come back if the later
        /// inserts roll back.
        /// </summary>
        public void Delete(SQLiteConnection dbConnection, int panelID)
        {
            try
            {
                // Each loop row is removed first, then the devices whose LoopID points at it.
                foreach (var loop in dbConnection.Table<LoopDetailsModel>().Where(v => v.PanelID.Equals(panelID)))
                {
                    dbConnection.Query<LoopDetailsModel>("Delete from LoopDetailsModel where Id=?", loop.Id);
                    foreach (var device in dbConnection.Table<DeviceDetailModel>().Where(v => v.LoopID.Equals(loop.Id)))
                    {
                        dbConnection.Query<DeviceDetailModel>("Delete from DeviceDetailModel where Id=?", device.Id);
                    }
                }
                foreach (var pattern in dbConnection.Table<PatternDetailsModel>().Where(v => v.PanelID.Equals(panelID)))
                {
                    dbConnection.Query<PatternDetailsModel>("Delete from PatternDetailsModel where PanelID=? and Id=?", panelID, pattern.Id);
                }
                foreach (var zone in dbConnection.Table<ZoneDetailsModel>().Where(v => v.PanelID.Equals(panelID)))
                {
                    dbConnection.Query<PatternDetailsModel>("Delete from ZoneDetailsModel where PanelID=? and Id=?", panelID, zone.Id);
                }
                // All mappings for the panel go in one statement; general options and timer rows
                // are not touched here.
                dbConnection.Query<PatternZoneMapping>("Delete from PatternZoneMapping where PanelID=?", panelID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<int> Save(SQLiteConnection dbConnection, CommissioningProfile panelSiteDataModel)
        {
            try
            {
                if (panelSiteDataModel != null)
                {
                    // panelSiteModel ends up referring to the same object as panelSiteDataModel,
                    // so Ids written below are visible to the caller.
                    var panelSiteModel = new CommissioningProfile();
                    panelSiteModel = panelSiteDataModel;
                    // The transaction spans Delete and every insert; the catch rolls all of it
                    // back.
                    dbConnection.BeginTransaction();
                    // The profile's Id is used as the panel id throughout.
                    Delete(dbConnection, panelSiteDataModel.Id);
                    int Id;
                    // Zones are inserted before loops because SaveDeviceDetails looks up their new
                    // Ids by ZoneNumber.
                    foreach (var zone in panelSiteDataModel.lstZoneDetailsModel)
                    {
                        Id = await SaveDetails(dbConnection, zone).ConfigureAwait(false);
                        zone.Id = Id;
                    }
                    foreach (var pattern in panelSiteDataModel.lstPatternDetailsModel)
                    {
                        Id = await SaveDetails(dbConnection, pattern).ConfigureAwait(false);
                        pattern.Id = Id;

                        foreach (var z in pattern.ListOfZones)
                        {
                            // Mappings store zone and pattern numbers, not row Ids; for example,
                            // pattern 3 listing zones 1 and 4 yields rows (1,3,mode,panel) and
                            // (4,3,mode,panel).
                            dbConnection.Query<PatternZoneMapping>("Insert into PatternZoneMapping (ZoneID,PatternID,patternMode,PanelID) values (?,?,?,?)", z.ZoneNumber, pattern.PatternNumber, z.patternMode, pattern.PanelID);
                        }
                    }

                    var generalOptionInsertId = panelSiteModel.genOptions;
                    // Each save inserts a new general options row, and the panel row is then
                    // pointed at its Id; a null genOptions throws here and is rolled back.
                    Id = await SaveDetails(dbConnection, panelSiteModel.genOptions).ConfigureAwait(false);
                    generalOptionInsertId.Id = Id;
                    // Name and location are copied onto the panel only when at least one is
                    // non-empty; with both empty, only the options id is updated.
                    if (panelSiteModel.genOptions.SiteName != string.Empty || panelSiteModel.genOptions.Location != string.Empty)
                    {
                        dbConnection.Query<PanelDetailsModel>("Update PanelDetailsModel set GeneralOptionsID=?,PanelName=?,PanelLocation=? where Id=?", panelSiteModel.genOptions.Id, panelSiteModel.genOptions.SiteName, panelSiteModel.genOptions.Location, panelSiteModel.Id);
                    }
                    else{
                         dbConnection.Query<PanelDetailsModel>("Update PanelDetailsModel set GeneralOptionsID=? where Id=?", panelSiteModel.genOptions.Id,  panelSiteModel.Id);
                    }
                    if (panelSiteDataModel.genOptions.ListofTimers != null)
                    {
                        foreach (var geoptiontimer in panelSiteDataModel.genOptions.ListofTimers)
                        {
                            // Each timer is linked to the newly inserted general options row
                            // before its own insert.
                            geoptiontimer.GeneralOptionsID = panelSiteModel.genOptions.Id;
                            await SaveDetails(dbConnection, geoptiontimer).ConfigureAwait(false);
                        }
                    }



                    // Loops and devices come last, once the zone and pattern rows they reference
                    // exist.
                    await SaveLoopDetails(dbConnection, panelSiteModel).ConfigureAwait(false);
                    dbConnection.Commit();
                    // Returns the panel id, not an inserted row id; a null profile returns -1.
                    return panelSiteModel.Id;
                }
                return -1;

            }
            catch (Exception ex)
            {
                // The rollback also restores the rows Delete removed.
                dbConnection.Rollback();
                throw ex;
            }
        }


        /// <summary>
        /// Reads back the panel's just-inserted zones and patterns inside the open transaction,
        /// inserts each loop in turn to get its Id, then saves that loop's devices on a separate
        /// task. StartNew with an async lambda yields a task of a task; Unwrap makes WhenAll wait
        /// for the inner device work, and any device failure surfaces from WhenAll.
        /// </summary>
        private async Task SaveLoopDetails(SQLiteConnection dbConnection, CommissioningProfile panelSiteModel)
        {
            try
            {
                var zones = dbConnection.Table<ZoneDetailsModel>().Where(z => z.PanelID == panelSiteModel.Id).ToList();
                var patterns = dbConnection.Table<PatternDetailsModel>().Where(p => p.PanelID == panelSiteModel.Id).ToList();
                var tasks = new List<Task>();
                foreach (var item in panelSiteModel.lstLoopDetails)
                {
                    item.PanelID = panelSiteModel.Id;
                    var loop = item;
                    var id = await SaveDetails(dbConnection, item).ConfigureAwait(false);
                    loop.Id = id;
                    // The lambda captures item, and each foreach iteration has its own variable,
                    // so every task sees its own loop with its Id already set.
                    var task = Task.Factory.StartNew(async () =>
                    {
                        // A loop without devices gets a task that completes at once.
                        if (item.ListofDevices.Count > 0)
                        {
                            await SaveDeviceDetails(dbConnection, item, zones, patterns).ConfigureAwait(false);
                        }
                        return 0;
                    }).Unwrap();
                    tasks.Add(task);
                }
                await Task.WhenAll(tasks.ToArray()).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
     

        /// <summary>
        /// Stamps each device with the loop Id, resolves zone and pattern Ids from the preloaded
        /// lists, replaces null details with empty models, and inserts the device. Timestamps use
        /// DateTime.Today, so they carry midnight of the current day.
        /// </summary>
        private async Task SaveDeviceDetails(SQLiteConnection dbConnection, LoopDetailsModel item, List<ZoneDetailsModel> zones, List<PatternDetailsModel> patterns)
        {
            foreach (var device in item.ListofDevices)
            {
                device.LoopID = item.Id;

                if (device.ZoneDetails != null)
                {
                    device.ZoneDetails.PanelID = item.PanelID;
                    device.ZoneDetails.CreatedTimeStamp = DateTime.Today;
                    device.ZoneDetails.LastModifiedTimeStamp = DateTime.Today;
                    // Zone is matched by number, e.g. ZoneNumber 5 finding the saved row with Id
                    // 12 sets ZoneID 12; indexing [0] throws when no saved zone has that number.
                    var zoneId = zones.Where(v => v.PanelID.Equals(item.PanelID) && v.ZoneNumber.Equals(device.ZoneDetails.ZoneNumber)).Select(v => v.Id).ToList()[0];
                    device.ZoneID = zoneId;
                }
                else
                {
                    device.ZoneDetails = new ZoneDetailsModel();
                }
                if (device.PatternDetails != null)
                {
                    device.PatternDetails.PanelID = item.PanelID;
                    device.PatternDetails.CreatedTimeStamp = DateTime.Today;
                    device.PatternDetails.LastModifiedTimeStamp = DateTime.Today;
                    if (device.DeviceCategory == DevCategory.OutputModules)
                    {
                        // Only output modules link a pattern by number; with no match, PatternID
                        // becomes 0 rather than throwing.
                        var pattern = patterns.FirstOrDefault(v => v.PanelID.Equals(item.PanelID) && v.PatternNumber.Equals(device.PatternDetails.PatternNumber));
                        device.PatternID = pattern != null ? pattern.Id : 0;
                    }
                }
                else
                {
                    device.PatternDetails = new PatternDetailsModel();
                }

                await SaveDetails(dbConnection, device).ConfigureAwait(false);

            }

        }

        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            // Only single-panel Get is provided; callers of GetAll get this exception.
            throw new NotSupportedException();
        }
    }
}
