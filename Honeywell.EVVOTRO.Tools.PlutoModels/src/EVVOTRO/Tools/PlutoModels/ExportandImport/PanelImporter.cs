/*
 * Rebuilds a panel and everything under it from an exported entity list, on a background thread
 * and inside one persistence transaction. A nonzero modelId first deletes that panel, then the
 * single panel entity is created under the given site. Zones and loops are saved next, each
 * mapping its exported id to the id held after saving. Detectors, modules, programmed-zone
 * mappings and timers are saved after that and relinked through those maps, so this order of steps
 * must be kept. Any failure rolls the transaction back and rethrows. Loops, detectors and modules
 * are also attached to the returned panel in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport
{
    public class PanelImporter : IModelImporter<PanelModel>
    {
        public async Task<PanelModel> ImportModelAsync(int projectId, int modelId, ExportModel model)
        {
            return await Task.Run(() =>
            {
                // Every operation below runs between this call and the commit or rollback, so the
                // import succeeds or fails as a whole.
                DataPersistence.PersistenceInstance.BeginTransaction();
                PanelModel panelModel;
                try
                {
                    if (modelId != 0)
                    {
                        DataPersistence.PersistenceInstance.PerformOperation<PanelDataAccess>(typeof(PanelDataAccess), PanelDataAccess.DELETE, modelId);
                    }

                    var panelEntities = model.Entities.Where(x => x.EntityType == EntityType.Panel);
                    // Exactly one panel entity is required; zero or several throw, which leads to
                    // the rollback below.
                    if (panelEntities.Count() != 1)
                    {
                        throw new ArgumentNullException();
                    }
                    panelModel = new PanelModel(panelEntities.First());
                    panelModel.SiteId = projectId;
                    DataPersistence.PersistenceInstance.PerformOperation<PanelDataAccess>(typeof(PanelDataAccess), "Create", panelModel, false);
                    var zoneEnitites = model.Entities.Where(x => x.EntityType == EntityType.Zone);
                    var newBackUpZoneIds = new Dictionary<int, int>();
                    foreach (var entity in zoneEnitites)
                    {
                        var zoneModel = new ZoneModel(entity);
                        // The exported id is captured before saving so it can be paired with
                        // whatever Id the model holds after the save.
                        var backUpZoneId = zoneModel.Id;
                        zoneModel.PanelId = panelModel.Id;
                        DataPersistence.PersistenceInstance.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), BaseDataAccess.SAVE, zoneModel);
                        // For example, a zone exported as 7 and holding 42 after saving gives
                        // newBackUpZoneIds[7] = 42, which later entities use to find it.
                        newBackUpZoneIds[backUpZoneId] = zoneModel.Id;
                    }
                    var loopEntities = model.Entities.Where(x => x.EntityType == EntityType.Loop);
                    var newBackUpLoopIds = new Dictionary<int, int>();
                    foreach (var entity in loopEntities)
                    {
                        var loopModel = new LoopModel(entity);
                        var backUpLoopId = loopModel.Id;
                        loopModel.PanelId = panelModel.Id;
                        DataPersistence.PersistenceInstance.PerformOperation<LoopDataAccess>(typeof(LoopDataAccess), BaseDataAccess.SAVE, loopModel);
                        newBackUpLoopIds[backUpLoopId] = loopModel.Id;
                        panelModel.Loops.Add(loopModel);
                    }
                    var detectorEntities = model.Entities.Where(x => x.EntityType == EntityType.Detector);
                    foreach (var entity in detectorEntities)
                    {
                        var device = new DetectorsModel(entity);
                        // The dictionary indexer throws KeyNotFoundException when a detector
                        // refers to a loop or zone not in the export, aborting the whole import.
                        device.LoopId = newBackUpLoopIds[device.LoopId];
                        device.ZoneId = newBackUpZoneIds[device.ZoneId];
                        DataPersistence.PersistenceInstance.PerformOperation<DetectorsDataAccess>(typeof(DetectorsDataAccess), BaseDataAccess.SAVE, device);                       
                        // The search uses the remapped LoopId, which matches the Id of the loops
                        // added to panelModel.Loops above.
                        var parentLoop = panelModel.Loops.FirstOrDefault(loop => loop.Id == device.LoopId);
                        parentLoop?.Detectors.Add(device);
                    }

                    var moduleEntities = model.Entities.Where(x => x.EntityType == EntityType.Module);
                   var newBackUpModuleIds = new Dictionary<int, int>();
                    foreach (var entity in moduleEntities)
                    {
                        var device = new ModulesModel(entity);
                        var backupModelId = device.Id;
                        device.LoopId = newBackUpLoopIds[device.LoopId];
                        device.ZoneId = newBackUpZoneIds[device.ZoneId];
                        DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), BaseDataAccess.SAVE, device);                       
                        var parentLoop = panelModel.Loops.FirstOrDefault(loop => loop.Id == device.LoopId);
                        // A module's new id is recorded only when its loop is found on the panel,
                        // so a mapping that refers to any other module throws at the ModuleID
                        // lookup below.
                        if (parentLoop != null)
                        {
                            newBackUpModuleIds[backupModelId] = device.Id;
                            parentLoop?.Modules.Add(device);
                        }
                    }          

                    var progzoneEntities = model.Entities.Where(x => x.EntityType == EntityType.ProgZoneMapping);
                    foreach (var entity in progzoneEntities)
                    {
                        var device = new ProgZoneMapModel(entity);
                        // Both references of a programmed-zone mapping are remapped, so zones and
                        // modules must already be saved by this point.
                        device.ZoneID = newBackUpZoneIds[device.ZoneID];
                        device.ModuleID = newBackUpModuleIds[device.ModuleID];
                        DataPersistence.PersistenceInstance.PerformOperation<ProgZoneDataAccess>(typeof(ProgZoneDataAccess), BaseDataAccess.SAVE, device);
                    }

                    var timerEntities = model.Entities.Where(x => x.EntityType == EntityType.DetectionTimer);
                    foreach (var entity in timerEntities)
                    {
                        var timerModel = new TimerModel(entity);
                        // Timers belong directly to the panel, so PanelId is the only reference
                        // they need relinked.
                        timerModel.PanelId = panelModel.Id;
                        DataPersistence.PersistenceInstance.PerformOperation<TimerDataAccess>(typeof(TimerDataAccess), BaseDataAccess.SAVE, timerModel);
                    }

                    DataPersistence.PersistenceInstance.CommitTransaction();
                    
                }
                catch (Exception e)
                {
                    // The rollback runs before the exception is rethrown, so the caller's awaited
                    // task faults with nothing committed.
                    DataPersistence.PersistenceInstance.RollbackTransaction();
                    throw e;
                }

                // The returned panel carries its loops with their detectors and modules in memory;
                // zones, mappings and timers are saved but not attached to it.
                return panelModel;
            });
        }
    }
}
