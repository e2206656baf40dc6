/*
 * Reads one panel and its related rows from the database and flattens them into an ExportModel's
 * Entities list, in the shape PanelImporter reads back. The panel entity goes first, then each
 * loop followed by its devices. After that come the panel's zones, its general options with their
 * detection timers, its patterns and its pattern-zone mappings. The job, app version and database
 * version passed by the caller are stored alongside the entities. The work runs on a thread-pool
 * thread.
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
using System.Threading.Tasks;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Export
{
    public class PanelModelExporter : IModelExporter<PanelDetailsModel>
    {

        public async Task<ExportModel> ExportModelAsync(int id, string appVersion, int databaseVersion, JobSiteModel project)
        {
            return await Task.Run(() =>
           {
               var model = new ExportModel();
               // The timestamp is the local time formatted with the "R" format string.
               model.CreatedOn = DateTime.Now.ToString("R");
               // The result is cast straight to PanelDetailsModel, so the panel is assumed to
               // exist; a null result would fail at panel.GetEntityModel below.
               var panel = (PanelDetailsModel)DataPersistence.HydraPersistenceInstance.PerformOperation<PanelAccess>(typeof(PanelAccess),
                               BaseDataAccess.GET, id);
               model.Job = project;
               model.Entities.Add(panel.GetEntityModel());
               model.CreatedBy = string.Empty;
               model.AppVersion = appVersion;
               model.DatabaseVersion = databaseVersion;

               var loops = (List<BaseDataModel>)DataPersistence.HydraPersistenceInstance.PerformOperation<LoopAccess>(typeof(LoopAccess),
                            "GetAllObjectsBasedonPanelID", id);

               // The foreach casts each list element to the concrete model type, so an element of
               // any other type throws InvalidCastException.
               foreach (LoopDetailsModel loop in loops)
               {
                   model.Entities.Add(loop.GetEntityModel());
                   // Devices are fetched once per loop, so a panel with three loops makes three
                   // device queries.
                   var devices = (List<BaseDataModel>)DataPersistence.HydraPersistenceInstance.PerformOperation<DeviceAccess>(typeof(DeviceAccess),
                   "GetAllObjectsBasedonLoopID", loop.Id);

                   foreach (DeviceDetailModel device in devices)
                   {
                       model.Entities.Add(device.GetEntityModel());
                   }
               }

               var zone = (List<BaseDataModel>)DataPersistence.HydraPersistenceInstance.PerformOperation<ZoneAccess>(typeof(ZoneAccess),
                           "GetZonesforPanel", id);

               foreach (ZoneDetailsModel z in zone)
               {
                   model.Entities.Add(z.GetEntityModel());
               }

               // If this returns null, no GeneralOptions entity is written, and PanelImporter,
               // which needs exactly one, would reject the file.
               var generalOptions = (GeneralOptionsDataModel)DataPersistence.HydraPersistenceInstance.PerformOperation<GeneralOptionsAccess>(typeof(GeneralOptionsAccess),
                                   BaseDataAccess.GET, panel.GeneralOptionsID);

               if (generalOptions != null)
               {
                   model.Entities.Add(generalOptions.GetEntityModel());
                   // Timers are looked up by the general options Id, which matches the
                   // GeneralOptionsID the importer assigns to each timer.
                   var timers = (List<BaseDataModel>)DataPersistence.HydraPersistenceInstance.PerformOperation
                   <DetectionTimerAccessModel>(typeof(DetectionTimerAccessModel),
                     "GetAllObjectsBasedonPanelID",
                       generalOptions.Id);

                   foreach (DetectionTimerDetailsModel timer in timers)
                   {
                       model.Entities.Add(timer.GetEntityModel());
                   }
               }

               var pattern = (List<BaseDataModel>)DataPersistence.HydraPersistenceInstance.PerformOperation<PatternDeviceAccess>(typeof(PatternDeviceAccess),
                           "GetPatternsBasedonPanelID", id);

               foreach (PatternDetailsModel p in pattern)
               {
                   model.Entities.Add(p.GetEntityModel());
               }

               var mapping = (List<BaseDataModel>)DataPersistence.HydraPersistenceInstance.PerformOperation<PatternZoneAccess>(typeof(PatternZoneAccess),
                           "GetByPanelId", id);

               foreach (PatternZoneMapping m in mapping)
               {
                   model.Entities.Add(m.GetEntityModel());
               }


               return model;
           });
        }
    }
}
