/*
 * Loads, deletes and rewrites a panel's commissioning profile in SQLite: general options with
 * detection timers, loops, devices, zones, patterns and pattern-zone mappings, all keyed by the
 * panel Id. Get builds the profile by reading each table and attaching each active device's zone,
 * loop and pattern. Save deletes the panel's rows and reinserts them inside one transaction. It
 * inserts zones and patterns first, then general options and timers, then loops, and finally
 * devices, which look up their new zone and pattern Ids by number. Every insert goes through
 * SaveDetails, which locks the connection so the per-loop device saves running in parallel do not
 * interleave.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataAccess;
using System.Threading.Tasks;
using SQLite;
using WelnoTec.Model;

namespace WelnoTec.Access.CommissioningProfileAccess
{
    /// <summary>
    /// Profile Id and panel Id are the same value throughout: Get takes the panel Id, and Save
    /// deletes, links and returns by the profile's Id.
    /// </summary>
    public class CommissioningProfileAccess : BaseDataAccess
    {

        /// <summary>
        /// Gets the commissioning profile of a panel
        /// </summary>
        /// <param name="dbConnection">SQLite connection</param>
        /// <param name="PanelId">Panel Id</param>
        /// <returns>returns a model</returns>
        public override BaseDataModel Get(SQLiteConnection dbConnection, int PanelId)
        {
            int GenOptionsId = -1;
            CommissioningProfile mod = new CommissioningProfile();
            var result=   dbConnection.Query<PanelDetailsModel>("Select * from PanelDetailsModel where Id=?", PanelId);

            if (result != null)
            {
                // Only the first panel row with this Id is used.
                GenOptionsId = result.FirstOrDefault().GeneralOptionsID;
            }

            // A GeneralOptionsID of 0 means no general options are linked to the panel, so this
            // block is skipped.
            if (GenOptionsId != 0)
            {
                var genOption= dbConnection.Query<GeneralOptions.GeneralOptionsDataModel>("Select * from GeneralOptionsDataModel where Id=?", GenOptionsId);
                if (genOption != null)
                {
                    mod.genOptions = genOption.First();
                }
                // Timers are linked to the general options row through GeneralOptionsId, not to
                // the panel.
                var listTimers = dbConnection.Query<DetectionTimerDetailsModel>("Select * from DetectionTimerDetailsModel where GeneralOptionsId=?", GenOptionsId);
                if (listTimers != null)
                {
                    mod.genOptions.ListofTimers = listTimers;
                }
            }
                
            // The table query is deferred: ToList runs it once to fill lstLoopDetails, and the
            // foreach below runs it again.
            var loopResult = dbConnection.Table<LoopDetailsModel>()
                                        .Where(v => v.PanelID.Equals(PanelId) && v.ISDeleted != true);

            mod.lstLoopDetails = loopResult.ToList();
            foreach (var loop in loopResult)
            {
                // Each device of the loop gets its zone, loop and pattern attached as objects
                // before it joins the flat device list.
                var deviceResult = dbConnection.Table<DeviceDetailModel>()
                                        .Where(v => v.LoopID.Equals(loop.Id) && v.ISDeleted != true);


                foreach (var device in deviceResult)
                {
                    var ZoneResult = dbConnection.Table<ZoneDetailsModel>()
                                            .Where(v => v.Id.Equals(device.ZoneID)
                                            && v.ISGrouped.Equals(0) && v.ISDeleted != true);

                    var PatternResult = dbConnection.Table<PatternDetailsModel>()
                                          .Where(v => v.Id.Equals(device.PatternID) && v.ISDeleted != true);

                    // Re-reads the device's own loop, so LoopDetails is a separate object from the
                    // matching entry in lstLoopDetails.
                    var LoopResult = dbConnection.Table<LoopDetailsModel>()
                                          .Where(v => v.Id.Equals(device.LoopID) && v.ISDeleted != true);
                    // A device whose zone is missing, grouped or deleted gets an empty zone; First
                    // throws when its loop is deleted.
                    device.ZoneDetails = ZoneResult.FirstOrDefault() ?? new ZoneDetailsModel();
                    device.LoopDetails = LoopResult.First();

                    // Only output modules get a pattern attached; an empty one when their pattern
                    // row is missing or deleted.
                    if (device.DeviceCategory == DevCategory.OutputModules)
                    {
                        // Both branches end the same way: the device gets the matching pattern
                        // row, or an empty PatternDetailsModel when none matches.
                        if(device.PatternDetails!=null)
                        device.PatternDetails = PatternResult.FirstOrDefault() ?? new PatternDetailsModel();
                        else
                        {
                            device.PatternDetails = new PatternDetailsModel();
                            device.PatternDetails = PatternResult.FirstOrDefault() ?? device.PatternDetails;
                        }
                    }                    

                    // Devices of every category from all loops are collected into one list, in
                    // loop order.
                    mod.lstDeviceDetailsModel.Add(device);

                }
            }

            // Only ungrouped, non-deleted zones of the panel are listed, the same filter used per
            // device above.
            var ZoneResults = dbConnection.Table<ZoneDetailsModel>()
                                        .Where(v => v.PanelID.Equals(PanelId)
                                            && v.ISGrouped.Equals(0) && v.ISDeleted != true);
            foreach (var zone in ZoneResults)
            {
                mod.lstZoneDetailsModel.Add(zone);
            }
            var PatternResults = dbConnection.Table<PatternDetailsModel>()
                                      .Where(v => v.PanelID.Equals(PanelId) && v.ISDeleted != true);

            foreach (var pattern in PatternResults)
            {
                mod.lstPatternDetailsModel.Add(pattern);
            }

            // Pattern-zone mappings have no delete flag, so every mapping row of the panel is
            // returned.
            var PatternZoneResults = dbConnection.Table<PatternZoneMapping>().Where(v => v.PanelID.Equals(PanelId));
            foreach (var PatternZone in PatternZoneResults)
            {
                mod.lstPatternZoneMapping.Add(PatternZone);
            }
            return mod;
        }

        /// <summary>
        /// save general details
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="DataModel"></param>
        /// <returns></returns>
        private async Task<int> SaveDetails(SQLiteConnection dbConnection, BaseDataModel DataModel)
        {
            // Runs synchronously despite being async, so the returned task is already complete.
            // The lock serializes inserts coming from the parallel device tasks in
            // SaveLoopDetails. The returned Id is read from the model after Insert, and callers
            // write it back into the model as its new row key.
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
                // Any insert failure propagates to Save, whose catch rolls back the transaction.
                throw (ex);
            }
        }
        /// <summary>
        /// delete already saved commissioning profile
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="panelID"></param>
        public void Delete(SQLiteConnection dbConnection, int panelID)
        {
            // Rows are removed whether or not they are flagged ISDeleted, so the panel's deleted
            // loops, devices, patterns and zones are purged too. General options and detection
            // timers are not touched here.
            try
            {
                var loopResults = dbConnection.Table<LoopDetailsModel>()
                                        .Where(v => v.PanelID.Equals(panelID));

                foreach (var loop in loopResults)
                {
                    // The loop row is deleted before its devices are read, which works because
                    // devices are found by LoopID alone.
                    dbConnection.Query<LoopDetailsModel>("Delete from LoopDetailsModel where Id=?",loop.Id);
                    var deviceResult = dbConnection.Table<DeviceDetailModel>()
                                        .Where(v => v.LoopID.Equals(loop.Id));

                    foreach (var device in deviceResult)
                    {

                        dbConnection.Query<DeviceDetailModel>("Delete from DeviceDetailModel where Id=?", device.Id);
                    }

                }
                var PatternResults = dbConnection.Table<PatternDetailsModel>()
                                      .Where(v => v.PanelID.Equals(panelID));

                foreach (var pattern in PatternResults)
                {
                    // PanelID in the WHERE clause keeps each delete limited to this panel's rows.
                    dbConnection.Query<PatternDetailsModel>("Delete from PatternDetailsModel where PanelID=? and Id=?", panelID, pattern.Id);
                }

                var ZoneResults = dbConnection.Table<ZoneDetailsModel>()
                                        .Where(v => v.PanelID.Equals(panelID));
                foreach (var zone in ZoneResults)
                {
                    dbConnection.Query<PatternDetailsModel>("Delete from ZoneDetailsModel where PanelID=? and Id=?", panelID,zone.Id);
                }

                dbConnection.Query<PatternZoneMapping>("Delete from PatternZoneMapping where PanelID=?", panelID);
            }
            catch (Exception ex)
            {
                // Errors propagate to Save, whose catch rolls back the open transaction.
                throw (ex);
            }
        }
        /// <summary>
        /// Saves the commissioning profile
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="panelSiteDataModel"></param>
        /// <returns></returns>
        public async  Task<int> Save(SQLiteConnection dbConnection, CommissioningProfile panelSiteDataModel)
        {
            try
            {
                // A null profile returns -1 without opening a transaction.
                if (panelSiteDataModel != null)
                {
                    CommissioningProfile panelSiteModel = new CommissioningProfile();
                    // Both variables now refer to the same object, and the instance created on the
                    // line before is discarded.
                    panelSiteModel = panelSiteDataModel;
                    dbConnection.BeginTransaction();
                    // Delete runs inside the transaction, so a rollback later in Save restores
                    // the deleted rows.
                    Delete(dbConnection, panelSiteDataModel.Id);
                    // Zones and patterns are inserted before loops so that SaveLoopDetails can
                    // read their new Ids back from the tables.
                    foreach (var zone in panelSiteDataModel.lstZoneDetailsModel)
                    {
                        zone.Id = await SaveDetails(dbConnection, zone);
                    }

                    foreach (var pattern in panelSiteDataModel.lstPatternDetailsModel)
                    {
                        pattern.Id = await SaveDetails(dbConnection, pattern);

                        foreach (ZoneDetailsModel zone in pattern.ListOfZones)
                        {
                            // The mapping stores zone and pattern numbers, not row Ids, and takes
                            // PanelID from the pattern rather than from the profile Id.
                            dbConnection.Query<int>("Insert into PatternZoneMapping (ZoneID,PatternID,patternMode,PanelID) values (?,?,?,?)",
                                zone.ZoneNumber, pattern.PatternNumber, zone.patternMode, pattern.PanelID);
                        }
                    }

                    GeneralOptions.GeneralOptionsDataModel genOption = panelSiteModel.genOptions;
                    // A new general options row is inserted on every save, and the panel row is
                    // then pointed at it. A null genOptions throws here, and the whole save rolls
                    // back.
                    genOption.Id = await SaveDetails(dbConnection, panelSiteModel.genOptions);


                    // The panel's name and location are overwritten only when SiteName or Location
                    // differs from string.Empty, and a null counts as different. For example,
                    // SiteName "" and Location "" leave PanelName and PanelLocation unchanged.
                    if (panelSiteModel.genOptions.SiteName != string.Empty || panelSiteModel.genOptions.Location != string.Empty)
                    {
                        dbConnection.Query<PanelDetailsModel>("Update PanelDetailsModel set GeneralOptionsID=?,PanelName=?,PanelLocation=? where Id=?",
                        panelSiteModel.genOptions.Id, panelSiteModel.genOptions.SiteName, panelSiteModel.genOptions.Location, panelSiteModel.Id);
                    }
                    else
                    {
                        dbConnection.Query<PanelDetailsModel>("Update PanelDetailsModel set GeneralOptionsID=? where Id=?",
                       panelSiteModel.genOptions.Id, panelSiteModel.Id);
                    }

                    if (panelSiteDataModel.genOptions.ListofTimers != null)
                    {
                        foreach (DetectionTimerDetailsModel timer in panelSiteDataModel.genOptions.ListofTimers)
                        {

                            // Each timer is re-linked to the newly inserted general options row
                            // before it is inserted.
                            timer.GeneralOptionsID = panelSiteModel.genOptions.Id;
                            await SaveDetails(dbConnection, timer);
                        }
                    }


                    // Loops and devices go last because devices need the new loop Ids as well as
                    // the zone and pattern Ids inserted above.
                    await SaveLoopDetails(dbConnection, panelSiteModel);
                    dbConnection.Commit();
                    // Returns the profile Id, which is the panel Id, not a newly generated key.
                    return panelSiteModel.Id;
                }
                else
                {
                    return -1;
                }
            }
            catch (Exception ex)
            {
                // Rollback undoes the delete and all inserts, and the exception is then rethrown
                // to the caller.
                dbConnection.Rollback();
                throw (ex);
            }
        }

        /// <summary>
        /// asynchronous sve loop details
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="panelSiteModel"></param>
        /// <returns></returns>
        private async Task SaveLoopDetails(SQLiteConnection dbConnection, CommissioningProfile panelSiteModel)
        {
            try
            {

                // These reads run inside the same transaction, so the zones and patterns Save has
                // just inserted are visible with their new Ids. Only rows whose PanelID equals the
                // profile Id are found.
                var zones = dbConnection.Table<ZoneDetailsModel>().Where(z => z.PanelID == panelSiteModel.Id).ToList();
                var patterns = dbConnection.Table<PatternDetailsModel>().Where(p => p.PanelID == panelSiteModel.Id).ToList();
                var loopItemsTasks = new List<Task>();
                foreach (var item in panelSiteModel.lstLoopDetails)
                {
                    item.PanelID = panelSiteModel.Id;
                    // Loops are inserted one at a time on the calling thread, so each loop has its
                    // Id before its device task starts.
                    item.Id = await SaveDetails(dbConnection, item);
                    // Task.Run unwraps the async lambda, so WhenAll waits for the device saves
                    // to finish and observes their exceptions before Commit.
                    loopItemsTasks.Add(Task.Run(async () =>
                    {
                        // A loop with no devices starts a task that does nothing. A null
                        // ListofDevices throws inside the task, and the exception surfaces through
                        // WhenAll.
                        if (item.ListofDevices.Count > 0)
                        {
                            await SaveDeviceDetails(dbConnection, item, zones, patterns);
                        }
                    }));
                }

                await Task.WhenAll(loopItemsTasks.ToArray());
            }
            catch (Exception e)
            {
                throw e;
            }

        }
        /// <summary>
        ///  asynchronous saves the devices
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="item"></param>
        /// <param name="zones"></param>
        /// <param name="patterns"></param>
        /// <returns></returns>
        private async Task SaveDeviceDetails(SQLiteConnection dbConnection, LoopDetailsModel item, List<ZoneDetailsModel> zones, List<PatternDetailsModel> patterns)
        {

            foreach (var device in item.ListofDevices)
            {
                // Links the device to the loop row inserted just before in SaveLoopDetails.
                device.LoopID = item.Id;

                // A device without zone details keeps its current ZoneID and gets an empty
                // ZoneDetails.
                if (device.ZoneDetails != null)
                {
                    device.ZoneDetails.PanelID = item.PanelID;
                    // DateTime.Today is the date at midnight, so both timestamps carry no time of
                    // day. These values go only to the in-memory zone, because only the device row
                    // is inserted below.
                    device.ZoneDetails.CreatedTimeStamp = DateTime.Today;
                    device.ZoneDetails.LastModifiedTimeStamp = DateTime.Today;
                    // Resolves the zone by its number among the panel's freshly saved zones. For
                    // example, a device with ZoneNumber 3 and a saved zone numbered 3 with Id 17
                    // gets ZoneID 17. When no zone has that number, indexing [0] throws and Save
                    // rolls back.
                    int ZoneId = zones.Where(v => v.PanelID.Equals(item.PanelID) &&
                                                 v.ZoneNumber.Equals(device.ZoneDetails.ZoneNumber)).Select(v => v.Id).ToList()[0];
                    device.ZoneID = ZoneId;
                }
                else device.ZoneDetails = new ZoneDetailsModel();


                if (device.PatternDetails != null)
                {
                    device.PatternDetails.PanelID = item.PanelID;
                    device.PatternDetails.CreatedTimeStamp = DateTime.Today;
                    device.PatternDetails.LastModifiedTimeStamp = DateTime.Today;
                    // Only output modules are linked to a pattern; devices of other categories
                    // keep their current PatternID.
                    if (device.DeviceCategory == DevCategory.OutputModules)
                    {
                        var patternID = patterns.FirstOrDefault(v => v.PanelID.Equals(item.PanelID) && v.PatternNumber.Equals(device.PatternDetails.PatternNumber));
                        // An output module whose pattern number matches no saved pattern gets
                        // PatternID 0.
                        device.PatternID = patternID?.Id ?? 0;
                    }
                }
                else device.PatternDetails = new PatternDetailsModel();                
                // Devices of one loop are inserted in order under the connection lock, while
                // different loops run in parallel.
                await SaveDetails(dbConnection, device);
            }
        }
    }
}
