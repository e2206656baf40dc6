/*
 * Writes log lines to Android's logcat, builds the path of the log database file, uploads single
 * log entries as JSON over HTTP, and starts LoggerService, forming the Android side of
 * IPlatformLogger. The upload and the service start are what let stored entries leave the device.
 */
using System;
using System.Net;
using System.Runtime;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Android.Util;
using Newtonsoft.Json;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using Honeywell.EVVOTRO.Tools.Logger.Droid.Services;
using Environment = System.Environment;

namespace Honeywell.EVVOTRO.Tools.Logger.Droid.DependencyServices
{
    public class DroidLogger : IPlatformLogger
    {
        /// <summary>
        /// Each LogLevel maps to the matching Android log call. A level with no case is dropped
        /// silently, and the exception is passed on only for ERROR.
        /// </summary>
        public void Log(LogLevel level, string tag, string message, System.Exception exception = null)
        {
            switch (level)
            {
                case LogLevel.ASSERT:
                    // ASSERT is written at Assert priority, the highest Android log level.
                    global::Android.Util.Log.WriteLine(LogPriority.Assert, tag, message);
                    break;
                case LogLevel.DEBUG:
                    global::Android.Util.Log.Debug(tag, message);
                    break;
                case LogLevel.ERROR:
                    if(exception == null)
                        global::Android.Util.Log.Error(tag, message);
                    else
                        global::Android.Util.Log.Error(tag, message, exception);
                    break;
                case LogLevel.INFO:
                    global::Android.Util.Log.Info(tag, message);
                    break;
                case LogLevel.VERBOSE:
                    global::Android.Util.Log.Verbose(tag, message);
                    break;
                case LogLevel.WARN:
                    global::Android.Util.Log.Warn(tag, message);
                    break;
            }
        }

        /// <summary>
        /// Joins the Personal special folder with the given name, so "log.db" becomes that folder's
        /// path followed by "log.db".
        /// </summary>
        public string GetLogDbPath(string dbName)
        {
            return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), dbName);
        }

        /// <summary>
        /// Serializes the entry with Json.NET, sends it as a POST body and returns the raw response
        /// text. An HTTP error status makes GetResponseAsync throw a WebException instead of
        /// returning.
        /// </summary>
        public async Task<string> PostLogEntry(string url, LogEntry entry)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.ContentType = "application/json";
            request.Method = "POST";

            // The body must be fully written and its stream closed before the response is
            // requested.
            using (StreamWriter sw = new StreamWriter(await request.GetRequestStreamAsync()))
            {
                sw.Write(JsonConvert.SerializeObject(entry));
                sw.Flush();
                sw.Dispose();
            }

            using (StreamReader reader = new System.IO.StreamReader((await request.GetResponseAsync()).GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Android keeps one instance of a started service, so repeated calls go to OnStartCommand
        /// of the running service.
        /// </summary>
        public void StartBackgroundService()
        {
            global::Android.App.Application.Context.StartService(new global::Android.Content.Intent(global::Android.App.Application.Context, typeof(LoggerService)));
        }
    }
}
