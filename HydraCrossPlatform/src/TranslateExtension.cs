using System;
using HydraCrossPlatform.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform
{
    /// <summary>
    /// XAML markup for a localized string: {i18n:Translate key}. A key with no string shows as
    /// itself.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
            {
                return string.Empty;
            }
            return L10n.Localize(Text, null) ?? Text;
        }
    }

    /// <summary>
    /// Fixed texts the pages show.
    /// </summary>
    public static class Strings
    {
        public static string InitializingLabel
        {
            get { return "Initializing..."; }
        }
    }
}
