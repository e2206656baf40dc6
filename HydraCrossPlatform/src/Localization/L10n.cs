using HydraCrossPlatform.StringResources;

namespace HydraCrossPlatform.Localization
{
    /// <summary>
    /// Looks up the app's strings by key.
    /// </summary>
    public class L10n
    {
        /// <summary>
        /// The AppResources string for the key in the current culture; null when there is none.
        /// The comment is for translators only.
        /// </summary>
        public static string Localize(string key, string comment)
        {
            return AppResources.ResourceManager.GetString(key, AppResources.Culture);
        }
    }
}
