/*
 * Prepares the Android app at startup in two stages through one shared instance. InitialSetup
 * brings up Xamarin.Forms, the dialog library and the unhandled-exception hook, loads app.config
 * settings and registers native dependency services. StorageAndLogsSetup then trims old
 * communication logs and configures the logger and exception handler from one config dictionary.
 * It then registers data model and access types with the persistence singleton and opens the
 * database. FullSetup runs the stages in that order, because the second stage reads the settings
 * loaded by the first. If the database fails to open, it retries in internal storage and saves the
 * last path it tried to Settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Droid.DependencyService;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native;
using Honeywell.EVVOTRO.Tools.Logger;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using HydraCrossPlatform.Droid.DependencyServices;
using Acr.UserDialogs;
using PCLAppConfig;
using XamStorage;
using Xamarin.Forms;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using HydraCrossPlatform.ViewModels.Base;
using HydraCrossPlatform.Helpers;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.JobSite;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.PanelAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.LoopAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.DeviceAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.ZoneAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.GeneralOptions;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.QuickConfigAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.PatternAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.CommissioningProfileAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.Migration;

namespace HydraCrossPlatform.Droid.Activities
{
    public class Bootstrapper
    {
		/// <summary>
		/// Created once when the class is first used; every caller of Instance gets this same
		/// object.
		/// </summary>
		private static readonly Bootstrapper _instance =
			new Bootstrapper();

		public static Bootstrapper Instance
		{
			get { return _instance; }
		}
        /// <summary>
        /// Must run before StorageAndLogsSetup, which reads ConfigurationManager.AppSettings loaded
        /// here.
        /// </summary>
        public void InitialSetup(Activity activity, Bundle bundle)
        {
            Xamarin.Forms.Forms.Init(activity, bundle);

			// Unhandled Android exceptions are appended to a crash file by the handler below.
			AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironment_UnhandledExceptionRaiser;

			UserDialogs.Init(activity);

			Assembly assembly = typeof(Bootstrapper).GetTypeInfo().Assembly;
			// Settings come from app.config embedded in this assembly. A
			// TypeInitializationException is logged as a repeat initialization, and startup goes
			// on.
			try
			{
				ConfigurationManager.Initialise(assembly.GetManifestResourceStream("HydraCrossPlatform.Droid.app.config"));
			}
			catch (TypeInitializationException e)
            {
				//Logger is intialized much later in the application cycle
				//using Xamarin.Forms.DependencyService as a temporary workaround
				DependencyService.Get<ILogger>().Error("BootStrapper", "ConfigurationManager initialized twice: " + e.StackTrace);
			}

			DependencyService.Register<NativeCommandImplementor, NativeCommandImplementor>();
            DependencyService.Register<IGetNativeResources, GetNativeResources>();

			ViewModelLocator.Instance.WarmUpLocator();
        }

        public void StorageAndLogsSetup()
        {
			try
			{
				// A missing setting falls back to "10", and a blank one leaves maxLogFile at 10. A
				// value such as "25" keeps the 25 newest files. A non-numeric value makes
				// int.Parse throw, which the outer catch reports and rethrows.
				string _maxCommunicationLogFiles = ConfigurationManager.AppSettings["maxCommunicationLogFiles"] ?? "10";
				var maxLogFile = 10;
				if(!string.IsNullOrWhiteSpace(_maxCommunicationLogFiles))
				{
					maxLogFile = int.Parse(_maxCommunicationLogFiles);
				}

				PurgeLogs(maxLogFile);
				var sLogfolderPath = DependencyService.Get<IFolderProvider>().AppFolder().Path;

				//LoggerInitialization
				Dictionary<string, object> config = new Dictionary<string, object>();
				// The same dictionary is handed to ExceptionHandler further down, so both share
				// these keys.
				config.Add(LoggerConstants.SERVICE_URL_KEY, ConfigurationManager.AppSettings["logServiceUrl"]);
				config.Add(LoggerConstants.LOGGER_PERSISTANCE_NAME, "Logs.db3");
				config.Add(LoggerConstants.ENABLED, Settings.LoggerEnabled);
				config.Add(LoggerConstants.LOGGER_PERSISTANCE_PATH, sLogfolderPath);

				// Initialize comes first so that applicationId and the first Info entry go to the
				// configured logger.
				DependencyService.Get<ILogger>().Initialize(config);
				DependencyService.Get<ILogger>().applicationId = "SmartConfig";
				DependencyService.Get<ILogger>().Info("MainActivity", "Started");

				//ExceptionHandlerInitialization
				ExceptionHandler.ExceptionHandlerInstance.initialize(config);

				//DataPersistenceInitialise
				var persistenceSingletoneInstance = DataPersistence.HydraPersistenceInstance;
				var sFolder = DependencyService.Get<IFolderProvider>();
				// Models and access types must be registered before Initialize, which also
				// receives the model version and the migration updates.
				persistenceSingletoneInstance.AddDataModel(typeof(MasterDeviceTypes));
				persistenceSingletoneInstance.AddDataModel(typeof(JobSiteModel));
				persistenceSingletoneInstance.AddDataModel(typeof(PanelDetailsModel));
				persistenceSingletoneInstance.AddDataModel(typeof(GeneralOptionsDataModel));
				persistenceSingletoneInstance.AddDataModel(typeof(LoopDetailsModel));
				persistenceSingletoneInstance.AddDataModel(typeof(DeviceDetailModel));
				persistenceSingletoneInstance.AddDataModel(typeof(ZoneDetailsModel));
				persistenceSingletoneInstance.AddDataModel(typeof(PatternDetailsModel));
				persistenceSingletoneInstance.AddDataModel(typeof(DetectionTimerDetailsModel));
				persistenceSingletoneInstance.AddDataModel(typeof(PatternZoneMapping));

				persistenceSingletoneInstance.AddDataAccess(typeof(MasterDeviceTypeAccess));
				persistenceSingletoneInstance.AddDataAccess(typeof(JobSiteAccess));
				persistenceSingletoneInstance.AddDataAccess(typeof(PanelAccess));
				persistenceSingletoneInstance.AddDataAccess(typeof(GeneralOptionsAccess));
				persistenceSingletoneInstance.AddDataAccess(typeof(LoopAccess));
				persistenceSingletoneInstance.AddDataAccess(typeof(ZoneAccess));
				persistenceSingletoneInstance.AddDataAccess(typeof(DeviceAccess));
				persistenceSingletoneInstance.AddDataAccess(typeof(ZoneAccess));
				persistenceSingletoneInstance.AddDataAccess(typeof(QuickConfigAccess));
				persistenceSingletoneInstance.AddDataAccess(typeof(PatternZoneAccess));
				persistenceSingletoneInstance.AddDataAccess(typeof(PatternDeviceAccess));
				persistenceSingletoneInstance.AddDataAccess(typeof(CommissioningProfileAccess));
				persistenceSingletoneInstance.AddDataAccess(typeof(DetectionTimerAccessModel));
				// Fetched once and reused by both initialization attempts.
				var DataMigrationDict = DataMigration.GetUpdates();

				var sDBPath = Settings.HydraDBPath;
				var sDBFileName = "/HydraDB.db3";

				// A path saved by an earlier run takes priority. Otherwise the database goes in
				// DatabaseFolder, so a folder "/data/app" gives "/data/app/HydraDB.db3".
				if (string.IsNullOrWhiteSpace(sDBPath))
				{
					sDBPath = sFolder.DatabaseFolder().Path + sDBFileName;
				}

				// If opening at the first path fails, one retry is made in internal storage. A
				// second failure propagates to the outer catch.
				try
				{
					persistenceSingletoneInstance.PersistencePath =sDBPath;
					persistenceSingletoneInstance.Initialize(DataMigration.MODEL_VERSION, DataMigrationDict, false);
				}
				catch (Exception e)
				{
					DependencyService.Get<ILogger>().Error("Bootstrapper", "First attempt to initialize persistence failed with exception: "
						+ e.Message + "\nStack trace: " + e.StackTrace);

					DependencyService.Get<ILogger>().Error("Bootstrapper",
						"Trying to initialize persistance in the internal memory");
					sDBPath = sFolder.InternalDatabaseFolder().Path + sDBFileName;

					persistenceSingletoneInstance.PersistencePath = sDBPath;
					persistenceSingletoneInstance.Initialize(DataMigration.MODEL_VERSION, DataMigrationDict, false);
				}
				finally
				{
					// Runs whether or not the retry succeeded, so Settings keeps the last path
					// tried and the next start begins there.
					Settings.HydraDBPath = sDBPath;
				}
			}
			catch (Exception ex)
			{
				// Wraps the failure as UNKNOWN_ERROR for the exception handler, then rethrows the
				// original so startup still fails.
				var error = new Error();
				error.Data = ex;
				error.ErrorCode = ErrorCode.UNKNOWN_ERROR;
				ExceptionHandler.ExceptionHandlerInstance.handleException("Bootstrapper.Initialize", error);
				throw;
			}
        }

		public void FullSetup(Activity activity, Bundle bundle)
		{
			InitialSetup(activity, bundle);
			StorageAndLogsSetup();
		}

		/// <summary>
		/// Counts files through the storage API first. Only when there are more than maxFileCount
		/// does it list them from disk, newest first by creation time, and delete the rest. For
		/// example, 13 files with a limit of 10 delete the 3 oldest. A null list deletes nothing.
		/// </summary>
		private async Task PurgeLogs(int maxFileCount)
		{
			IFolder commLogFolder = DependencyService.Get<IFolderProvider>().CommunicationLogsFolder();
			IList<IFile> commLogFiles = await commLogFolder.GetFilesAsync();
			if (commLogFiles != null && commLogFiles.Count > maxFileCount)
			{
				var appDirFiles = new DirectoryInfo(commLogFolder.Path).GetFiles().OrderByDescending(p => p.CreationTime).ToArray();

				int Count = 0;
				foreach (FileInfo file in appDirFiles)
				{
					// Post-increment compares before counting, so positions 0 to maxFileCount-1
					// are kept.
					if (Count++ >= maxFileCount)
						file.Delete();
				}
			}
		}

        /// <summary>
        /// Appends the exception's stack trace, source and target site to a text file under a Logs
        /// folder. Any failure inside goes only to the Android log, so the handler itself does not
        /// throw.
        /// </summary>
        private void AndroidEnvironment_UnhandledExceptionRaiser(object sender, RaiseThrowableEventArgs args)
		{
			try
			{
                Exception e = args.Exception;
                String fileName = "Hydra_Log_UHE.txt";

                Error error = null;
                String loggerPath = Xamarin.Forms.DependencyService.Get<IGetNativeResources>()
                                                            .GetResource<String>(ResourceName.APPLICATION_FOLDER_PATH, out error);

                if (error != null)
                {
                    // Used when the application folder cannot be resolved; this fallback ends in a
                    // slash.
                    loggerPath = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + "/.Hydra/";
                }

                // Appended without a separator, so the resolved folder path needs a trailing
                // slash.
                loggerPath = loggerPath + "Logs";

                // Does nothing if the folder already exists.
                System.IO.Directory.CreateDirectory(loggerPath);

                // Opened in append mode, so each crash adds a block whose header carries a
                // DateTime.Now.ToFileTimeUtc() timestamp.
                using (var outStream = new StreamWriter(System.IO.Path.Combine(loggerPath, fileName), true))
                {
                    outStream.WriteLine("******e.InnerException************" + DateTime.Now.ToFileTimeUtc().ToString() + "**************e.InnerException***************");
                    outStream.WriteLine("****************************e.StackTrace**********************************");
                    outStream.WriteLine(e.StackTrace);
                    outStream.WriteLine("****************************e.Source**************************************");
                    outStream.WriteLine(e.Source);
                    outStream.WriteLine("****************************e.TargetSite**********************************");
                    outStream.WriteLine(e.TargetSite);
                }
            }
			catch (Exception e)
			{
				Log.Error("UnhandledException_AppRestart", e.ToString());
			}
		}
	}
}
