/*
 * Shows long toasts and formats the app version from the current activity's package info.
 */
using Android.Content;
using Android.Content.PM;
using Android.Widget;
using HydraCrossPlatform.DependencyServices;
using Plugin.CurrentActivity;
using static Android.Widget.Toast;

namespace HydraCrossPlatform.Droid.DependencyServices
{
    public class NativeSnackBarPopup : INativeSnackBarPopup
    {
        public void ShowToast(string message)
        {
            Context applicationContext = CrossCurrentActivity.Current.Activity.ApplicationContext;
            Android.Widget.Toast.MakeText(applicationContext, message, ToastLength.Long).Show();
        }

        public string GetVersionNumber()
        {
            var context = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity;
            // Produces the version name followed by the version code in parentheses, for example
            // "1.2.3 (45)".
            return string.Format("{0} ({1})", context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName, context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionCode);
        }
    }
}
