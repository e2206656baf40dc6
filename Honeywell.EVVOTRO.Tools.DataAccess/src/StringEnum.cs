/*
 * Reads the text of a StringValue attribute on an enum field, returning null when the field has
 * none; the field is found by the name ToString gives.
 */
using System;
using System.Reflection;

namespace Honeywell.EVVOTRO.Tools.DataAccess
{
    public static class StringEnum
    {
        public static string GetStringValue(Enum value)
        {
            string output = null;
            Type type = value.GetType();

            // A value whose ToString names no field, such as an undefined number, gives a null
            // field, and the next call then throws.
            var fi = type.GetRuntimeField(value.ToString());
            StringValue[] attrs =
               fi.GetCustomAttributes(typeof(StringValue),
                                       false) as StringValue[];
            if (attrs.Length > 0)
            {
                output = attrs[0].Value;
            }

            return output;
        }
    }

    public class StringValue : Attribute
    {
        private readonly string _value;

        public StringValue(string value)
        {
            this._value = value;
        }

        public string Value
        {
            get { return _value; }
        }
    }
}
