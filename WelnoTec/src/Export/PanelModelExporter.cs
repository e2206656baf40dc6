/*
 * Turns one stored panel and everything under it into a flat list of entities, and rebuilds such a
 * list as a new panel. The exporter reads the panel, its loops and their devices, zones, general
 * options, detection timers, patterns and pattern-zone mappings through the shared persistence
 * instance, and appends each as an entity. The importer goes the other way inside one transaction.
 * It saves each entity with new ids and keeps old-to-new id maps, so devices can be pointed at
 * their new loop, zone and pattern. The save order matters because later records need ids produced
 * by earlier saves.
 */
using DataAccess;
using WelnoTec.Access.PanelAccess;
using WelnoTec.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WelnoTec.Access.LoopAccess;
using WelnoTec.Access.DeviceAccess;
using WelnoTec.Access.JobSite;
using WelnoTec.Model.GeneralOptions;
using WelnoTec.Access.GeneralOptions;
using WelnoTec.Access.ZoneAccess;
using WelnoTec.Access.PatternAccess;
using WelnoTec.Access.UserAccess;

namespace WelnoTec.Export
{
    /// <summary>
    /// Builds an ExportModel for a single panel id; it holds no state between calls.
    /// </summary>
    public class PanelModelExporter : IModelExporter<PanelDetailsModel>
    {

        /// <summary>
        /// Runs all the synchronous persistence reads on a thread-pool task and returns the filled
        /// model. Entities are appended parent-first: panel, then each loop followed by its
        /// devices, then zones, options, timers, patterns and mappings.
        /// </summary>
        public async Task<WelnoTec.Model.ExportModel> ExportModelAsync(int id, string appVersion, int databaseVersion)
        {
            var model = await Task.Run(() => 
            {
                var exportModel = new ExportModel();
                // The "R" format gives an RFC 1123 timestamp, taken in UTC.
                exportModel.CreatedOn = DateTime.UtcNow.ToString("R");
                var panelModel = (PanelDetailsModel)DataPersistence.PersistenceInstance.PerformOperation<PanelAccess>(typeof(PanelAccess), BaseDataAccess.GET, id);
                // The creator name is found through two hops: the panel's ProjectID gives the job
                // site, and the job site's UserID gives the user whose UserName is recorded.
                var jobsite = (JobSiteModel)DataPersistence.PersistenceInstance.PerformOperation<JobSiteAccess>(typeof(JobSiteAccess), BaseDataAccess.GET, panelModel.ProjectID);
                var user = (UserDetailsModel)DataPersistence.PersistenceInstance.PerformOperation<UserRegistrationAccess>(typeof(UserRegistrationAccess), BaseDataAccess.GET, jobsite.UserID);
                exportModel.Entities.Add(panelModel.GetEntityModel());
                exportModel.CreatedBy = user.UserName;
                exportModel.AppVersion = appVersion;
                exportModel.DatabaseVersion = databaseVersion;


                //Get all the loop info
                var allLoops =
                    (List<BaseDataModel>)
                    DataPersistence.PersistenceInstance.PerformOperation<LoopAccess>(typeof(LoopAccess), "GetAllObjectsBasedonPanelID", id);
                // Each element of the returned list is cast to LoopDetailsModel by the foreach, so
                // the list must hold only that type.
                foreach (LoopDetailsModel loop in allLoops)
                {
                    exportModel.Entities.Add(loop.GetEntityModel());
                    //Get all the devices in the loop
                    var allDevices =
                        (List<BaseDataModel>)
                        DataPersistence.PersistenceInstance.PerformOperation<DeviceAccess>(typeof(DeviceAccess), "GetAllObjectsBasedonLoopID", loop.Id);
                    // Devices are fetched per loop by loop Id, so a device appears once for each
                    // loop listed for this panel.
                    foreach (DeviceDetailModel device in allDevices)
                    {
                        exportModel.Entities.Add(device.GetEntityModel());
                    }
                }

                //Get all the zones based on the panel id
                var zones = (List<BaseDataModel>)DataPersistence.PersistenceInstance.PerformOperation<ZoneAccess>(typeof(ZoneAccess), "GetZonesforPanel", id);
                foreach (ZoneDetailsModel zone in zones)
                {
                    exportModel.Entities.Add(zone.GetEntityModel());
                }

                //Get the general options for the panel
                var options = (GeneralOptionsDataModel)DataPersistence.PersistenceInstance.PerformOperation<GeneralOptionsAccess>(typeof(GeneralOptionsAccess), BaseDataAccess.GET, panelModel.GeneralOptionsID);
                // If no general options exist they are left out, and no timers are queried for
                // them below.
                if (options != null)
                {
                    exportModel.Entities.Add(options.GetEntityModel());
                }


                //Get the timers for the General Options
                var timers = options == null ? new List<BaseDataModel>() : (List<BaseDataModel>)DataPersistence.PersistenceInstance.PerformOperation<DetectionTimerAccessModel>(typeof(DetectionTimerAccessModel), "GetAllObjectsBasedonPanelID", options.Id);
                // Timers are looked up by the general options Id, not the panel id. With no
                // options an empty list is used, so nothing is queried and no timer is exported.
                foreach (DetectionTimerDetailsModel timer in timers)
                {
                    exportModel.Entities.Add(timer.GetEntityModel());
                }

                //Get all the patterns for a panel and add it
                var patterns =
                    (List<BaseDataModel>)
                    DataPersistence.PersistenceInstance.PerformOperation<PatternDeviceAccess>(typeof(PatternDeviceAccess), "GetPatternsBasedonPanelID", id);
                foreach (PatternDetailsModel pat in patterns)
                {
                    exportModel.Entities.Add(pat.GetEntityModel());
                }

                //Get all the pattern zone mappings
                var mappings = (List<BaseDataModel>)DataPersistence.PersistenceInstance.PerformOperation<PatternZoneAccess>(typeof(PatternZoneAccess), "GetByPanelId", id);
                foreach (PatternZoneMapping map in mappings)
                {
                    exportModel.Entities.Add(map.GetEntityModel());
                }

                // The entity ids written here are the database ids, which the importer later uses
                // as keys into its remapping dictionaries.
                return exportModel;
            });
            return model;
        }
    }

    /// <summary>
    /// Rebuilds a panel under a given project from an ExportModel, assigning fresh ids to every
    /// saved record.
    /// </summary>
    public class PanelImporter : IModelImporter<PanelDetailsModel>
    {
        /// <summary>
        /// A nonzero modelId names an existing panel to replace. A zero modelId only adds a new
        /// one. The returned panel carries its loops and, under each loop, the devices saved into
        /// it.
        /// </summary>
        public async Task<PanelDetailsModel> ImportModelAsync(int projectId, int modelId, ExportModel model)
        {
            var newModel = await Task.Run(() =>
            {
                // Every save below runs inside this transaction. Any exception, including a format
                // check or a missing map key, is rolled back in the catch and rethrown.
                DataPersistence.PersistenceInstance.BeginTransaction();

                PanelDetailsModel panelModel;
                try
                {
                    // The old panel is deleted inside the transaction, so a failure later in the
                    // import rolls the delete back together with the rest.
                    if (modelId != 0)
                    {
                        DataPersistence.PersistenceInstance.PerformOperation<PanelAccess>(typeof(PanelAccess), BaseDataAccess.DELETE, modelId);
                    }

                    //Create General Options
                    var generalOptions = model.Entities.Where(x => x.EntityType == WelnoTec.Utils.EntityType.GeneralOptions);
                    // Exactly one GeneralOptions entity is required. Zero or two or more throws,
                    // which rolls back the transaction.
                    if (generalOptions.Count() != 1) throw new Exception("Invalid file format");
                    var options = generalOptions.First();
                    // General options are saved first because the panel needs their new Id in
                    // GeneralOptionsID.
                    var generalOptionsModel = new GeneralOptionsDataModel(options);
                    generalOptionsModel.ProjectID = projectId;
                    DataPersistence.PersistenceInstance.PerformOperation<GeneralOptionsAccess>(typeof(GeneralOptionsAccess), BaseDataAccess.SAVE, generalOptionsModel);


                    //Create Panel Model
                    var panel = model.Entities.Where(x => x.EntityType == WelnoTec.Utils.EntityType.Panel);
                    // Exactly one Panel entity is required, under the same rule as the general
                    // options.
                    if (panel.Count() != 1) throw new Exception("Invalid file format");
                    var pan = panel.First();
                    panelModel = new PanelDetailsModel(pan);
                    var oldPanelId = panelModel.Id;
                    panelModel.ProjectID = projectId;
                    panelModel.GeneralOptionsID = generalOptionsModel.Id;

                    // The panel must be created before zones, loops, patterns and mappings, which
                    // all take panelModel.Id as their PanelID.
                    DataPersistence.PersistenceInstance.PerformOperation<PanelAccess>(typeof(PanelAccess), "Create", panelModel, false);

                    //Create Zone Models
                    var zones = model.Entities.Where(x => x.EntityType == WelnoTec.Utils.EntityType.Zone);
                    // Maps each zone Id found in the file to the Id the zone has after saving. For
                    // example, a zone saved from file Id 7 that comes back with Id 42 gives
                    // ZoneKeyMap[7] = 42. A repeated old Id keeps only the last new Id.
                    Dictionary<int, int> ZoneKeyMap = new Dictionary<int, int>();
                    foreach (var zone in zones)
                    {
                        var zoneModel = new ZoneDetailsModel(zone);
                        var oldZoneId = zoneModel.Id;
                        zoneModel.PanelID = panelModel.Id;
                        DataPersistence.PersistenceInstance.PerformOperation<ZoneAccess>(typeof(ZoneAccess), BaseDataAccess.SAVE, zoneModel);
                        ZoneKeyMap[oldZoneId] = zoneModel.Id;
                    }

                    var loops = model.Entities.Where(x => x.EntityType == WelnoTec.Utils.EntityType.Loop);
                    Dictionary<int, int> LoopKeyMap = new Dictionary<int, int>();
                    foreach (var loop in loops)
                    {
                        var loopModel = new LoopDetailsModel(loop);
                        var oldLoopId = loopModel.Id;
                        loopModel.PanelID = panelModel.Id;
                        DataPersistence.PersistenceInstance.PerformOperation<LoopAccess>(typeof(LoopAccess), BaseDataAccess.SAVE, loopModel);
                        // Same old-to-new scheme as the zones, used below to repoint devices at
                        // their new loop.
                        LoopKeyMap[oldLoopId] = loopModel.Id;
                        // Loops are also kept on the returned panel so that devices can be
                        // attached to them further down.
                        panelModel.ListofLoops.Add(loopModel);
                    }

                    //Create Patterns and pattern map
                    var patterns = model.Entities.Where(x => x.EntityType == WelnoTec.Utils.EntityType.Pattern);
                    // Patterns must be saved before devices so their new Ids are known when the
                    // devices are rewritten.
                    Dictionary<int, int> PatternKeyMap = new Dictionary<int, int>();
                    foreach (var pat in patterns)
                    {
                        var patModel = new PatternDetailsModel(pat);
                        var oldPatId = patModel.Id;
                        patModel.PanelID = panelModel.Id;
                        DataPersistence.PersistenceInstance.PerformOperation<PatternDeviceAccess>(typeof(PatternDeviceAccess), "SavePattern", patModel);
                        PatternKeyMap[oldPatId] = patModel.Id;
                    }
                    System.Diagnostics.Debug.WriteLine("PatternKeyMap:\n " + PatternKeyMap);

                    //Create Device Models
                    var devices = model.Entities.Where(x => x.EntityType == WelnoTec.Utils.EntityType.Device);
                    foreach (var devi in devices)
                    {
                        var deviceModel = new DeviceDetailModel(devi);
                        System.Diagnostics.Debug.WriteLine("Handling device " + deviceModel.DeviceAddress + " " + deviceModel.PatternID);
                        // Loop and zone are looked up with the indexer. A device whose LoopID or
                        // ZoneID is not in the file's loops or zones throws KeyNotFoundException,
                        // and the whole import rolls back.
                        deviceModel.LoopID = LoopKeyMap[deviceModel.LoopID];
                        deviceModel.ZoneID = ZoneKeyMap[deviceModel.ZoneID];
                        // A PatternID of 0, or one not found among the file's patterns, is saved
                        // unchanged rather than failing.
                        if (deviceModel.PatternID != 0 && PatternKeyMap.ContainsKey(deviceModel.PatternID))
                        {
                            deviceModel.PatternID = PatternKeyMap[deviceModel.PatternID];
                        }
                        DataPersistence.PersistenceInstance.PerformOperation<DeviceAccess>(typeof(DeviceAccess), BaseDataAccess.SAVE, deviceModel);
                        // LoopID has already been remapped, so the match is against the new loop
                        // Ids on the loops collected above.
                        var loop = panelModel.ListofLoops.FirstOrDefault(loop0 => loop0.Id == deviceModel.LoopID);
                        if (loop != null)
                        {
                            loop.ListofDevices.Add(deviceModel);
                        }
                    }

                    //Create Pattern Zone Mpping Models
                    var mappings = model.Entities.Where(x => x.EntityType == WelnoTec.Utils.EntityType.PatternZoneMapping);
                    foreach (var mapping in mappings)
                    {
                        var mappingModel = new PatternZoneMapping(mapping);
                        // Only PanelID is reassigned here; the rest of the mapping's fields are
                        // saved as they were read from the file.
                        mappingModel.PanelID = panelModel.Id;
                        DataPersistence.PersistenceInstance.PerformOperation<PatternZoneAccess>(typeof(PatternZoneAccess), "SaveMapping", mappingModel);
                    }

                    //Create ,Detection Timer Models
                    var timers = model.Entities.Where(x => x.EntityType == WelnoTec.Utils.EntityType.DetectionTimer);
                    foreach (var timer in timers)
                    {
                        var timerModel = new DetectionTimerDetailsModel(timer);
                        // Timers are attached to the newly saved general options by their new Id.
                        timerModel.GeneralOptionsID = generalOptionsModel.Id;
                        DataPersistence.PersistenceInstance.PerformOperation<DetectionTimerAccessModel>(typeof(DetectionTimerAccessModel), BaseDataAccess.SAVE, timerModel);
                    }
                    // The commit happens only after every entity type has been saved.
                    DataPersistence.PersistenceInstance.CommitTransaction();
                }
                catch (Exception e)
                {
                    // The rollback undoes the delete and every save made so far before the
                    // exception is passed to the awaiting caller.
                    DataPersistence.PersistenceInstance.RollbackTransaction();
                    throw e;
                }

                // This is reached only after a commit, so panelModel is always assigned here.
                return panelModel;
            });
            return newModel;
        }
    }
}
