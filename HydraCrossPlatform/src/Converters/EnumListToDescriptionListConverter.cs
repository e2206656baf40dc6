/*
 * Turns a bound collection of enum values into a list of their description strings through
 * EnumsHelper.GetDescription.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;
namespace HydraCrossPlatform.Converters
{
    public class EnumListToDescriptionListConverter : IValueConverter
    {
        public EnumListToDescriptionListConverter()
        {
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A new list is always returned, so a null or non-enumerable value gives an empty list
            // rather than null.
            List<string> list = new List<string>();
            IEnumerable items = value as IEnumerable;
            bool hasItems = items != null;
            if (hasItems)
            {
                foreach (object item in items)
                {
                    // Non-enum elements, nulls included, are skipped, so the result can be shorter
                    // than the input; for example, {A, 5, B} yields two strings.
                    Enum enumValue = item as Enum;
                    bool isEnum = enumValue != null;
                    if (isEnum)
                    {
                        list.Add(EnumsHelper.GetDescription(enumValue));
                    }
                }
            }
            return list;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
