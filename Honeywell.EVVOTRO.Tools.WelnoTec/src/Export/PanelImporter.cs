/*
 * Rebuilds one panel and everything under it in the database from an ExportModel's flat entity
 * list, inside a single transaction on DataPersistence.HydraPersistenceInstance. General options
 * are saved first so the panel can reference their new Id. Zones, loops and patterns are then
 * saved, and each records an old-Id-to-new-Id map that devices use to point at the rows just
 * created. Pattern-zone mappings and detection timers follow. The transaction is committed only
 * after every step succeeds; any exception rolls it back and is rethrown to the awaiting caller.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.DeviceAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.LoopAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.PanelAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.PatternAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.GeneralOptions;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.ZoneAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Export
{
    public class PanelImporter : IModelImporter<PanelDetailsModel>
    {

        public async Task<PanelDetailsModel> ImportModelAsync(int projectId, int modelId, ExportModel model)
        {
            // The whole import runs on a thread-pool thread, so the transaction is begun,
            // committed or rolled back on that same thread.
            return await Task.Run(() =>
            {
                DataPersistence.HydraPersistenceInstance.BeginTransaction();
                PanelDetailsModel modelsaved;
                try
                {
                    // A nonzero modelId names an existing panel that is replaced; it is deleted
                    // inside the transaction, so a later failure still reaches
                    // RollbackTransaction.
                    if (modelId != 0)
                    {
                        DataPersistence.HydraPersistenceInstance.PerformOperation<PanelAccess>(typeof(PanelAccess),
                              BaseDataAccess.DELETE, modelId);
                    }

                    var panels = model.Entities.Where(x => x.EntityType == EntityType.Panel);
                    // The file must carry exactly one Panel entity; zero, or two or more, are
                    // rejected before anything new is saved.
                    if (panels.Count() != 1)
                    {
                        throw new Exception("Invalid file format");
                    }
                    modelsaved = new PanelDetailsModel(panels.First());


                    var others = model.Entities.Where(x => x.EntityType == EntityType.GeneralOptions);
                    // Exactly one GeneralOptions entity is also required, because the panel row
                    // needs its Id.
                    if (others.Count() != 1)
                    {
                        throw new Exception("Invalid file format");
                    }

                    // A StartXRUL variant read from the file is stored as StartXUL.
                    if (modelsaved.PanelVariant == PanelVariant.StartXRUL)
                    {
                        modelsaved.PanelVariant = PanelVariant.StartXUL;
                    }
                    GeneralOptionsDataModel newGeneralOptions = new GeneralOptionsDataModel(others.First());
                    newGeneralOptions.ProjectID = projectId;
                    // Saving sets newGeneralOptions.Id, which is read next for the panel and later
                    // for each detection timer.
                    DataPersistence.HydraPersistenceInstance.PerformOperation<GeneralOptionsAccess>
                        (typeof(GeneralOptionsAccess), BaseDataAccess.SAVE,
                        newGeneralOptions);

                    modelsaved.ProjectID = projectId;
                    modelsaved.GeneralOptionsID = newGeneralOptions.Id;
                    // After Create, modelsaved.Id holds the new panel Id that every zone, loop,
                    // pattern and mapping below is attached to.
                    DataPersistence.HydraPersistenceInstance.PerformOperation<PanelAccess>(typeof(PanelAccess),
                              "Create", modelsaved, false);


                    var zones = model.Entities.Where(x => x.EntityType == EntityType.Zone);
                    Dictionary<int, int> zoneCreatedKeys = new Dictionary<int, int>();
                    foreach (var zone in zones)
                    {
                        var zoneDetail = new ZoneDetailsModel(zone);
                        // The Id from the file is kept before saving because SAVE replaces it; for
                        // example, a zone exported as 7 and saved as 42 yields zoneCreatedKeys[7]
                        // = 42.
                        int oldId = zoneDetail.Id;
                        zoneDetail.PanelID = modelsaved.Id;

                        DataPersistence.HydraPersistenceInstance.PerformOperation<ZoneAccess>
                        (typeof(ZoneAccess), BaseDataAccess.SAVE,
                        zoneDetail);

                        zoneCreatedKeys[oldId] = zoneDetail.Id;                    
                    }

                    var loops = model.Entities.Where(x => x.EntityType == EntityType.Loop);
                    Dictionary<int, int> loopCreatedKeys = new Dictionary<int, int>();
                    foreach (var loop in loops)
                    {
                        var loopDetail = new LoopDetailsModel(loop);
                        int oldId = loopDetail.Id;
                        loopDetail.PanelID = modelsaved.Id;
                        DataPersistence.HydraPersistenceInstance.PerformOperation<LoopAccess>
                        (typeof(LoopAccess), BaseDataAccess.SAVE,
                        loopDetail);
                        loopCreatedKeys[oldId] = loopDetail.Id;
                        // Loops are also kept on the returned model so that devices can be
                        // attached to them below.
                        modelsaved.ListofLoops.Add(loopDetail);
                    }


                    var patterns = model.Entities.Where(x => x.EntityType == EntityType.Pattern);
                    Dictionary<int, int> patternCreatedKeys = new Dictionary<int, int>();
                    foreach (var pattern in patterns)
                    {
                        var patternDetailModel = new PatternDetailsModel(pattern);
                        int oldId = patternDetailModel.Id;
                        patternDetailModel.PanelID = modelsaved.Id;
                        DataPersistence.HydraPersistenceInstance.PerformOperation<PatternDeviceAccess>
                        (typeof(PatternDeviceAccess), "SavePattern",
                            patternDetailModel);

                        patternCreatedKeys[oldId] = patternDetailModel.Id;
                    }



                    // Devices come after zones, loops and patterns because their foreign keys are
                    // rewritten through the three maps.
                    foreach (var item in model.Entities.Where(x => x.EntityType == EntityType.Device))
                    {
                        var device = new DeviceDetailModel(item);
                        // If a device's LoopID or ZoneID has no entry among the file's loops or
                        // zones, the indexer throws KeyNotFoundException and the whole import is
                        // rolled back.
                        device.LoopID = loopCreatedKeys[device.LoopID];
                        device.ZoneID = zoneCreatedKeys[device.ZoneID];
                        // A PatternID of 0, or one not among the imported patterns, is saved
                        // unchanged.
                        if (device.PatternID != 0 && patternCreatedKeys.ContainsKey(device.PatternID))
                        {
                            device.PatternID = patternCreatedKeys[device.PatternID];
                        }

                        DataPersistence.HydraPersistenceInstance.PerformOperation<DeviceAccess>
                        (typeof(DeviceAccess), BaseDataAccess.SAVE,
                        device);
                        // device.LoopID is already the new Id, so it matches a loopDetail.Id
                        // stored in ListofLoops. The returned model therefore holds loops with
                        // their devices, but not zones or patterns.
                        var parentLoop = modelsaved.ListofLoops.FirstOrDefault(loop => loop.Id == device.LoopID);
                        parentLoop?.ListofDevices.Add(device);
                    }

                    foreach (var item in model.Entities.Where(x => x.EntityType == EntityType.PatternZoneMapping))
                    {
                        var device = new PatternZoneMapping(item);
                        // Only PanelID is set here; no other Id on the mapping is remapped.
                        device.PanelID = modelsaved.Id;

                        DataPersistence.HydraPersistenceInstance.PerformOperation<PatternZoneAccess>
                        (typeof(PatternZoneAccess), "SaveMapping",
                        device);
                    }

                    foreach (var item in model.Entities.Where(x => x.EntityType == EntityType.DetectionTimer))
                    {
                        var timer = new DetectionTimerDetailsModel(item);
                        // Timers are linked to the new general options row rather than to the
                        // panel.
                        timer.GeneralOptionsID = newGeneralOptions.Id;
                        DataPersistence.HydraPersistenceInstance.PerformOperation<DetectionTimerAccessModel>
                        (typeof(DetectionTimerAccessModel), BaseDataAccess.SAVE,
                        timer);
                    }
                  

                    DataPersistence.HydraPersistenceInstance.CommitTransaction();
                }
                catch (Exception ex)
                {
                    // Reached for any failure after BeginTransaction, including the format checks
                    // and the delete of the old panel; the exception then propagates out of the
                    // awaited task.
                    DataPersistence.HydraPersistenceInstance.RollbackTransaction();
                    throw ex;
                }

                return modelsaved;
            });
        }
    }
}
