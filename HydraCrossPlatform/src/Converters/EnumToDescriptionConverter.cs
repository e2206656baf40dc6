/*
 * Converts an enum value to its description text and back again for two-way bindings. Convert uses
 * EnumsHelper.GetDescription. ConvertBack searches the target enum's fields for a
 * MyDescriptionAttribute whose Text equals the input string.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
namespace HydraCrossPlatform.Converters
{
    public class EnumToDescriptionConverter : IValueConverter
    {
        public EnumToDescriptionConverter()
        {
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Enum enumValue = value as Enum;
            bool isEnum = enumValue != null;
            if (isEnum)
            {
                return EnumsHelper.GetDescription(enumValue);
            }
            // Null or non-enum values display as an empty string.
            return string.Empty;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isEnum = targetType.IsEnum;
            if (isEnum)
            {
                string inputString = value as string;
                bool hasInput = inputString != null;
                if (hasInput)
                {
                    // GetFields also returns the enum's instance value__ field, but that field
                    // carries no attribute, so only named members can match. The comparison is
                    // exact and case-sensitive, and the first match wins.
                    FieldInfo fieldInfo = targetType.GetFields().FirstOrDefault((FieldInfo x) => (x.GetCustomAttributes(typeof(MyDescriptionAttribute), true).FirstOrDefault() as MyDescriptionAttribute) ?.Text.Equals(inputString) ?? false);
                    bool found = fieldInfo != null;
                    if (found)
                    {
                        return fieldInfo.GetValue(null);
                    }
                }
            }
            // When nothing matches, value types get their default (zero for an enum) and reference
            // types get null.
            bool isValueType = targetType.IsValueType;
            object result;
            if (isValueType)
            {
                result = Activator.CreateInstance(targetType);
            }
            else
            {
                result = null;
            }
            return result;
        }
    }
}
