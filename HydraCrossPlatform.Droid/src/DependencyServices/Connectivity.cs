/*
 * Handles Android runtime permissions and Bluetooth enabling for shared code through
 * IConnectivity. Each public method fetches the current Activity from IGetNativeResources and
 * gives up quietly when that lookup reports an error. GetServiceNamesForAccess turns an Access
 * value into the manifest permission names that CheckPermission tests and GetPermission requests.
 * Requests and the Bluetooth prompt are sent with fixed request codes, and their answers come back
 * to the activity, not to this class.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native;
using Android;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Xamarin.Essentials;
using Xamarin.Forms;
using Android.Content;

[assembly: Xamarin.Forms.Dependency(typeof(HydraCrossPlatform.Droid.DependencyServices.Connectivity))]
namespace HydraCrossPlatform.Droid.DependencyServices
{
	internal class Connectivity : IConnectivity
    {

        /// <summary>
        /// This request code goes with RequestPermissions so the activity's permission-result
        /// callback can tell this request apart from others.
        /// </summary>
        private readonly int PERMISSION_REQUEST = 2001;

        /// <summary>
        /// This request code goes with the Bluetooth enable prompt so the activity's
        /// activity-result callback can recognise its answer.
        /// </summary>
        private static readonly int ENABLE_BLUETOOTH = 2002;

        public bool CheckPermission(Access access)
        {
            // Below Android 6.0 (M), permissions are granted at install, so the check returns true
            // without looking at the activity.
            if(Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                Honeywell.EVVOTRO.Tools.ExceptionHandling.Error error;
                var activity = DependencyService.Get<IGetNativeResources>().GetResource<Activity>(ResourceName.Activity, out error);
                if (error == null)
                {
                    // Every mapped permission must be granted, so the first denied one makes the
                    // result false. For example, BLUETOOTH with location denied fails even if
                    // Bluetooth itself is granted.
                    foreach(string serviceNameForAccess in GetServiceNamesForAccess(access))
                    {
                       if(activity.CheckSelfPermission(serviceNameForAccess) == Permission.Denied)
                        {
                            return false;
                        }

                    }
                    return true;
                }
                // If the activity can't be obtained, the check counts as not granted.
                return false;
            }
            return true;
        }

        /// <summary>
        /// On M and later, BLUETOOTH maps to four names: the two Bluetooth permissions and both
        /// location permissions. Older versions get only the two Bluetooth ones. An unmapped Access
        /// value yields null.
        /// </summary>
        private string[] GetServiceNamesForAccess(Access access)
        {
            switch (access)
            {
                case Access.BLUETOOTH:
                    if(Build.VERSION.SdkInt >= BuildVersionCodes.M)
                    {
                        return new string[] {
                            Manifest.Permission.Bluetooth,
                            Manifest.Permission.BluetoothAdmin,
                            Manifest.Permission.AccessFineLocation,
                            Manifest.Permission.AccessCoarseLocation,
                           };
                    }
                    return new string[]
                    {
                              Manifest.Permission.Bluetooth,
                              Manifest.Permission.BluetoothAdmin,
                    };
                case Access.EXTERNAL_STORAGE:
                    return new string[] {
                            Manifest.Permission.ReadExternalStorage,
                            Manifest.Permission.WriteExternalStorage,
                        };
                case Access.CAMERA:
                    return new string[] { Manifest.Permission.Camera };
                case Access.INTERNET:
                    return new string[] { Manifest.Permission.Internet };
                default:
                    return null;
            }
        }

        public void DisableBluetooth()
        {
        }

        public void EnableBluetooth()
        {
            Honeywell.EVVOTRO.Tools.ExceptionHandling.Error error;
            var activity = DependencyService.Get<IGetNativeResources>().GetResource<Activity>(ResourceName.Activity, out error);
            if(error==null)
            {
                // This is the action string of BluetoothAdapter.ACTION_REQUEST_ENABLE, which asks
                // the system to show the user a dialog to turn Bluetooth on.
                Intent enableBTIntent = new Intent("android.bluetooth.adapter.action.REQUEST_ENABLE");
                activity.StartActivityForResult(enableBTIntent, ENABLE_BLUETOOTH);
            }
        }

        public void GetPermission(Access access, string name)
        {
            // Runtime requests exist only from M on, so on older versions the call does nothing.
            // The user's answer arrives later in the activity under PERMISSION_REQUEST.
            if(Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                Honeywell.EVVOTRO.Tools.ExceptionHandling.Error error;
                var activity = DependencyService.Get<IGetNativeResources>().GetResource<Activity>(ResourceName.Activity, out error);
                if (error == null)
                {
                    string[] permission = GetServiceNamesForAccess(access);
                    activity.RequestPermissions(permission, PERMISSION_REQUEST);
                }
            }
            
        }
    }
}
