/*
 * Runs the app's startup work behind IStartUp: logger and crash-reporting setup, then the Hydra
 * and Pluto local databases. Platform services come from Xamarin.Forms DependencyService:
 * IFolderProvider gives folder paths, IFileService checks and moves files, and ILogger records
 * progress and errors. Both database methods follow one pattern: register types on a
 * DataPersistence instance, place the file in the internal database folder after moving in any
 * copy from the older database folder, then call Initialize with a model version and migration
 * scripts. On failure each logs the exception, retries once at the internal path, and a finally
 * block stores the path in Settings. Their error logging goes through the ILogger that
 * InitializeLogger configures.
 */
using HydraCrossPlatform.Helpers;
using System;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Xamarin.Forms;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.UserAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.JobSite;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.PanelAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.GeneralOptions;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.LoopAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.ZoneAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.DeviceAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.QuickConfigAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.PatternAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.CommissioningProfileAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.Migration;
using HydraCrossPlatform.DependencyServices;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using HydraCrossPlatform.Utils;
using System.IO;
using Honeywell.EVVOTRO.Tools.Logger;
using System.IO.IsolatedStorage;
using HydraCrossPlatform.Services.Interfaces;
namespace HydraCrossPlatform.Services
{
    /// <summary>
    /// Startup steps: logger and crash reporting setup, then the two local databases.
    /// </summary>
    public class LoadSetup : IStartUp
    {
        /// <summary>
        /// The first attempt uses the app folder. If anything in it throws, including the logger
        /// itself, the whole setup is repeated with the internal app folder. A failure there is not
        /// caught and reaches the caller.
        /// </summary>
        public void InitializeLogger()
        {
            // Any exception in this block, from resolving the folder to initializing crash
            // reporting, sends control to the catch, which rebuilds the same parameters with a
            // different folder.
            try
            {
                // AppFolder comes from the platform's IFolderProvider, so the location differs per
                // platform; it becomes the directory that holds the log database.
                string appFolder = DependencyService.Get<IFolderProvider>().AppFolder().Path;
                Dictionary<string, object> paras = new Dictionary<string, object>();
                // The upload endpoint is read from the app configuration under "logServiceUrl"; a
                // missing key is passed on as whatever AppSettings returns.
                paras.Add(LoggerConstants.SERVICE_URL_KEY, PCLAppConfig.ConfigurationManager.AppSettings["logServiceUrl"]);
                paras.Add(LoggerConstants.LOGGER_PERSISTANCE_NAME, "Logs.db3");
                // The on/off switch comes from the user's Settings, so logging can be disabled
                // while the logger is still initialized with a path and name.
                paras.Add(LoggerConstants.ENABLED, Settings.LoggerEnabled);
                paras.Add(LoggerConstants.LOGGER_PERSISTANCE_PATH, appFolder);
                DependencyService.Get<ILogger>().Initialize(paras);
                // Set after Initialize, so any entries written during Initialize carry no
                // application id.
                DependencyService.Get<ILogger>().applicationId = "SmartConfig";
                // First log entry, written only after Initialize and the application id, so it
                // carries that id.
                DependencyService.Get<ILogger>().Info("MainActivity", "Started");
                // Crash reporting takes the same parameters as the logger, so both share one
                // endpoint and one log database.
                ExceptionHandler.ExceptionHandlerInstance.initialize(paras);
            }
            catch (Exception)
            {
                // The fallback differs from the first attempt only in using InternalAppFolder
                // instead of AppFolder; every other parameter is identical.
                string appFolder = DependencyService.Get<IFolderProvider>().InternalAppFolder().Path;
                Dictionary<string, object> paras = new Dictionary<string, object>();
                paras.Add(LoggerConstants.SERVICE_URL_KEY, PCLAppConfig.ConfigurationManager.AppSettings["logServiceUrl"]);
                paras.Add(LoggerConstants.LOGGER_PERSISTANCE_NAME, "Logs.db3");
                paras.Add(LoggerConstants.ENABLED, Settings.LoggerEnabled);
                paras.Add(LoggerConstants.LOGGER_PERSISTANCE_PATH, appFolder);
                DependencyService.Get<ILogger>().Initialize(paras);
                DependencyService.Get<ILogger>().applicationId = "SmartConfig";
                DependencyService.Get<ILogger>().Info("MainActivity", "Started");
                ExceptionHandler.ExceptionHandlerInstance.initialize(paras);
            }
        }

        /// <summary>
        /// Registers the Hydra models and their access classes, then opens HydraDB.db3.
        /// Registration comes first because Initialize builds and migrates tables for whatever has
        /// been registered.
        /// </summary>
        void IStartUp.HydraInitializePersistance()
        {
            // Hydra tables go through HydraPersistenceInstance, while the Pluto method below uses
            // PersistenceInstance.
            DataPersistence ObjDataPersistence = DataPersistence.HydraPersistenceInstance;
            IFolderProvider folderProvider = DependencyService.Get<IFolderProvider>();
            // Models and access classes are registered in two separate lists here, unlike the
            // Pluto setup, which pairs each model with its access class in one call.
            ObjDataPersistence.AddDataModel(typeof(MasterDeviceTypes));
            ObjDataPersistence.AddDataModel(typeof(JobSiteModel));
            ObjDataPersistence.AddDataModel(typeof(UserDetailsModel));
            ObjDataPersistence.AddDataModel(typeof(PanelDetailsModel));
            ObjDataPersistence.AddDataModel(typeof(GeneralOptionsDataModel));
            ObjDataPersistence.AddDataModel(typeof(LoopDetailsModel));
            ObjDataPersistence.AddDataModel(typeof(DeviceDetailModel));
            ObjDataPersistence.AddDataModel(typeof(ZoneDetailsModel));
            ObjDataPersistence.AddDataModel(typeof(PatternDetailsModel));
            ObjDataPersistence.AddDataModel(typeof(DetectionTimerDetailsModel));
            ObjDataPersistence.AddDataModel(typeof(PatternZoneMapping));
            // Access classes are registered after every model, so all Hydra model types are known
            // before any access class is added.
            ObjDataPersistence.AddDataAccess(typeof(MasterDeviceTypeAccess));
            ObjDataPersistence.AddDataAccess(typeof(UserRegistrationAccess));
            ObjDataPersistence.AddDataAccess(typeof(JobSiteAccess));
            ObjDataPersistence.AddDataAccess(typeof(PanelAccess));
            ObjDataPersistence.AddDataAccess(typeof(GeneralOptionsAccess));
            ObjDataPersistence.AddDataAccess(typeof(LoopAccess));
            ObjDataPersistence.AddDataAccess(typeof(ZoneAccess));
            ObjDataPersistence.AddDataAccess(typeof(DeviceAccess));
            ObjDataPersistence.AddDataAccess(typeof(ZoneAccess));
            ObjDataPersistence.AddDataAccess(typeof(QuickConfigAccess));
            ObjDataPersistence.AddDataAccess(typeof(PatternZoneAccess));
            ObjDataPersistence.AddDataAccess(typeof(PatternDeviceAccess));
            ObjDataPersistence.AddDataAccess(typeof(CommissioningProfileAccess));
            ObjDataPersistence.AddDataAccess(typeof(DetectionTimerAccessModel));

            // Migration scripts are keyed by model version. Initialize uses them to upgrade an
            // existing database to MODEL_VERSION.
            Dictionary<int, string> DataMigrationUpdates = DataMigration.GetUpdates();
            // Starts empty and is filled inside the try; the finally block writes whatever value
            // it holds at that moment to Settings.HydraDBPath.
            string PersistencePath = string.Empty;
            // The name begins with a slash because it is appended directly to a folder path: a
            // folder path P becomes P/HydraDB.db3.
            string DB_NAME = "/HydraDB.db3";
            try
            {
                // PersistencePath is always empty at this point, so the database always goes in
                // the internal database folder.
                if (string.IsNullOrWhiteSpace(PersistencePath))
                {
                    PersistencePath = folderProvider.InternalDatabaseFolder().Path + DB_NAME;
                }
                // The older database location; it is checked only so a file found there can be
                // moved, and is never opened directly.
                string appDBPath = folderProvider.DatabaseFolder().Path + DB_NAME;
                IFileService fileService = DependencyService.Get<IFileService>();
                // Moves a database left in the older shared folder into the internal folder,
                // keeping existing data. If a file already exists at the destination, the outcome
                // depends on MoveFile.
                if (fileService.FileExistsAtPath(appDBPath))
                {
                    fileService.MoveFile(appDBPath, PersistencePath);
                }
                ObjDataPersistence.PersistencePath = PersistencePath;
                // The last argument is false here and true in the Pluto setup; the two databases
                // are otherwise initialized with the same call shape.
                ObjDataPersistence.Initialize(DataMigration.MODEL_VERSION, DataMigrationUpdates, false);
            }
            catch (Exception ex)
            {
                // Message and stack trace are logged before the retry, so the first failure stays
                // visible even if the retry succeeds.
                DependencyService.Get<ILogger>().Error("LoadSetup", "First attempt to initialize persistence failed with exception: " + ex.Message + "\nStack trace: " + ex.StackTrace);
                DependencyService.Get<ILogger>().Error("LoadSetup", "Trying to initialize persistance in the internal memory");
                // Recomputes the same internal path the try block used; the retry skips the move
                // step and only repeats Initialize there.
                PersistencePath = folderProvider.InternalDatabaseFolder().Path + DB_NAME;
                ObjDataPersistence.PersistencePath = PersistencePath;
                // An exception from this second Initialize is not caught here; the finally block
                // still records the path, then the exception reaches the caller.
                ObjDataPersistence.Initialize(DataMigration.MODEL_VERSION, DataMigrationUpdates, false);
            }
            finally
            {
                // Runs on every path, so the setting records the attempted path even when opening
                // failed.
                Settings.HydraDBPath = PersistencePath;
            }
        }

        /// <summary>
        /// Registers the Pluto models, opens PlutoDB.db3, then loads the device reference data from
        /// JSON. Several models share one access class, for example the onboard input and output
        /// models.
        /// </summary>
        void IStartUp.PlutoInitializePersistance()
        {
            // Pluto tables go through PersistenceInstance, a separate property from the Hydra one
            // above.
            DataPersistence persistence = DataPersistence.PersistenceInstance;
            IFolderProvider folderProvider = DependencyService.Get<IFolderProvider>();
            // Each call names a model and the access class that serves it, so one access class can
            // be given to several models.
            persistence.RegisterModelAccess(typeof(UserModel), typeof(UserRegAccess));
            persistence.RegisterModelAccess(typeof(SiteModel), typeof(SiteDataAccess));
            persistence.RegisterModelAccess(typeof(PanelModel), typeof(PanelDataAccess));
            persistence.RegisterModelAccess(typeof(TimerModel), typeof(TimerDataAccess));
            persistence.RegisterModelAccess(typeof(LoopModel), typeof(LoopDataAccess));
            persistence.RegisterModelAccess(typeof(DetectorsModel), typeof(DetectorsDataAccess));
            persistence.RegisterModelAccess(typeof(ModulesModel), typeof(ModulesDataAccess));
            persistence.RegisterModelAccess(typeof(ZoneModel), typeof(ZoneDataAccess));
            persistence.RegisterModelAccess(typeof(ProgZoneMapModel), typeof(ProgZoneDataAccess));
            persistence.RegisterModelAccess(typeof(ProgZoneTypesModel), typeof(ProgZoneTypesDataAccess));
            // DevicesMasterDefaultsAccess is registered for six master or defaults models, here
            // and below, including the relay card master.
            persistence.RegisterModelAccess(typeof(OnBoardIOMasterDefaultsModel), typeof(DevicesMasterDefaultsAccess));
            persistence.RegisterModelAccess(typeof(OnboardInputModel), typeof(OnBoardIODataAccess));
            persistence.RegisterModelAccess(typeof(OnboardOutputModel), typeof(OnBoardIODataAccess));
            persistence.RegisterModelAccess(typeof(OnBoardInputMasterModel), typeof(DevicesMasterDefaultsAccess));
            persistence.RegisterModelAccess(typeof(OnBoardOutputMasterModel), typeof(DevicesMasterDefaultsAccess));
            persistence.RegisterModelAccess(typeof(ModuleMDefaultsModel), typeof(DevicesMasterDefaultsAccess));
            persistence.RegisterModelAccess(typeof(DetectorMDefaultsModel), typeof(DevicesMasterDefaultsAccess));
            persistence.RegisterModelAccess(typeof(DeviceTypesModel), typeof(DeviceTypesDataAccess));
            persistence.RegisterModelAccess(typeof(PlutoEventDetails), typeof(PlutoEventDetailsDataAccess));
            // Fan control events and fan control settings share FanControlDataAccess.
            persistence.RegisterModelAccess(typeof(FanControlEventModel), typeof(FanControlDataAccess));
            persistence.RegisterModelAccess(typeof(FanControlModel), typeof(FanControlDataAccess));
            // The logic zone and its input and output models all use LogicZoneDataAccess.
            persistence.RegisterModelAccess(typeof(LogicZoneModel), typeof(LogicZoneDataAccess));
            persistence.RegisterModelAccess(typeof(LogicZoneInputModel), typeof(LogicZoneDataAccess));
            persistence.RegisterModelAccess(typeof(LogicZoneOutputModel), typeof(LogicZoneDataAccess));
            persistence.RegisterModelAccess(typeof(RelayCardMasterModel), typeof(DevicesMasterDefaultsAccess));
            persistence.RegisterModelAccess(typeof(RelayModel), typeof(RelayDataAccess));

            // As in the Hydra setup, this starts empty, so the check below always chooses the
            // internal database folder.
            string PersistencePath = string.Empty;
            string DB_NAME = "/PlutoDB.db3";
            try
            {
                if (string.IsNullOrWhiteSpace(PersistencePath))
                {
                    PersistencePath = folderProvider.InternalDatabaseFolder().Path + DB_NAME;
                }
                // A PlutoDB.db3 left in the older database folder is moved into the internal
                // folder before the existence check that decides migrations, so a moved file
                // counts as existing.
                string appDBPath = folderProvider.DatabaseFolder().Path + DB_NAME;
                IFileService fileService = DependencyService.Get<IFileService>();
                if (fileService.FileExistsAtPath(appDBPath))
                {
                    fileService.MoveFile(appDBPath, PersistencePath);
                }
                // Migration scripts are supplied only when a database file already exists. A newly
                // created database is built at the current version, so no upgrades are applied.
                Dictionary<int, string> DataMigrationUpdates = fileService.FileExistsAtPath(PersistencePath) ? Honeywell.EVVOTRO.Tools.PlutoModels.Access.Migration.DataMigration.GetUpdates() : new Dictionary<int, string>();
                // The path must be set before Initialize, which opens the database at this
                // location.
                persistence.PersistencePath = PersistencePath;
                // The reader is created before Initialize but is only used once the tables exist.
                ReadJSONToModel JSONReader = new ReadJSONToModel();
                // The reference data loads only after Initialize succeeds, because it needs the
                // tables to exist.
                persistence.Initialize(Honeywell.EVVOTRO.Tools.PlutoModels.Access.Migration.DataMigration.MODEL_VERSION, DataMigrationUpdates, true);
                // Reference data loads in a fixed order: detectors, modules, onboard inputs,
                // onboard outputs, relay cards, then fan control events. An exception partway
                // through skips the remaining sets and triggers the retry, which loads all six
                // again.
                persistence.LoadMasterdata(JSONReader.GetDetectorsMaster());
                persistence.LoadMasterdata(JSONReader.GetModulesMaster());
                persistence.LoadMasterdata(JSONReader.GetOnBoardInputMaster());
                persistence.LoadMasterdata(JSONReader.GetOnBoardOutputMaster());
                persistence.LoadMasterdata(JSONReader.GetRelayCardMaster());
                persistence.LoadMasterdata(JSONReader.GetFanControlEventsMaster());
            }
            catch (Exception ex)
            {
                // The exception may come from moving the file, Initialize or any reference-data
                // load; all are handled the same way.
                DependencyService.Get<ILogger>().Error("LoadSetup", "First attempt to initialize persistence failed with exception: " + ex.Message + "\nStack trace: " + ex.StackTrace);
                DependencyService.Get<ILogger>().Error("LoadSetup", "Trying to initialize persistance in the internal memory");
                // Same internal path as the try block; the retry does not attempt the move from
                // the older folder.
                PersistencePath = folderProvider.InternalDatabaseFolder().Path + DB_NAME;
                IFileService fileService = DependencyService.Get<IFileService>();
                // The existence check is repeated rather than reused, so the choice of migration
                // scripts reflects whatever file is at the path when the retry starts.
                Dictionary<int, string> DataMigrationUpdates = fileService.FileExistsAtPath(PersistencePath) ? Honeywell.EVVOTRO.Tools.PlutoModels.Access.Migration.DataMigration.GetUpdates() : new Dictionary<int, string>();
                persistence.PersistencePath = PersistencePath;
                ReadJSONToModel JSONReader = new ReadJSONToModel();
                // A failure in this retry, including any reference-data load below, is not caught;
                // the finally block sets PlutoDBPath and the exception reaches the caller.
                persistence.Initialize(Honeywell.EVVOTRO.Tools.PlutoModels.Access.Migration.DataMigration.MODEL_VERSION, DataMigrationUpdates, true);
                persistence.LoadMasterdata(JSONReader.GetDetectorsMaster());
                persistence.LoadMasterdata(JSONReader.GetModulesMaster());
                persistence.LoadMasterdata(JSONReader.GetOnBoardInputMaster());
                persistence.LoadMasterdata(JSONReader.GetOnBoardOutputMaster());
                persistence.LoadMasterdata(JSONReader.GetRelayCardMaster());
                persistence.LoadMasterdata(JSONReader.GetFanControlEventsMaster());
            }
            finally
            {
                // Runs even after a failure, so PlutoDBPath is set whether or not the database
                // opened.
                Settings.PlutoDBPath = PersistencePath;
            }
        }
    }
}
