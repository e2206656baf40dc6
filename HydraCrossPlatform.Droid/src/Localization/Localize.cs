using System;
using HydraCrossPlatform.Droid.Localization;
using System.Globalization;
using System.Threading;
using Java.Util;

[assembly: Xamarin.Forms.Dependency(typeof(Localize))]
namespace HydraCrossPlatform.Droid.Localization
{
    public class Localize : ILocalize
    {
        public void SetLocale(CultureInfo ci)
        {
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
        }

        public CultureInfo GetCurrentCultureInfo()
        {
            var netLanguage = "en";
            // Java renders the locale as "en_US", so the underscore becomes a hyphen to make
            // "en-US", the form CultureInfo accepts.
            var androidLanguage = Java.Util.Locale.Default.ToString().Replace("_", "-");
            netLanguage = AndroidToDotnetLanguage(androidLanguage);

            // Lookup has three steps: the mapped full code, then the language part alone, then
            // "en". The result is never null.
            CultureInfo ci = null;
            try
            {
                ci = new CultureInfo(netLanguage);
            }
            catch (CultureNotFoundException)
            {
                try
                {
                    // For example "xx-YY" is not a .NET culture, so this retries with just "xx"
                    // before settling on English.
                    ci = new CultureInfo(ToDotnetFallbackLanguage(new PlatformCulture(netLanguage)));
                }
                catch (CultureNotFoundException)
                {
                    ci = new CultureInfo("en");
                }
            }
            return ci;
        }

        private string AndroidToDotnetLanguage(string androidLanguage)
        {
            var netLanguage = androidLanguage;
            // These codes are Android locales that .NET either doesn't know or spells another way.
            // Anything else passes through unchanged.
            switch (androidLanguage)
            {
                case "ms-BN":   // "Malaysian (Brunei)" not supported .NET culture
                case "ms-MY":   // "Malaysian (Malaysia)" not supported .NET culture
                case "ms-SG":   // "Malaysian (Singapore)" not supported .NET culture
                    netLanguage = "ms"; // closest supported
                    break;
                case "in-ID":  // "Indonesian (Indonesia)" has different code in  .NET
                    netLanguage = "id-ID"; // correct code for .NET
                    break;
                case "gsw-CH":  // "Swiss German (Switzerland)" not supported .NET culture
                    netLanguage = "de-CH"; // closest supported
                    break;
            }
            return netLanguage;
        }

        private string ToDotnetFallbackLanguage(PlatformCulture platformCulture)
        {
            // gsw gets special handling because bare "gsw" would fail again here. Mapping it to
            // de-CH keeps the second try from throwing.
            var netLanguage = platformCulture.LanguageCode; // use the first part of the identifier (two chars, usually);
            if (platformCulture.LanguageCode == "gsw") netLanguage = "de-CH"; // equivalent to German (Switzerland) for this app
            return netLanguage;
        }
    }
}
