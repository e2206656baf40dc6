/*
 * Extends the shared analytics contract with Android-only hooks for application initialisation and
 * forwarding activity intents.
 */
using Android.App;
using Android.Content;
using HydraCrossPlatform.Utils;

namespace HydraCrossPlatform.Droid.DependencyServices
{
    /// <summary>
    /// Android Analytics interface extension
    /// </summary>
    interface IAndroidAnalyticsManager : IAnalyticsManager
    {
        void OnNewIntent(Activity activity, Intent intent);

        void Init(Application app);
    }
}
