namespace HydraCrossPlatform.Droid.Localization
{
    /// <summary>
    /// A platform culture name such as "en-US"; the language code is the part before the first
    /// hyphen, or the whole name when it has none.
    /// </summary>
    public class PlatformCulture
    {
        public PlatformCulture(string platformCultureString)
        {
            LanguageCode = platformCultureString.Split('-')[0];
        }

        public string LanguageCode { get; }
    }
}
