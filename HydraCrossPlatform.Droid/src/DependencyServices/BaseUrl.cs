/*
 * Returns the file URI of the app's bundled Android asset folder for use as a base URL.
 */
using HydraCrossPlatform.DependencyServices;

namespace HydraCrossPlatform.Droid.DependencyServices
{
    public class BaseUrl : IBaseUrl
    {
        public string Get()
        {
            return "file:///android_asset/";
        }

    }
}
