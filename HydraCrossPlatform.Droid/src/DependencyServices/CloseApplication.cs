/*
 * Closes the app from shared code by finishing the activity that CrossCurrentActivity tracks and
 * then killing the app's own process by its id.
 */
using Plugin.CurrentActivity;
using Android.OS;

[assembly: Xamarin.Forms.Dependency(typeof(HydraCrossPlatform.Droid.DependencyServices.CloseApplication))]
namespace HydraCrossPlatform.Droid.DependencyServices
{
    public class CloseApplication : HydraCrossPlatform.DependencyServices.ICloseApplication
    {
        public void CloseApp()
        {
            CrossCurrentActivity.Current.Activity.Finish();
            // Finishing only ends the activity, so killing the process by its own pid is what
            // stops the rest of the app.
            Process.KillProcess(Process.MyPid());
        }
    }
}
