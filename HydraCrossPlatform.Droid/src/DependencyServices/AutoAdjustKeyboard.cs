/*
 * Registers the Android implementation of IAdjustKeyboard with the Xamarin.Forms dependency
 * service, and its AdjustWindowBounds accepts the flag without changing the window.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using HydraCrossPlatform.Droid;
using HydraCrossPlatform.DependencyServices;

[assembly: Xamarin.Forms.Dependency(typeof(HydraCrossPlatform.Droid.DependencyServices.AutoAdjustKeyboard))]
namespace HydraCrossPlatform.Droid.DependencyServices
{
    public class AutoAdjustKeyboard : IAdjustKeyboard
    {
        public void AdjustWindowBounds(bool pAdjust)
        {
        }
    }
}
