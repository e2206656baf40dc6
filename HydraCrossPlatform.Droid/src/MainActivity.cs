using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using BraneRen.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Honeywell.EVVOTRO.Tools.Logger;
using Honeywell.EVVOTRO.Tools.Logger.Droid.DependencyServices;
using Honeywell.EVVOTRO.Tools.PlutoComlayer;
using HydraCrossPlatform.Droid.Activities;
using HydraCrossPlatform.Droid.DependencyServices;
using HydraCrossPlatform.Helpers;
using HydraCrossPlatform.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

// The platform's services, found by DependencyService once per process, so that SplashActivity's
// checks and start-up steps have them before this activity runs.
[assembly: Dependency(typeof(SmartConfigLogger))]
[assembly: Dependency(typeof(DroidLogger))]
[assembly: Dependency(typeof(LoadSetup))]
[assembly: Dependency(typeof(FolderProvider))]
[assembly: Dependency(typeof(RequirementsService))]
[assembly: Dependency(typeof(DeviceInfoService))]
[assembly: Dependency(typeof(FileService))]
[assembly: Dependency(typeof(AcrDialogExtension))]
[assembly: Dependency(typeof(NativePopup))]
[assembly: Dependency(typeof(NativeSnackBarPopup))]
[assembly: Dependency(typeof(ShareDialog))]
[assembly: Dependency(typeof(BaseUrl))]
[assembly: Dependency(typeof(LogExporter))]
[assembly: Dependency(typeof(FilePicker))]
[assembly: Dependency(typeof(ExportImportConfigFilesClass))]
namespace HydraCrossPlatform.Droid
{
    /// <summary>
    /// Hosts the Xamarin.Forms app. SplashActivity starts it once the stores are open, with the
    /// extras hasUser and licenseAccepted that choose the first page.
    /// </summary>
    [Activity(Theme = "@style/MainTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Bootstrapper.Instance.InitialSetup(this, bundle);

            // Pluto's communicator is the default, for the calls that name none; Hydra's is asked
            // for by name.
            DeviceCommunicator.DeviceCommInstance.Initialize(new Dictionary<string, object>
            {
                { DeviceCommunicator.COMMUNICATOR_USED, PlutoBluetoothCommunicator.COMMUNICATOR_NAME },
                { PlutoBluetoothCommunicator.COMMUNICATOR_NAME, PlutoBluetoothCommunicator.PlutoBluetoothCommunicatorInstance },
                { ZenrerioBluetoothCommunicator.COMMUNICATOR_NAME, ZenrerioBluetoothCommunicator.ZenrerioBluetoothCommunicatorInstance },
            });
            DeviceCommunicator.DeviceCommInstance.IsLogging = Settings.LoggerEnabled;

            LoadApplication(new App(Intent.GetBooleanExtra("hasUser", false), Intent.GetBooleanExtra("licenseAccepted", false)));
        }
    }
}
