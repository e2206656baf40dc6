// Stand-in for the App Center SDK, which no registry serves: Start records the secret and the
// services it is given, in memory; nothing is sent anywhere.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        /// <summary>
        /// The app secret of the last start.
        /// </summary>
        public static string AppSecret { get; private set; }

        /// <summary>
        /// The services started so far, each once.
        /// </summary>
        public static List<Type> StartedServices { get; } = new List<Type>();

        public static void Start(string appSecret, params Type[] services)
        {
            AppSecret = appSecret;
            StartedServices.AddRange(services.Except(StartedServices).ToList());
        }
    }
}
