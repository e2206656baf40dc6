// Stand-in for App Center Crashes, which no registry serves: TrackError keeps each error and its
// properties in memory, where a test or the start can read them; nothing is sent anywhere.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        /// <summary>
        /// The errors tracked so far, oldest first.
        /// </summary>
        public static List<(Exception Exception, IDictionary<string, string> Properties)> TrackedErrors { get; } =
            new List<(Exception Exception, IDictionary<string, string> Properties)>();

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            lock (TrackedErrors)
            {
                TrackedErrors.Add((exception, properties));
            }
        }
    }
}
