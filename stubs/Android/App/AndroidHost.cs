// The host's side of the Android stand-in: what a start program or a test uses to play the phone
// (start it on a storage folder, launch an activity, pump the main thread, read and answer what is
// on screen, put Bluetooth devices in range), and the running activities, services and receivers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Widget;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Plugin.Permissions")]

namespace Android.App
{
    /// <summary>
    /// The phone, seen from the host. Start gives a fresh phone whose storage lives under a folder;
    /// the thread that pumps (RunPending, RunUntil) is the main thread.
    /// </summary>
    public static class AndroidHost
    {
        static readonly object gate = new object();
        static readonly List<AlertDialog> dialogs = new List<AlertDialog>();
        static readonly List<PopupMenu> popupMenus = new List<PopupMenu>();
        static readonly List<Snackbar> snackbars = new List<Snackbar>();
        static readonly List<string> toasts = new List<string>();
        static readonly List<Intent> externalIntents = new List<Intent>();
        static readonly HashSet<string> granted = new HashSet<string>();
        static readonly HashSet<string> denied = new HashSet<string>();
        static readonly string[] dangerous =
        {
            Manifest.Permission.AccessCoarseLocation, Manifest.Permission.AccessFineLocation, Manifest.Permission.Camera,
            Manifest.Permission.ReadExternalStorage, Manifest.Permission.WriteExternalStorage,
        };
        internal static readonly ActivityStack Activities = new ActivityStack();
        internal static readonly ServiceRegistry Services = new ServiceRegistry();
        internal static readonly BroadcastRegistry Broadcasts = new BroadcastRegistry();

        /// <summary>
        /// The folder the phone's storage lives under: sdcard/ (shared storage, with Download/)
        /// and data/files/ (the app's private files; also HOME and SpecialFolder.Personal, as on
        /// Xamarin.Android).
        /// </summary>
        public static string StorageRoot { get; private set; }

        public static string ExternalStoragePath => Path.Combine(StorageRoot, "sdcard");

        public static string DownloadPath => Path.Combine(ExternalStoragePath, Android.OS.Environment.DirectoryDownloads);

        public static string FilesPath => Path.Combine(StorageRoot, "data", "files");

        /// <summary>
        /// Defaults, set by Launch: the launched assembly's name in lower case, and the launched
        /// activity's label.
        /// </summary>
        public static string PackageName { get; set; }

        public static string AppLabel { get; set; }

        public static string VersionName { get; set; } = "1.0";

        public static int VersionCode { get; set; } = 1;

        public static int BatteryPercent { get; set; } = 100;

        /// <summary>
        /// How the user answers a permission request (Allow by default).
        /// </summary>
        public static bool UserAllowsPermissions { get; set; } = true;

        public static bool ProcessKilled { get; private set; }

        /// <summary>
        /// The phone's Bluetooth setting (on at Start). An app's request to turn it on
        /// (BluetoothAdapter.ActionRequestEnable) turns it on when the user allows, as
        /// UserAllowsPermissions says.
        /// </summary>
        public static bool BluetoothOn
        {
            get => Radio.Enabled;
            set => Radio.Enabled = value;
        }

        public static Application App { get; private set; } = new Application();

        /// <summary>
        /// The resumed activity, top of the task.
        /// </summary>
        public static Activity CurrentActivity => Activities.Top;

        /// <summary>
        /// Dialogs on screen, oldest first.
        /// </summary>
        public static IReadOnlyList<AlertDialog> Dialogs => Snapshot(dialogs);

        public static IReadOnlyList<PopupMenu> PopupMenus => Snapshot(popupMenus);

        public static IReadOnlyList<Snackbar> Snackbars => Snapshot(snackbars);

        /// <summary>
        /// Every toast shown since Start, oldest first.
        /// </summary>
        public static IReadOnlyList<string> Toasts => Snapshot(toasts);

        /// <summary>
        /// Intents for other apps (share, mail, dial, view, enable Bluetooth), oldest first.
        /// </summary>
        public static IReadOnlyList<Intent> ExternalIntents => Snapshot(externalIntents);

        /// <summary>
        /// A fresh phone with its storage under storageRoot; nothing is running and nothing is in
        /// range. The calling thread becomes the main thread.
        /// </summary>
        public static void Start(string storageRoot)
        {
            Looper.Main.Clear();
            Activities.Clear();
            Services.Clear();
            Broadcasts.Clear();
            Radio.Reset();
            lock (gate)
            {
                dialogs.Clear();
                popupMenus.Clear();
                snackbars.Clear();
                toasts.Clear();
                externalIntents.Clear();
                granted.Clear();
                denied.Clear();
            }
            ProcessKilled = false;
            PackageName = null;
            AppLabel = null;
            StorageRoot = Path.GetFullPath(storageRoot);
            Directory.CreateDirectory(DownloadPath);
            Directory.CreateDirectory(FilesPath);
            System.Environment.SetEnvironmentVariable("HOME", FilesPath);
            System.Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", FilesPath);
            App = new Application();
            Looper.Main.RunPending();
        }

        /// <summary>
        /// Starts the activity as the launcher does and pumps until it is up; returns the resumed
        /// activity.
        /// </summary>
        public static Activity Launch(Type activityType)
        {
            PackageName = PackageName ?? activityType.Assembly.GetName().Name.ToLowerInvariant();
            AppLabel = AppLabel ?? activityType.GetCustomAttribute<ActivityAttribute>()?.Label ?? PackageName;
            Activities.Start(App, new Intent(App, activityType).AddFlags(ActivityFlags.NewTask), -1);
            RunPending();
            return CurrentActivity;
        }

        /// <summary>
        /// Runs on the calling thread all main-thread work that is due.
        /// </summary>
        public static bool RunPending()
        {
            return Looper.Main.RunPending();
        }

        /// <summary>
        /// Pumps the main thread until the condition holds or the time is up; returns the
        /// condition.
        /// </summary>
        public static bool RunUntil(Func<bool> condition, TimeSpan timeout)
        {
            return Looper.Main.RunUntil(condition, timeout);
        }

        /// <summary>
        /// The Back key: cancels the top dialog if there is one, else goes to the activity.
        /// </summary>
        public static void PressBack()
        {
            var dialog = Dialogs.LastOrDefault();
            if (dialog != null)
                dialog.Cancel();
            else
                CurrentActivity?.OnBackPressed();
        }

        public static void PutInRange(IRemoteDevice device)
        {
            Radio.PutInRange(device);
        }

        public static void TakeOutOfRange(string address)
        {
            Radio.TakeOutOfRange(address);
        }

        internal static void Show(AlertDialog dialog) => Add(dialogs, dialog);

        internal static void Hide(AlertDialog dialog) => Remove(dialogs, dialog);

        internal static void Show(PopupMenu menu) => Add(popupMenus, menu);

        internal static void Hide(PopupMenu menu) => Remove(popupMenus, menu);

        internal static void Show(Snackbar snackbar) => Add(snackbars, snackbar);

        internal static void Hide(Snackbar snackbar) => Remove(snackbars, snackbar);

        internal static void ShowToast(string text) => Add(toasts, text);

        internal static void StartExternal(Intent intent) => Add(externalIntents, intent);

        internal static bool IsGranted(string permission)
        {
            lock (gate)
                return !dangerous.Contains(permission) || granted.Contains(permission);
        }

        internal static bool WasDenied(string permission)
        {
            lock (gate)
                return denied.Contains(permission);
        }

        /// <summary>
        /// The user's answer to a permission request, remembered.
        /// </summary>
        internal static Permission[] AskUser(string[] permissions)
        {
            lock (gate)
            {
                foreach (var p in permissions.Where(p => dangerous.Contains(p)))
                {
                    if (UserAllowsPermissions)
                    {
                        granted.Add(p);
                        denied.Remove(p);
                    }
                    else
                        denied.Add(p);
                }
            }
            return permissions.Select(p => IsGranted(p) ? Permission.Granted : Permission.Denied).ToArray();
        }

        internal static void KillProcess()
        {
            Activities.Clear();
            Services.Clear();
            Broadcasts.Clear();
            Looper.Main.Clear();
            ProcessKilled = true;
        }

        internal static void Logcat(string line)
        {
            if (StorageRoot == null)
                return;
            lock (gate)
                File.AppendAllText(Path.Combine(StorageRoot, "logcat.txt"), DateTime.Now.ToString("HH:mm:ss.fff ") + line + System.Environment.NewLine);
        }

        static void Add<T>(List<T> list, T item)
        {
            lock (gate)
                list.Add(item);
        }

        static void Remove<T>(List<T> list, T item)
        {
            lock (gate)
                list.Remove(item);
        }

        static IReadOnlyList<T> Snapshot<T>(List<T> list)
        {
            lock (gate)
                return list.ToArray();
        }
    }

    /// <summary>
    /// The task's activities, bottom first. Starting and finishing happen on the main thread.
    /// </summary>
    sealed class ActivityStack
    {
        readonly List<Activity> stack = new List<Activity>();

        public Activity Top
        {
            get
            {
                lock (stack)
                    return stack.LastOrDefault(a => !a.IsFinishing);
            }
        }

        public void Start(Context from, Intent intent, int requestCode)
        {
            if (intent.Component == null || !typeof(Activity).IsAssignableFrom(intent.Component))
            {
                if (intent.Action == BluetoothAdapter.ActionRequestEnable && AndroidHost.UserAllowsPermissions)
                    AndroidHost.BluetoothOn = true;
                AndroidHost.StartExternal(intent);
                return;
            }
            Looper.Main.Post(() => Launch(intent));
        }

        public void Finish(Activity activity)
        {
            if (activity.IsFinishing)
                return;
            activity.IsFinishing = true;
            Looper.Main.Post(() =>
            {
                Destroy(activity);
                var top = Top;
                if (top != null && !top.Resumed)
                    Resume(top);
            });
        }

        public void Clear()
        {
            lock (stack)
                stack.Clear();
        }

        void Launch(Intent intent)
        {
            if (intent.Flags.HasFlag(ActivityFlags.ClearTask))
                foreach (var old in Snapshot())
                    Destroy(old);
            var previous = Top;
            if (previous != null && previous.Resumed)
            {
                previous.Resumed = false;
                previous.OnPause();
            }
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            lock (stack)
                stack.Add(activity);
            activity.OnCreate(null);
            if (!activity.IsFinishing)
                Resume(activity);
            if (previous != null && !previous.IsDestroyed && !previous.Stopped)
            {
                previous.Stopped = true;
                previous.OnStop();
            }
        }

        static void Resume(Activity activity)
        {
            activity.Stopped = false;
            activity.OnStart();
            activity.Resumed = true;
            activity.OnResume();
        }

        void Destroy(Activity activity)
        {
            if (activity.IsDestroyed)
                return;
            activity.IsFinishing = true;
            if (activity.Resumed)
            {
                activity.Resumed = false;
                activity.OnPause();
            }
            if (!activity.Stopped)
            {
                activity.Stopped = true;
                activity.OnStop();
            }
            activity.OnDestroy();
            activity.IsDestroyed = true;
            lock (stack)
                stack.Remove(activity);
        }

        Activity[] Snapshot()
        {
            lock (stack)
                return stack.ToArray();
        }
    }

    /// <summary>
    /// Running services. Their callbacks run on the thread that starts or binds them.
    /// </summary>
    sealed class ServiceRegistry
    {
        readonly Dictionary<Type, Record> records = new Dictionary<Type, Record>();
        int startId;

        sealed class Record
        {
            public Service Service;
            public IBinder Binder;
            public bool Started;
            public Intent BindIntent;
            public readonly List<IServiceConnection> Connections = new List<IServiceConnection>();
        }

        public ComponentName Start(Context context, Intent intent)
        {
            lock (records)
            {
                var record = Get(intent.Component, true);
                record.Started = true;
                record.Service.OnStartCommand(intent, 0, ++startId);
                return new ComponentName(context, intent.Component);
            }
        }

        public bool BindService(Context context, Intent intent, IServiceConnection connection, Bind flags)
        {
            lock (records)
            {
                var record = Get(intent.Component, flags.HasFlag(Bind.AutoCreate));
                if (record == null)
                    return false;
                if (record.Binder == null)
                {
                    record.BindIntent = intent;
                    record.Binder = record.Service.OnBind(intent);
                }
                record.Connections.Add(connection);
                connection.OnServiceConnected(new ComponentName(context, intent.Component), record.Binder);
                return true;
            }
        }

        public void Unbind(IServiceConnection connection)
        {
            lock (records)
            {
                var record = records.Values.FirstOrDefault(r => r.Connections.Remove(connection));
                if (record == null || record.Connections.Count > 0)
                    return;
                record.Service.OnUnbind(record.BindIntent);
                record.Binder = null;
                if (!record.Started)
                    Destroy(record);
            }
        }

        public bool Stop(Type type)
        {
            lock (records)
            {
                if (type == null || !records.TryGetValue(type, out var record))
                    return false;
                record.Started = false;
                if (record.Connections.Count == 0)
                    Destroy(record);
                return true;
            }
        }

        /// <summary>
        /// The process ends: the stand-in cannot stop the app's threads, so each service is
        /// destroyed and its OnDestroy stops the threads it started (the Bluetooth writer).
        /// </summary>
        public void Clear()
        {
            lock (records)
                foreach (var record in records.Values.ToList())
                    Destroy(record);
        }

        Record Get(Type type, bool create)
        {
            if (records.TryGetValue(type, out var record) || !create)
                return record;
            record = new Record { Service = (Service)Activator.CreateInstance(type) };
            records[type] = record;
            record.Service.OnCreate();
            return record;
        }

        void Destroy(Record record)
        {
            records.Remove(record.Service.GetType());
            record.Service.OnDestroy();
        }
    }

    /// <summary>
    /// Registered receivers; a broadcast reaches each matching one on the main thread.
    /// </summary>
    sealed class BroadcastRegistry
    {
        readonly List<(Context context, BroadcastReceiver receiver, IntentFilter filter)> registrations =
            new List<(Context, BroadcastReceiver, IntentFilter)>();

        public Intent Register(Context context, BroadcastReceiver receiver, IntentFilter filter)
        {
            if (receiver != null)
                lock (registrations)
                    registrations.Add((context, receiver, filter));
            if (!filter.HasAction(Intent.ActionBatteryChanged))
                return null;
            return new Intent(Intent.ActionBatteryChanged)
                .PutExtra(BatteryManager.ExtraLevel, AndroidHost.BatteryPercent)
                .PutExtra(BatteryManager.ExtraScale, 100);
        }

        public void Unregister(BroadcastReceiver receiver)
        {
            lock (registrations)
                if (registrations.RemoveAll(r => r.receiver == receiver) == 0)
                    throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
        }

        public void Send(Intent intent)
        {
            (Context context, BroadcastReceiver receiver, IntentFilter filter)[] matching;
            lock (registrations)
                matching = registrations.Where(r => r.filter.HasAction(intent.Action)).ToArray();
            foreach (var r in matching)
                Looper.Main.Post(() =>
                {
                    bool registered;
                    lock (registrations)
                        registered = registrations.Contains(r);
                    if (registered)
                        r.receiver.OnReceive(r.context, intent);
                });
        }

        public void Clear()
        {
            lock (registrations)
                registrations.Clear();
        }
    }
}
