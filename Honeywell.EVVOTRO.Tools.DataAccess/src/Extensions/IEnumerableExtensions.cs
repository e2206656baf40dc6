/*
 * Adds ForEach to any IEnumerable<T>, running the action on each item in enumeration order; a null
 * sequence throws.
 */
using System;
using System.Collections.Generic;

namespace Honeywell.EVVOTRO.Tools.DataAccess.Extensions
{
    public static class IEnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> enumeration, Action<T> action)
        {
            foreach (T item in enumeration)
            {
                action(item);
            }
        }
    }
}
