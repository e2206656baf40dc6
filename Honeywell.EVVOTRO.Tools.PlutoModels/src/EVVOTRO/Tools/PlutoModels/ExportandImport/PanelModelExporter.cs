/*
 * Gathers a panel and its dependents into an ExportModel on a background thread. The panel entity
 * is added first. Then, for each loop, the loop itself, its detectors, and its modules are added,
 * each module followed by its programmed-zone mappings. The panel's zones come next and its timers
 * last. Zones are read with a different query depending on the application type. The model also
 * carries the site, the app and database versions, and a creation stamp in the "R" (RFC 1123)
 * pattern.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport
{
    public class PanelModelExporter : IModelExporter<PanelModel>
    {
        public async Task<ExportModel> ExportModelAsync(int id, string appVersion, int databaseVersion, SiteModel project, ApplicationType Application)
        {
            return await Task.Run(() =>
            {
                var exportModel = new ExportModel();
                exportModel.CreatedOn = DateTime.Now.ToString("R");
                // The panel is read by id through the generic GET operation and cast to
                // PanelModel; its entity goes into the list ahead of every dependent.
                var panelDataModel = (PanelModel)DataPersistence.PersistenceInstance.PerformOperation<PanelDataAccess>(typeof(PanelDataAccess), BaseDataAccess.GET, id);
                exportModel.Job = project;
                exportModel.Entities.Add(panelDataModel.GetEntityModel());
                exportModel.CreatedBy = string.Empty;
                exportModel.AppVersion = appVersion;
                exportModel.DatabaseVersion = databaseVersion;
                // Each result is converted with as to the list type its method returns; a
                // different type would give null and the foreach would throw.
                var loops = DataPersistence.PersistenceInstance.PerformOperation<LoopDataAccess>(typeof(LoopDataAccess), nameof(LoopDataAccess.GetLoopsByPanelId), id) as List<BaseDataModel>;
                foreach (LoopModel loop in loops)
                {
                    exportModel.Entities.Add(loop.GetEntityModel());
                    // GetDetectorsByLoopId also attaches the loop row to each detector before the
                    // entities are built.
                    var detectors = DataPersistence.PersistenceInstance.PerformOperation<DetectorsDataAccess>(typeof(DetectorsDataAccess), nameof(DetectorsDataAccess.GetDetectorsByLoopId), loop.Id) as List<DetectorsModel>;
                    foreach (var detector in detectors)
                    {
                        exportModel.Entities.Add(detector.GetEntityModel());
                    }
                    var modules = DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), nameof(ModulesDataAccess.GetModulesByLoopId), loop.Id) as List<ModulesModel>;
                    foreach (var module in modules)
                    {
                        exportModel.Entities.Add(module.GetEntityModel());
                        // Mappings are collected per module, so each appears right after the
                        // module it belongs to.
                        var progZones = DataPersistence.PersistenceInstance.PerformOperation<ProgZoneDataAccess>(typeof(ProgZoneDataAccess), nameof(ProgZoneDataAccess.GetProgZoneByModuleId), module.Id) as List<ProgZoneMapModel>;
                        foreach (var progZone in progZones)
                        {
                            exportModel.Entities.Add(progZone.GetEntityModel());
                        }
                    }
                }
                List<BaseDataModel> zones = new List<BaseDataModel>();
                // Tools reads zones as ZoneModel and copies them into the base list, while any
                // other application type gets a base-model list straight from
                // GetZonesByPanelIdApp.
                if (Application == ApplicationType.Tools)
                {
                    var DBZones = DataPersistence.PersistenceInstance.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), nameof(ZoneDataAccess.GetZonesByPanelIdTool), id) as List<ZoneModel>;
                    foreach (var zone in DBZones)
                    {
                        zones.Add(zone);
                    }
                }
                else
                {
                    zones = DataPersistence.PersistenceInstance.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), nameof(ZoneDataAccess.GetZonesByPanelIdApp), id) as List<BaseDataModel>;
                }
                // The foreach casts each base model to ZoneModel, so both branches must return
                // zone rows.
                foreach (ZoneModel zone in zones)
                {
                    exportModel.Entities.Add(zone.GetEntityModel());
                }
                var timers = DataPersistence.PersistenceInstance.PerformOperation<TimerDataAccess>(typeof(TimerDataAccess), nameof(TimerDataAccess.GetTimersByPanelId), id) as List<BaseDataModel>;
                // Timers are read by panel id and cast one by one to TimerModel, and they are the
                // last entities added.
                foreach (TimerModel timer in timers)
                {
                    exportModel.Entities.Add(timer.GetEntityModel());
                }
                return exportModel;
            });
        }
    }
}
