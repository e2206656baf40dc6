/*
 * Runs as an Android started service that sends the logger's stored entries to the server on a
 * background thread. PublishLog takes the oldest entry, posts it, and deletes it only when the
 * post returns a result. Failed entries therefore stay first in line and are tried again. The
 * service stops itself after five minutes without finding an entry.
 */
using System;
using System.Diagnostics;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Xamarin.Forms;

namespace Honeywell.EVVOTRO.Tools.Logger.Droid.Services
{
    [Service]
    public class LoggerService : Service
    {
        private readonly string TAG = "LoggerService";

        /// <summary>
        /// Returning null means clients cannot bind; the service can only be started.
        /// </summary>
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        private bool publishing;

        [return: GeneratedEnum]
        public override StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId)
        {
            // This flag stops repeated start commands from launching a second publishing loop
            // while one is running.
            if (!publishing)
            {
                new Java.Lang.Thread(() =>
                {
                    publishing = true;
                    PublishLog();
                }).Start();
            }

            // Sticky asks Android to recreate the service if it is killed.
            return StartCommandResult.Sticky;
        }

        public async void PublishLog()
        {

            Log.Debug(this.Class.SimpleName, "publishLog");
            var logger = (CustomLogger)((SmartConfigLogger)DependencyService.Get<ILogger>()).GetLoggerForService(CustomLogger.Name);
            var entry = await logger.getOldestLogEntry();
            System.Diagnostics.Stopwatch sw = new Stopwatch();
            sw.Start();
            do
            {
                try
                {
                    var result = await logger.postLogEntry(entry);
                    if (result != null)
                    {
                        await logger.removeLogEntry(entry);
                    }
                }
                catch (System.Exception ex)
                {
                    Log.Debug(TAG, ex.Message);
                }

                entry = await logger.getOldestLogEntry();
                // Whenever another entry is found, the loop pauses 200 ms and restarts the
                // stopwatch. The timer therefore measures time since the queue last held an entry.
                if (entry != null)
                {
                    System.Threading.Tasks.Task.Delay(200).Wait();
                    sw.Restart();
                }

                // Minutes is the whole-minute part of the elapsed time, so this holds from 5:00
                // through 5:59. Clearing publishing lets a later start launch a new loop.
                if (sw.Elapsed.Minutes == 5)
                {
                    sw.Stop();
                    publishing = false;
                    StopSelf();
                    break;
                }
            } while (true);
        }
    }
}
