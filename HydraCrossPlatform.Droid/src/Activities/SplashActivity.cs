/*
 * Runs the launcher screen's start-up sequence: it sets up Xamarin.Forms, dialogs, configuration
 * and dependency services, then drives a queue of checks before opening MainActivity. The queue
 * holds, in order, permission acquisition, a fatal free-space check, a non-fatal battery check and
 * the hand-off. Each step starts the next by dequeuing it only once it has passed, so a step that
 * waits on a permission prompt or a dialog pauses the whole chain until its callback resumes it.
 * The hand-off initialises logging and both persistence stores, trims communication logs, updates
 * or migrates stored user and site data, and starts MainActivity with user and license flags. A
 * handler for unhandled Android exceptions appends their details to a log file while the activity
 * is alive.
 */
#region Namespace declaration

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Views;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Droid.DependencyService;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.JobSite;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.PanelAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.UserAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using HydraCrossPlatform.DependencyServices;
using HydraCrossPlatform.Droid.DependencyServices;
using HydraCrossPlatform.Helpers;
using HydraCrossPlatform.Services.Interfaces;
using HydraCrossPlatform.ViewModels.Base;
using PCLAppConfig;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using System.IO;

#endregion

namespace HydraCrossPlatform.Droid.Activities
{
    /// <summary>
    /// MainLauncher makes this the entry activity opened from the launcher, shown with the splash
    /// theme and locked to portrait.
    /// </summary>
    [Activity(Label = "SmartConfig", Icon = "@mipmap/icon", Theme = "@style/Theme.Splash", MainLauncher = true,
        Exported = true, ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashActivity : FormsAppCompatActivity
    {
        #region Members
        /// <summary>
        /// Request code passed to every permission request; OnRequestPermissionsResult ignores
        /// results that carry any other code.
        /// </summary>
        const int RequestBasicPermissions = 100;
        const string DbPathKey = "DB_PATH_KEY";
        /// <summary>
        /// Root view of the splash layout, used as the Snackbar anchor when a permission rationale
        /// is shown.
        /// </summary>
        private Android.Views.View layout;
        /// <summary>
        /// Maps each required permission to whether it is currently granted; AcquirePermissions and
        /// OnRequestPermissionsResult keep it current, and the app closes if any value is still
        /// false after a request.
        /// </summary>
        private readonly Dictionary<string, bool> _permissions;
        /// <summary>
        /// Pending start-up steps. Each step dequeues and invokes its successor itself, so enqueue
        /// order in OnCreate is run order, and a step that does not pass never dequeues the next
        /// one.
        /// </summary>
        private readonly Queue<Action> _validations;
        #endregion

        #region Constructor
        public SplashActivity()
        {
            // All six start as false; AcquirePermissions overwrites them with the real grant state
            // before any request is made.
            _permissions = new Dictionary<string, bool>
            {
                { Android.Manifest.Permission.ReadExternalStorage, false },
                { Android.Manifest.Permission.WriteExternalStorage, false },
                { Android.Manifest.Permission.Bluetooth, false },
                { Android.Manifest.Permission.BluetoothAdmin, false },
                { Android.Manifest.Permission.AccessCoarseLocation, false },
                { Android.Manifest.Permission.AccessFineLocation, false}
            };
            _validations = new Queue<Action>();
        }
        #endregion

        #region Overridden Methods

        #region Oncreate
        /// <summary>
        /// Synchronous set-up happens here on the UI thread, then configuration loading and the
        /// check queue run in a background task; the steps post back to the main thread wherever
        /// they touch UI.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                // Forms must be initialised before Forms.Context and DependencyService are used by
                // the later steps and dialogs.
                Forms.Init(this, bundle);
                // This instance's crash logger stays attached only until OnDestroy removes it.
                AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironment_UnhandledExceptionRaiser;

                SetContentView(Resource.Layout.activity_splash);
                layout = FindViewById(Resource.Id.splash_layout);

                // The embedded app.config resource is read from this assembly inside the
                // background task below.
                Assembly assembly = typeof(SplashActivity).GetTypeInfo().Assembly;
                DependencyService.Register<NativeCommandImplementor, NativeCommandImplementor>();
                DependencyService.Register<IGetNativeResources, Droid.DependencyServices.GetNativeResources>();

                //Global dialog
                Acr.UserDialogs.UserDialogs.Init(this);
                // The start-up steps name the app folder after the app, read through the current activity.
                Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(this, bundle);

                // The first queued step is invoked on this pool thread; AcquirePermissions then
                // posts its UI work to the main thread.
                Task.Run(() =>
                {
                    try
                    {
                        // Loads settings from the embedded resource; InvokeMainActivity later
                        // reads maxCommunicationLogFiles from these settings.
                        ConfigurationManager.Initialise(assembly.GetManifestResourceStream("HydraCrossPlatform.Droid.app.config"));
                    }
                    catch (TypeInitializationException e)
                    {
                        //Fix duplicate ConfigurationManager initialization.
                        DependencyService.Get<ILogger>().Error(nameof(SplashActivity), $"ConfigurationManager initialized twice: {e.StackTrace}");
                    }

                    // Each entry pairs a threshold string from IRequirementsService with the
                    // device's current reading; CheckRequirement compares them, and Fatal decides
                    // whether a shortfall closes the app or only warns. The free-space Message has
                    // a {0} slot for the required value.
                    var requirements = new[]
                    {
                        new RequirementData
                        {
                            Type = RequirementType.FreeSpace,
                            Message = "There is not enough free space on the current device. " +
                                      "The minimum required space is {0} megabytes. " +
                                      "Please cleanup required space.\n The application will be closed.",
                            Title = "Insufficient free space",
                            Requirement = DependencyService.Get<IRequirementsService>().GetRequirement(RequirementType.FreeSpace),
                            Value = DependencyService.Get<IDeviceInfoService>().GetFreeSpace(),
                            Fatal = true
                        },
                        new RequirementData
                        {
                            Type = RequirementType.BatteryChargePercent,
                            Message = "The battery charge is low. Please charge you device.",
                            Title = "The battery charge is low",
                            Requirement = DependencyService.Get<IRequirementsService>().GetRequirement(RequirementType.BatteryChargePercent),
                            Value = DependencyService.Get<IDeviceInfoService>().GetBattetyChargePercent(),
                            Fatal = false
                        }
                    };

                    // Order matters: permissions first, then free space, then battery, and finally
                    // the hand-off, which is marshalled to the main thread because it starts an
                    // activity.
                    _validations.Enqueue(() => AcquirePermissions());
                    _validations.Enqueue(() => CheckRequirement(requirements[0]));
                    _validations.Enqueue(() => CheckRequirement(requirements[1]));
                    _validations.Enqueue(() =>
                    {
                        Device.BeginInvokeOnMainThread(async () => await InvokeMainActivity());
                    });
                    // Starts the chain; every later step is dequeued by the step before it or by a
                    // dialog or permission callback.
                    _validations.Dequeue().Invoke();

                });

            }
            catch(Exception e)
            {
                DependencyService.Get<ILogger>().Error(nameof(SplashActivity), $"OnCreate exception: {e.StackTrace}");
            }
        }
        #endregion

        protected override void OnDestroy()
        {
            AndroidEnvironment.UnhandledExceptionRaiser -= AndroidEnvironment_UnhandledExceptionRaiser;
            base.OnDestroy();
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Check the required permissions and aquare the missing ones.
        /// </summary>
        private void AcquirePermissions()
        {
            Android.Util.Log.Info(nameof(SplashActivity), "Asking permissions start");

            //Check if all permissions are already granted.
            var status = true;
            // Keys are copied to an array because the loop writes back into the same dictionary
            // while iterating.
            foreach (var permission in _permissions.Keys.ToArray())
            {
                _permissions[permission] = CheckSelfPermissionCross(permission);
                status &= CheckSelfPermissionCross(permission);
            }

            // Snackbars, permission prompts and the next step's dialogs need the main thread, so
            // the decision is posted there.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (!status)
                {
                    // If Android advises a rationale for any permission, an indefinite Snackbar
                    // appears and the request is made only when OK is tapped; otherwise the
                    // missing permissions are requested at once. Both paths end in
                    // OnRequestPermissionsResult, which continues the chain.
                    if (_permissions.Keys.Any(p => ShouldShowRequestPermissionRationaleCross(p)))
                    {
                        var snackbar = Snackbar.Make(
                            layout,
                            "Application needs permission to access external storage and bluetooth",
                            Snackbar.LengthIndefinite)
                            .SetAction("OK", v =>
                            {
                                //Request unreseted permissions.
                                RequestPermissionsCross(_permissions.Keys.Where(p => !_permissions[p]).ToArray());
                            });
                        snackbar.View.SetBackground(Resources.GetDrawable(Resource.Drawable.message_warning_border));
                        snackbar.Show();
                    }
                    else
                    {
                        //Request unreseted permissions.
                        RequestPermissionsCross(_permissions.Keys.Where(p => !_permissions[p]).ToArray());
                    }
                }
                else
                {
                    //Execute next validation step.
                    _validations.Dequeue().Invoke();
                }
            });
            // Logged before the posted block runs, so this marks the end of the check, not of the
            // permission flow.
            Android.Util.Log.Info(nameof(SplashActivity), "Asking permissions end");
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Compares a device reading with its threshold and either continues the queue or shows a
        /// blocking dialog. A reading at or above the threshold passes. Example: threshold "20"
        /// with a reading of 15 on the non-fatal battery check shows a warning and continues after
        /// OK; the same shortfall on the fatal free-space check closes the app. The result is false
        /// only for a fatal shortfall, and the queue lambdas discard it.
        /// </summary>
        private bool CheckRequirement(RequirementData requirement)
        {
            var result = true;
            if (int.TryParse(requirement.Requirement, out var requiredValue))
            {
                if (requirement.Value < requiredValue)
                {
                    result &= !requirement.Fatal;
                    using (var dialog = new AlertDialog.Builder(new ContextThemeWrapper(Forms.Context, Resource.Style.AppTheme_Dialog)))
                    {
                        dialog.SetTitle(requirement.Title);
                        // Fills {0} with the parsed threshold; the battery message has no
                        // placeholder, so it is shown unchanged.
                        dialog.SetMessage(string.Format(requirement.Message, requiredValue));
                        // Not cancelable, so the only way forward is OK, which either closes the
                        // app or runs the next step.
                        dialog.SetCancelable(false);
                        dialog.SetPositiveButton("OK", (s, p) =>
                        {
                            if (requirement.Fatal)
                            {
                                DependencyService.Get<ICloseApplication>().CloseApp();
                            }
                            else
                            {
                                _validations.Dequeue().Invoke();
                            }
                        });
                        dialog.Show();
                    }
                }
                else
                {
                    result &= result;
                    _validations.Dequeue().Invoke();
                }
            }
            else
            {
                result &= result;
                // A threshold that does not parse as an int, including a null or empty one, skips
                // the check and continues.
                _validations.Dequeue().Invoke();
            }
            return result;
        }

        /// <summary>
        /// Check if <paramref name="permission"/> is already granted to app.
        /// </summary>
        /// <param name="permission">Name of the permission.</param>
        /// <returns>true if <paramref name="permission"/> is already granted, othervise false.</returns>
        private bool CheckSelfPermissionCross(string permission)
        {
            // Below API 23 the support-library ContextCompat call is used; from 23 on, the
            // activity's own runtime-permission method.
            if ((int)Android.OS.Build.VERSION.SdkInt < (int)BuildVersionCodes.M)
            {
                return ContextCompat.CheckSelfPermission(this, permission) == Permission.Granted;
            }
            return CheckSelfPermission(permission) == Permission.Granted;
        }

        /// <summary>
        /// Determines whether [should show request permission rationale cross] [the specified permission].
        /// </summary>
        /// <param name="permission">The permission.</param>
        /// <returns>
        ///   <c>true</c> if [should show request permission rationale cross] [the specified permission]; otherwise, <c>false</c>.
        /// </returns>
        private bool ShouldShowRequestPermissionRationaleCross(string permission)
        {
            // Same API-level split as CheckSelfPermissionCross, here for the rationale hint.
            if ((int)Android.OS.Build.VERSION.SdkInt < (int)BuildVersionCodes.M)
            {
                return ActivityCompat.ShouldShowRequestPermissionRationale(this, permission);
            }
            return ShouldShowRequestPermissionRationale(permission);
        }

        /// <summary>
        /// Requests the permissions cross.
        /// </summary>
        /// <param name="permissions">The permissions.</param>
        private void RequestPermissionsCross(string[] permissions)
        {
            // Both branches pass RequestBasicPermissions so the answer is recognised in
            // OnRequestPermissionsResult.
            if ((int)Android.OS.Build.VERSION.SdkInt < (int)BuildVersionCodes.M)
            {
                ActivityCompat.RequestPermissions(this, permissions, RequestBasicPermissions);
                return;
            }
            RequestPermissions(permissions, RequestBasicPermissions);
        }

        /// <summary>
        /// Callback for requesting permissions.
        /// </summary>
        /// <param name="requestCode">The request code.</param>
        /// <param name="permissions">The permissions.</param>
        /// <param name="grantResults">The grant results.</param>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Results for other request codes are ignored and the chain does not advance.
            if (requestCode == RequestBasicPermissions)
            {
                // permissions and grantResults are parallel arrays; each entry updates the
                // matching dictionary key.
                for (int i = 0; i < permissions.Length; i++)
                {
                    //Reset granted permissions.
                    _permissions[permissions[i]] = grantResults[i] == Permission.Granted;
                }

                //Exit from app if some required permissions were not granted.
                if (_permissions.Values.Any(v => !v))
                {
                    // The dialog cannot be dismissed, and OK closes the app, so start-up ends here
                    // while any permission is denied.
                    using (var dialog = new AlertDialog.Builder(new ContextThemeWrapper(Forms.Context, Resource.Style.AppTheme_Dialog)))
                    {
                        dialog.SetMessage("Application needs requested permissions to work properly.\nPlease grant the required permissions!");
                        dialog.SetCancelable(false);
                        dialog.SetPositiveButton("OK", (s, p) =>
                        {
                            DependencyService.Get<ICloseApplication>().CloseApp();
                        });
                        dialog.Show();
                    }
                }
                else
                {
                    //Execute next validation step.
                    _validations.Dequeue().Invoke();
                }
            }
        }

        /// <summary>
        /// The final step: prepares storage and data, then replaces the task with MainActivity. Any
        /// exception reaches the outer catch and is rethrown, so MainActivity is not started when a
        /// step fails.
        /// </summary>
        private async Task InvokeMainActivity()
        {
            try
            {
                DependencyService.Get<IStartUp>().InitializeLogger();
                try
                {
                    // A failure in either store is reported to ExceptionHandler as DataAccessError
                    // before being rethrown to the outer catch.
                    DependencyService.Get<IStartUp>().HydraInitializePersistance();
                    DependencyService.Get<IStartUp>().PlutoInitializePersistance();
                }
                catch (Exception ex)
                {
                    Error error = new Error();
                    error.Data = ex;
                    error.ErrorCode = ErrorCode.DataAccessError;
                    ExceptionHandler.ExceptionHandlerInstance.handleException(nameof(SplashActivity), error);
                    throw;
                }

                // Registers the same services as OnCreate once more before the view models are
                // warmed up.
                DependencyService.Register<Honeywell.EVVOTRO.Tools.DeviceCommunicator.Droid.DependencyService.NativeCommandImplementor, Honeywell.EVVOTRO.Tools.DeviceCommunicator.Droid.DependencyService.NativeCommandImplementor>();
                DependencyService.Register<IGetNativeResources, Droid.DependencyServices.GetNativeResources>();

                ViewModelLocator.Instance.WarmUpLocator();
                // A missing setting becomes "10", and a blank one keeps the default below; a
                // non-numeric value makes int.Parse throw, which ends start-up in the outer catch.
                var value = ConfigurationManager.AppSettings["maxCommunicationLogFiles"] ?? "10";

                int maxCommunicationLogFiles = 10;

                if (!string.IsNullOrWhiteSpace(value))
                {
                    maxCommunicationLogFiles = int.Parse(value);
                }

                //Purge logs
                await PurgeLogs(maxCommunicationLogFiles);

                // Constructs the mainactivity intent
                var intent = new Intent(this, typeof(MainActivity));
                // Rows from UserRegAccess in PersistenceInstance; a non-empty list means a known
                // user and drives both the usage counter and the hasUser extra.
                var UserInfo =
                    (List<BaseDataModel>) DataPersistence.PersistenceInstance.PerformOperation<UserRegAccess>(
                        typeof(UserRegAccess), BaseDataAccess.GET_ALL);
                if (UserInfo.Count > 0)
                {
                    // Increments NumberofTimeAppUsed on the first user row only, matched by its
                    // Id.
                    DataPersistence.PersistenceInstance.PerformOperation<UserModel>(typeof(UserRegAccess), "UpdatewithUserAccess",((UserModel) UserInfo[0]).NumberofTimeAppUsed + 1, UserInfo[0].Id);
                }
                else
                {
                    // With no user in PersistenceInstance, checks whether HydraPersistenceInstance
                    // has registered users, in which case its job sites may need copying.
                    var UserRegAccess =
                        (List<BaseDataModel>) DataPersistence.HydraPersistenceInstance.PerformOperation<UserRegistrationAccess>(
                            typeof(UserRegistrationAccess), BaseDataAccess.GET_ALL);
                    if (UserRegAccess.Count > 0)
                    {
                        //Pluto site and Hydra job 
                        var JobSiteDatas =
                            (List<BaseDataModel>) DataPersistence.HydraPersistenceInstance.PerformOperation<
                                JobSiteAccess>(typeof(JobSiteAccess), BaseDataAccess.GET_ALL);
                        var PlutoSiteDatas =
                            (List<BaseDataModel>) DataPersistence.PersistenceInstance.PerformOperation<SiteModel>(
                                typeof(SiteDataAccess), "GetAll");
                        // Copying runs only when job sites exist and no SiteModel rows exist yet,
                        // so it does not repeat once any site has been saved.
                        if (JobSiteDatas.Count > 0 && PlutoSiteDatas.Count==0)
                        {
                            foreach (var data in JobSiteDatas)
                            {
                                var jobData = data as JobSiteModel;
                                var plutoSite = new SiteModel();
                                // Each job site becomes one SiteModel with SiteName as label and
                                // ProjectType as site type; SAVE returns the new site id used for
                                // its panels.
                                plutoSite.Label = jobData.SiteName;
                                plutoSite.SiteType = jobData.ProjectType;
                                int siteID = (int) DataPersistence.PersistenceInstance.PerformOperation<SiteModel>(
                                    typeof(SiteDataAccess), BaseDataAccess.SAVE, plutoSite);
                                //jobsite in hydra App
                                var Panels =
                                    (List<BaseDataModel>)
                                    DataPersistence.HydraPersistenceInstance.PerformOperation<PanelAccess>(
                                        typeof(PanelAccess), "GetAllObjectsBasedonID", jobData.Id);
                                // Every panel of that job is given the new site id, so panels
                                // follow their job into the SiteModel records.
                                if (Panels.Count > 0)
                                {
                                    foreach (var panelData in Panels)
                                    {
                                        DataPersistence.HydraPersistenceInstance.PerformOperation<PanelAccess>(
                                            typeof(PanelAccess), "UpdateSiteID", siteID, panelData.Id);
                                    }
                                }

                            }
                        }
                    }
                    //Pluto Site And Hydra jobs
                }
                // hasUser is true only when UserRegAccess already had a row before this launch's
                // update; licenseAccepted comes from Settings.
                intent.PutExtra("hasUser",UserInfo!=null && UserInfo.Count>0);
                intent.PutExtra("licenseAccepted",Settings.IsLicenseAccepted);

                // ClearTask with ClearTop starts MainActivity as the root of a fresh task, which,
                // with Finish below, removes the splash from the back stack.
                intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.ClearTask);

                // Start the mainactivity
                StartActivity(intent);

                // Finish the splash activty so it can't be returned to
                Finish();
            }
            catch (Exception e)
            {
                var error = new Error();
                error.Data = e;
                error.ErrorCode = ErrorCode.UnkonwError;
                throw e;
            }
        }

        /// <summary>
        /// Keeps at most maxFileCount communication log files, deleting the oldest by creation
        /// time. Example: limit 10 with 13 files sorts newest first, keeps positions 0 to 9 and
        /// deletes the three oldest. With 10 or fewer files it returns without touching the folder;
        /// a limit of 0 deletes every file.
        /// </summary>
        private async Task PurgeLogs(int maxFileCount)
        {
            var commLogFolder = DependencyService.Get<IFolderProvider>().CommunicationLogsFolder();
            var logFiles = await commLogFolder.GetFilesAsync();
            // A null listing does not return early, so the directory is then listed and purged
            // directly.
            if (logFiles != null && logFiles.Count <= maxFileCount)
            {
                return;
            }
            // Sorted newest first so the loop below keeps the leading entries.
            var files = new DirectoryInfo(commLogFolder.Path).GetFiles().OrderByDescending(p => p.CreationTime).ToArray();
            //delete all old files
            int count = 0;
            foreach (var file in files)
            {
                // Post-increment: the first maxFileCount files see counts 0 to maxFileCount-1 and
                // are kept; every later one is deleted.
                if (count++ >= maxFileCount)
                {
                    file.Delete();
                }
            }
        }

        /// <summary>
        /// Appends the unhandled exception's stack trace, source and target site to
        /// Hydra_Log_UHE.txt in the Logs folder under the app folder. If resolving
        /// APPLICATION_FOLDER_PATH reports an error, a fixed folder on external storage is used
        /// instead. Any failure while writing goes to the Android log and is not rethrown.
        /// </summary>
        private void AndroidEnvironment_UnhandledExceptionRaiser(object sender, RaiseThrowableEventArgs args)
        {
            try
            {
                var e = args.Exception;
                Error error;
                var path = DependencyService.Get<IGetNativeResources>().GetResource<string>(ResourceName.APPLICATION_FOLDER_PATH, out error);
                if (error != null)
                {
                    path = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + "/.Hydra/";
                }

                // Logs is appended without a separator, so the resolved path must end with one, as
                // the fallback does.
                path = path + "Logs";
                // CreateDirectory does nothing when the folder already exists, so repeated crashes
                // reuse it.
                System.IO.Directory.CreateDirectory(path);
                // true opens the file in append mode, so each exception adds to the same file
                // instead of replacing it.
                using (StreamWriter myStreamWriter = new StreamWriter(Path.Combine(path, "Hydra_Log_UHE.txt"),true))
                {
                    // The header stamps the entry with the current time as a UTC file-time number.
                    myStreamWriter.WriteLine("******e.InnerException************" +
                                             DateTime.Now.ToFileTimeUtc().ToString() + "**************e.InnerException***************");
                    myStreamWriter.WriteLine(
                        "****************************e.StackTrace**********************************");
                    myStreamWriter.WriteLine(e.StackTrace);
                    myStreamWriter.WriteLine(
                        "****************************e.Source**************************************");
                    myStreamWriter.WriteLine(e.Source);
                    myStreamWriter.WriteLine(
                        "****************************e.TargetSite**********************************");
                    myStreamWriter.WriteLine(e.TargetSite);
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.Error("UnhandledException_AppRestart", e.ToString());
            }
        }
        #endregion
    }
}
