// Stand-in for android.os: the main looper (a queue the host pumps), handlers and messages,
// bundles, binders, build facts, storage folders and process control.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Android.App;
using Android.Runtime;

namespace Android.OS
{
    /// <summary>
    /// The main thread's message queue. Work posted here runs when the host pumps it
    /// (AndroidHost.RunPending / RunUntil); the pumping thread is the main thread, and awaits made
    /// on it come back to it, as on a phone.
    /// </summary>
    public sealed class Looper : Java.Lang.Object
    {
        internal static readonly Looper Main = new Looper();
        readonly object gate = new object();
        readonly SortedDictionary<(long due, long seq), Action> queue = new SortedDictionary<(long, long), Action>();
        SynchronizationContext context;
        long seq;
        int threadId = -1;

        Looper()
        {
            context = new LooperContext(this);
        }

        public static Looper MainLooper => Main;

        public static Looper MyLooper()
        {
            return Main.IsCurrentThread ? Main : null;
        }

        internal bool IsCurrentThread => System.Environment.CurrentManagedThreadId == threadId;

        internal void Post(Action action, long delayMillis = 0)
        {
            lock (gate)
            {
                queue.Add((System.Environment.TickCount64 + Math.Max(0, delayMillis), seq++), action);
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>
        /// The process ends: its pending work goes, and what its awaits still post back (from
        /// threads that end with the process on a phone) is dropped.
        /// </summary>
        internal void Clear()
        {
            lock (gate)
            {
                queue.Clear();
                context = new LooperContext(this);
            }
        }

        /// <summary>
        /// Runs on the calling thread, which becomes the main thread, everything that is due.
        /// An exception that AndroidEnvironment.UnhandledExceptionRaiser does not handle crashes
        /// the pump, as it would the app.
        /// </summary>
        internal bool RunPending()
        {
            threadId = System.Environment.CurrentManagedThreadId;
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            var ran = false;
            try
            {
                while (TakeDue(out var action))
                {
                    ran = true;
                    try
                    {
                        action();
                    }
                    catch (System.Exception e) when (AndroidEnvironment.Raise(e))
                    {
                    }
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
            return ran;
        }

        internal bool RunUntil(Func<bool> condition, TimeSpan timeout)
        {
            var end = System.Environment.TickCount64 + (long)timeout.TotalMilliseconds;
            while (true)
            {
                RunPending();
                if (condition())
                    return true;
                var now = System.Environment.TickCount64;
                if (now >= end)
                    return false;
                lock (gate)
                {
                    var wait = end - now;
                    foreach (var key in queue.Keys)
                    {
                        wait = Math.Min(wait, Math.Max(0, key.due - now));
                        break;
                    }
                    if (wait > 0)
                        Monitor.Wait(gate, (int)Math.Min(wait, 50));
                }
            }
        }

        bool TakeDue(out Action action)
        {
            lock (gate)
            {
                foreach (var item in queue)
                {
                    if (item.Key.due > System.Environment.TickCount64)
                        break;
                    queue.Remove(item.Key);
                    action = item.Value;
                    return true;
                }
            }
            action = null;
            return false;
        }

        sealed class LooperContext : SynchronizationContext
        {
            readonly Looper looper;

            public LooperContext(Looper looper)
            {
                this.looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                if (looper.context == this)
                    looper.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (looper.context != this)
                    return;
                if (looper.IsCurrentThread)
                    d(state);
                else
                {
                    using (var done = new ManualResetEventSlim())
                    {
                        looper.Post(() => { d(state); done.Set(); });
                        done.Wait();
                    }
                }
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }

    public class Handler : Java.Lang.Object
    {
        readonly Looper looper;

        public Handler() : this(Looper.MainLooper)
        {
        }

        public Handler(Looper looper)
        {
            this.looper = looper;
        }

        public Looper Looper => looper;

        public bool Post(Action action)
        {
            looper.Post(action);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            looper.Post(action, delayMillis);
            return true;
        }

        public bool SendMessage(Message msg)
        {
            looper.Post(() => HandleMessage(msg));
            return true;
        }

        public virtual void HandleMessage(Message msg)
        {
        }
    }

    public sealed class Message : Java.Lang.Object
    {
        Bundle data;

        public int What { get; set; }

        public int Arg1 { get; set; }

        public int Arg2 { get; set; }

        public Java.Lang.Object Obj { get; set; }

        public Bundle Data
        {
            get => data ?? (data = new Bundle());
            set => data = value;
        }
    }

    public interface IParcelable : IJavaObject
    {
    }

    public interface IBinder : IJavaObject
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
    }

    /// <summary>
    /// Delivers messages to a handler; its Binder is what a bound service hands out.
    /// </summary>
    public sealed class Messenger : Java.Lang.Object, IParcelable
    {
        readonly MessengerBinder binder;

        public Messenger(Handler target)
        {
            binder = new MessengerBinder(target);
        }

        public Messenger(IBinder target)
        {
            binder = (MessengerBinder)target;
        }

        public IBinder Binder => binder;

        public void Send(Message message)
        {
            binder.Target.SendMessage(message);
        }

        sealed class MessengerBinder : Binder
        {
            public MessengerBinder(Handler target)
            {
                Target = target;
            }

            public Handler Target { get; }
        }
    }

    public class ResultReceiver : Java.Lang.Object, IParcelable
    {
        readonly Handler handler;

        public ResultReceiver(Handler handler)
        {
            this.handler = handler;
        }

        public void Send(Result resultCode, Bundle resultData)
        {
            if (handler == null)
                OnReceiveResult((int)resultCode, resultData);
            else
                handler.Post(() => OnReceiveResult((int)resultCode, resultData));
        }

        protected virtual void OnReceiveResult(int resultCode, Bundle resultData)
        {
        }
    }

    public sealed class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal void Put(string key, object value)
        {
            values[key] = value;
        }

        internal T Get<T>(string key, T defaultValue)
        {
            return values.TryGetValue(key, out var value) && value is T t ? t : defaultValue;
        }

        public void PutBoolean(string key, bool value) => Put(key, value);

        public bool GetBoolean(string key) => Get(key, false);

        public void PutString(string key, string value) => Put(key, value);

        public string GetString(string key) => Get<string>(key, null);

        public void PutByteArray(string key, byte[] value) => Put(key, value);

        public byte[] GetByteArray(string key) => Get<byte[]>(key, null);
    }

    public class HandlerThread : Java.Lang.Thread
    {
        protected HandlerThread(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    /// <summary>
    /// A parcelable UUID; equal when the UUIDs are.
    /// </summary>
    public sealed class ParcelUuid : Java.Lang.Object, IParcelable
    {
        public ParcelUuid(Java.Util.UUID uuid)
        {
            Uuid = uuid;
        }

        public Java.Util.UUID Uuid { get; }

        public static ParcelUuid FromString(string uuid)
        {
            return new ParcelUuid(Java.Util.UUID.FromString(uuid));
        }

        public override bool Equals(object obj)
        {
            return obj is ParcelUuid other && other.Uuid.Equals(Uuid);
        }

        public override int GetHashCode()
        {
            return Uuid.GetHashCode();
        }

        public override string ToString()
        {
            return Uuid.ToString();
        }
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        M = 23,
        N = 24,
        O = 26,
        P = 28,
    }

    /// <summary>
    /// The phone the host plays: an Android 9 (API 28) device.
    /// </summary>
    public static class Build
    {
        public static string Manufacturer => "Hydra";

        public static string Device => "host";

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;

            public static string Release => "9";
        }
    }

    public static class Environment
    {
        public const string DirectoryDownloads = "Download";

        /// <summary>
        /// The shared storage folder under the host's storage root.
        /// </summary>
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(AndroidHost.ExternalStoragePath);
    }

    public class StatFs : Java.Lang.Object
    {
        const long Block = 4096;
        readonly long free;

        public StatFs(string path)
        {
            free = new DriveInfo(Path.GetFullPath(path)).AvailableFreeSpace;
        }

        public long BlockSizeLong => Block;

        public long AvailableBlocksLong => free / Block;

        public int BlockSize => (int)Block;

        public int AvailableBlocks => (int)Math.Min(int.MaxValue, free / Block);
    }

    public static class Process
    {
        public static int MyPid()
        {
            return System.Environment.ProcessId;
        }

        /// <summary>
        /// Ends the app: every activity and service is destroyed and the host sees ProcessKilled.
        /// </summary>
        public static void KillProcess(int pid)
        {
            AndroidHost.KillProcess();
        }
    }

    public static class BatteryManager
    {
        public const string ExtraLevel = "level";
        public const string ExtraScale = "scale";
    }
}
