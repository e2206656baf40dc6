/*
 * Shows a DependencyENAUS value as its full fire alarm dependency name for one-way binding;
 * ConvertBack throws.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using System;
using System.Globalization;
using Xamarin.Forms;
namespace HydraCrossPlatform.Converters
{
    public class FireDependencyToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DependencyENAUS)
            {
                // Each of the four listed members maps to a fixed English phrase; for example, AVF
                // becomes "Alarm Verification Facility".
                switch ((DependencyENAUS)value)
                {
                    case DependencyENAUS.ADF: return "Alarm Delay Facility";
                    case DependencyENAUS.AVF: return "Alarm Verification Facility";
                    case DependencyENAUS.TypeC: return "Type C Fire Alarm Dependency";
                    case DependencyENAUS.TypeB: return "Type B Fire Alarm Dependency";
                }
            }
            // Any other enum member, a null, or a value of another type falls through to an empty
            // string.
            return string.Empty;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
