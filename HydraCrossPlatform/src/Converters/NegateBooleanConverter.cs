using System;
using System.Globalization;
using Xamarin.Forms;
namespace HydraCrossPlatform.Converters
{
    /// <summary>
    /// Turns true into false and false into true, both ways, for IsVisible bindings that show one
    /// element when a flag is off.
    /// </summary>
    public class NegateBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool && (bool)value);
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool && (bool)value);
        }
    }
}
