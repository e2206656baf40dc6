/*
 * Formats a TimeSpan as compact text such as "1w3d2h", listing weeks, days, hours, minutes and
 * seconds in that order. Units that are zero are left out, only the first precision of the
 * remaining parts are kept, and milliseconds are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace HydraCrossPlatform.Utils
{
    public static class TimeSpanHumanizeExtensions
    {
        public static string Humanize(this TimeSpan timeSpan, int precision)
        {
            // Zero units arrive as null and are dropped before Take, so precision counts only
            // nonzero parts: 1 day and 5 minutes with precision 2 gives "1d5m".
            IEnumerable<string> parts = GetTimeParts(timeSpan).Where(x => x != null);
            parts = parts.Take(precision);
            return string.Join(string.Empty, parts);
        }

        static IEnumerable<string> GetTimeParts(TimeSpan timespan)
        {
            // Whole weeks are split out of the day count, e.g. 10 days gives 1w and 3d.
            int numberOfWeeks = timespan.Days / 7;
            int daysInWeek = timespan.Days % 7;
            int hours = timespan.Hours;
            int minutes = timespan.Minutes;
            int seconds = timespan.Seconds;
            bool outputWeeks = numberOfWeeks > 0;
            bool outputDays = outputWeeks || daysInWeek > 0;
            bool outputHours = outputDays || hours > 0;
            bool outputMinutes = outputHours || minutes > 0;
            bool outputSeconds = outputMinutes || seconds > 0;

            if (outputWeeks)
                yield return GetTimePart("w", numberOfWeeks);
            if (outputDays)
                yield return GetTimePart("d", daysInWeek);
            if (outputHours)
                yield return GetTimePart("h", hours);
            if (outputMinutes)
                yield return GetTimePart("m", minutes);
            // Every flag is false only when no component is positive, as with a zero or negative
            // span, and that case yields "0s".
            if (outputSeconds)
                yield return GetTimePart("s", seconds);
            else
                yield return "0s";
        }

        static string GetTimePart(string timeUnit, int unit)
        {
            if (unit == 0)
                return null;

            return string.Format("{0}{1}", unit, timeUnit);
        }
    }
}
