/*
 * Android service that uploads stored log rows one at a time on a background thread. A start
 * command launches the upload loop unless one is already running. The loop sends the oldest row,
 * deletes it once the post returns, and stops the service after five minutes with nothing left to
 * send.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using TalsaVik.Droid.Logger;

namespace TalsaVik.Droid.Services
{
    [Service]
    public class LoggerService : Service
    {
        private readonly string TAG = "LoggerService";
        private bool publishing = false;

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        [return: GeneratedEnum]
        public override StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId)
        {
            // The flag is set before the thread starts, so a second start command finds it set.
            if(!publishing)
            {
                publishing = true;
                Java.Lang.Thread thread = new Java.Lang.Thread(() => {
                    publishLog();
                    
                });

                thread.Start();
            }
            
            // Sticky asks Android to recreate the service if its process is killed while it runs.
            return StartCommandResult.Sticky;
        }

        public async void publishLog()
        {
            Log.Debug(Class.SimpleName, "publishLog");
            TalsaVik.DependencyServices.LogEntry log = await ((CustomLogger)LoggerFactory.LoggerFactoryInstance.GetLogger(CustomLogger.Name)).getOldestLogEntry();

            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();

            // A row whose post throws is logged and not deleted, so the next lookup returns it
            // again and it is retried about every 200 ms while it stays first.
            while(true)
            {
                try
                {
                    string ret = await ((CustomLogger)LoggerFactory.LoggerFactoryInstance.GetLogger(CustomLogger.Name)).postLogEntry(log);
                    if (ret != null)
                    {
                        await ((CustomLogger)LoggerFactory.LoggerFactoryInstance.GetLogger(CustomLogger.Name)).removeLogEntry(log);
                    }
                }
                catch (Exception ex)
                {
                    Log.Debug(TAG, ex.Message);
                }
                
                //get next one to deal
                log = await ((CustomLogger)LoggerFactory.LoggerFactoryInstance.GetLogger(CustomLogger.Name)).getOldestLogEntry();
                // The stopwatch restarts each time a row is found. When none is found, the loop
                // polls again without waiting until five minutes have passed since the last row
                // was seen; a row seen at minute 0 lets the loop end at minute 5.
                if (log != null) // if there is more stuff to do
                {
                    System.Threading.Tasks.Task.Delay(200).Wait();
                    // set timer back to zero
                    sw.Restart();
                }

                if (sw.Elapsed.TotalMinutes >= 5)
                    break;
            }

            sw.Stop();
            
            // Cleared before StopSelf so that a later start command can launch a new thread.
            publishing = false;
            this.StopSelf();
        }
    }
}
