using System.Globalization;

namespace HydraCrossPlatform.Droid.Localization
{
    /// <summary>
    /// Reads and sets the culture the app's strings are shown in.
    /// </summary>
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();

        void SetLocale(CultureInfo ci);
    }
}
