// Part of the start (stubs/Phone): a new process of the app on the phone stand-in. On a phone
// each start after the app has ended is a new process; here the app's assemblies stay loaded, so
// what a process keeps in static fields is set back as a new process finds it.
using System.Collections;
using System.Reflection;
using Android.App;
using Android.Bluetooth;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.Logger;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model.CommandModels;
using Xamarin.Forms;

namespace Phone
{
    public static class AppProcess
    {
        static readonly FieldInfo PlutoStore = typeof(DataPersistence).GetField("_Plutoinstance", BindingFlags.NonPublic | BindingFlags.Static);

        static readonly FieldInfo Loggers = typeof(CustomLogger).Assembly.GetType("Honeywell.EVVOTRO.Tools.Logger.LoggerFactory").GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);

        static readonly FieldInfo AppConfigRead = typeof(PCLAppConfig.ConfigurationManager).GetField("initialised", BindingFlags.NonPublic | BindingFlags.Static);

        static readonly FieldInfo Services = typeof(DependencyService).GetField("DependencyImplementations", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>
        /// The phone with its storage under storageRoot, the BLE library loaded and the devices
        /// in range, and no process of the app running: the one before is ended. The Pluto
        /// store, whose models LoadSetup registers once per process, starts out empty; app.config
        /// is read again, the loggers and the services DependencyService made are made anew, no
        /// view model of an earlier process listens for messages, and no Pluto session of an
        /// earlier process is remembered.
        /// </summary>
        public static void Start(string storageRoot, params IRemoteDevice[] inRange)
        {
            PlutoStore.SetValue(null, null);
            Loggers.SetValue(null, null);
            AppConfigRead.SetValue(null, false);
            PlutoLicenseSetting.IsEncryptionSupported = false;
            VerifySessionIdModel.IsSessionIdAuthenticated = false;
            typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            foreach (var service in ((IDictionary)Services.GetValue(null)).Values)
                service?.GetType().GetProperty("GlobalInstance", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(service, null);
            AndroidHost.Start(storageRoot);
            BleLibrary.Library.Register();
            foreach (var device in inRange)
                AndroidHost.PutInRange(device);
        }
    }
}
