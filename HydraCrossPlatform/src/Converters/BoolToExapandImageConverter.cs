/*
 * Maps a bool to an image file name for binding: false gives Expand.png and true gives
 * Collapse.png.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
namespace HydraCrossPlatform.Converters
{
    public class BoolToExapandImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-bool value also gives Collapse.png, and ConvertBack throws because the
            // binding is one-way only.
            if (value is bool)
            {
                bool val = (bool)value;
                return val == false ? "Expand.png" : "Collapse.png";
            }
            else
                return "Collapse.png";
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
