/*
 * Value converter that shows bound text in capitals, using the binding's culture; it converts one
 * way only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
namespace HydraCrossPlatform.Converters
{
    /// <summary>
    /// Shows a text in capitals; null stays null.
    /// </summary>
    public class ToUpperStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-string value is turned into text with ToString first, and null passes through
            // as null.
            return value?.ToString().ToUpper(culture);
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
