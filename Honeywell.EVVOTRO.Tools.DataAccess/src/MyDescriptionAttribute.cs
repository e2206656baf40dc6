/*
 * Lets enum fields carry display text through MyDescriptionAttribute and reads it back with
 * GetDescription, which finds the enum field by name and returns an empty string when that field
 * has no such attribute.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Honeywell.EVVOTRO.Tools.DataAccess
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class MyDescriptionAttribute : Attribute
    {
        public virtual string Text { get; set; }
    }

    public static class EnumsHelper
    {
        public static T GetAttributeOfType<T>(this Enum enumVal) where T : Attribute
        {
            // Matching on ToString means a combined or undefined value, whose name matches no
            // member, yields null.
            var memInfo = enumVal.GetType().GetTypeInfo().DeclaredMembers.FirstOrDefault(x => x.Name == enumVal.ToString());
            return memInfo?.GetCustomAttribute<T>();
        }

        public static string GetDescription(this Enum enumVal)
        {
            var attr = enumVal.GetAttributeOfType<MyDescriptionAttribute>();
            return attr == null ? string.Empty : attr.Text;
        }
    }
}
