// Stand-in for android.content: contexts (services, binding, broadcasts, permissions, starting
// activities), intents and their extras, filters and receivers, package facts and resources.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string BluetoothService = "bluetooth";

        public virtual string PackageName => AndroidHost.PackageName;

        public PackageManager PackageManager => new PackageManager();

        public ApplicationInfo ApplicationInfo => new ApplicationInfo();

        public Context ApplicationContext => Application.Context;

        public Resources Resources => new Resources();

        public AssetManager Assets => new AssetManager();

        /// <summary>
        /// The app's private files folder under the host's storage root.
        /// </summary>
        public Java.IO.File FilesDir => new Java.IO.File(AndroidHost.FilesPath);

        public ComponentName StartService(Intent service)
        {
            return AndroidHost.Services.Start(this, service);
        }

        public bool StopService(Intent service)
        {
            return AndroidHost.Services.Stop(service.Component);
        }

        public bool BindService(Intent service, IServiceConnection conn, Bind flags)
        {
            return AndroidHost.Services.BindService(this, service, conn, flags);
        }

        public void UnbindService(IServiceConnection conn)
        {
            AndroidHost.Services.Unbind(conn);
        }

        /// <summary>
        /// Returns the sticky intent the filter matches (the battery state), if any.
        /// </summary>
        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            return AndroidHost.Broadcasts.Register(this, receiver, filter);
        }

        public void UnregisterReceiver(BroadcastReceiver receiver)
        {
            AndroidHost.Broadcasts.Unregister(receiver);
        }

        public void SendBroadcast(Intent intent)
        {
            AndroidHost.Broadcasts.Send(intent);
        }

        public Java.Lang.Object GetSystemService(string name)
        {
            // Only the Bluetooth name gives a service in this stub, and every other name gives
            // null, unlike Android, which returns its system services for names such as the alarm,
            // notification or connectivity ones.
            return name == BluetoothService ? new Bluetooth.BluetoothManager() : null;
        }

        public Permission CheckSelfPermission(string permission)
        {
            return AndroidHost.IsGranted(permission) ? Permission.Granted : Permission.Denied;
        }

        public void StartActivity(Intent intent)
        {
            AndroidHost.Activities.Start(this, intent, -1);
        }

        public void StartActivity(Type type)
        {
            StartActivity(new Intent(this, type));
        }

        public TypedArray ObtainStyledAttributes(int[] attrs)
        {
            // The attrs are ignored and the array holds no values, so its GetResourceId always
            // returns the default given; Android resolves the attributes against the context's
            // theme.
            return new TypedArray();
        }
    }

    public class ContextWrapper : Context
    {
    }

    public enum Bind
    {
        AutoCreate = 1,
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x4000000,
        NewTask = 0x10000000,
        ClearTask = 0x8000,
    }

    public interface IServiceConnection : IJavaObject
    {
        void OnServiceConnected(ComponentName name, IBinder service);

        void OnServiceDisconnected(ComponentName name);
    }

    public sealed class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context context, Type type)
        {
            Type = type;
        }

        internal Type Type { get; }

        public string ClassName => Type.FullName;
    }

    /// <summary>
    /// An action or a component to start, with extras. An intent naming a class starts that
    /// activity or service; one with only an action is for other apps (AndroidHost.ExternalIntents).
    /// </summary>
    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionBatteryChanged = "android.intent.action.BATTERY_CHANGED";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        readonly Bundle extras = new Bundle();

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        public string Type { get; private set; }

        public ActivityFlags Flags { get; private set; }

        internal Type Component { get; }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.PutExtra(ExtraIntent, target);
            chooser.PutExtra(ExtraTitle, title);
            return chooser;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, bool value) { extras.Put(name, value); return this; }

        public Intent PutExtra(string name, int value) { extras.Put(name, value); return this; }

        public Intent PutExtra(string name, string value) { extras.Put(name, value); return this; }

        public Intent PutExtra(string name, string[] value) { extras.Put(name, value); return this; }

        public Intent PutExtra(string name, IParcelable value) { extras.Put(name, value); return this; }

        public bool GetBooleanExtra(string name, bool defaultValue) => extras.Get(name, defaultValue);

        public int GetIntExtra(string name, int defaultValue) => extras.Get(name, defaultValue);

        public string GetStringExtra(string name) => extras.Get<string>(name, null);

        public string[] GetStringArrayExtra(string name) => extras.Get<string[]>(name, null);

        public Java.Lang.Object GetParcelableExtra(string name) => extras.Get<IParcelable>(name, null) as Java.Lang.Object;
    }

    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> actions = new List<string>();

        public IntentFilter(string action)
        {
            actions.Add(action);
        }

        public void AddAction(string action)
        {
            actions.Add(action);
        }

        public bool HasAction(string action)
        {
            return actions.Contains(action);
        }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3,
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
    }

    public sealed class PackageManager : Java.Lang.Object
    {
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            // packageName and flags are ignored, so any name gives this app's version, unlike
            // Android, which throws NameNotFoundException for a package that is not installed.
            return new PackageInfo();
        }
    }

    public sealed class PackageInfo : Java.Lang.Object
    {
        public string VersionName => AndroidHost.VersionName;

        public int VersionCode => AndroidHost.VersionCode;
    }

    public sealed class ApplicationInfo : Java.Lang.Object
    {
        public string LoadLabel(PackageManager pm)
        {
            return AndroidHost.AppLabel;
        }
    }
}

namespace Android.Content.Res
{
    public sealed class Resources : Java.Lang.Object
    {
        /// <summary>
        /// No drawables or other resources are packed in this stand-in: every name is unknown (0).
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            return 0;
        }

        public Android.Graphics.Drawables.Drawable GetDrawable(int id)
        {
            // The id is ignored and every call gives an empty 0 by 0 bitmap drawable, even for id
            // 0, unlike Android, which throws Resources.NotFoundException for an id it does not
            // know.
            return new Android.Graphics.Drawables.BitmapDrawable(this, new Android.Graphics.Bitmap(0, 0));
        }
    }

    public sealed class AssetManager : Java.Lang.Object
    {
    }

    public sealed class TypedArray : Java.Lang.Object
    {
        public int GetResourceId(int index, int defValue)
        {
            return defValue;
        }

        /// <summary>
        /// Nothing is released, and a second call does nothing in this stub, unlike Android, which
        /// throws when a TypedArray is recycled twice.
        /// </summary>
        public void Recycle()
        {
        }
    }

    public sealed class ColorStateList : Java.Lang.Object
    {
        ColorStateList(Android.Graphics.Color color)
        {
            DefaultColor = color;
        }

        public Android.Graphics.Color DefaultColor { get; }

        public static ColorStateList ValueOf(Android.Graphics.Color color)
        {
            return new ColorStateList(color);
        }
    }
}

namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object, IParcelable
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public static Uri FromParts(string scheme, string ssp, string fragment)
        {
            // The parts are joined as given, with no encoding, so a space in ssp stays raw:
            // ("mailto", "a b", null) gives "mailto:a b". Android's fromParts encodes the
            // scheme-specific part and the fragment.
            return new Uri(scheme + ":" + ssp + (fragment == null ? "" : "#" + fragment));
        }

        public static Uri FromFile(Java.IO.File file)
        {
            return new Uri("file://" + file.AbsolutePath);
        }

        public override string ToString()
        {
            return text;
        }
    }
}
