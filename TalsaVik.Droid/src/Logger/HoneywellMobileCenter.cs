/*
 * Forwards log calls to Mobile Center analytics. Initialize reads an API key from the parameter
 * dictionary and, when a string key is present, starts the Analytics and Crashes services; it then
 * marks the logger ready. Each level method then checks readiness, compares its level against the
 * minimum level, writes the message to the Android log and tracks an analytics event. The event
 * carries the tag, a UTC timestamp, the message, the level name and the application id. Initialize
 * must run first, or every log method throws; the level methods differ only in which level they
 * compare and report.
 */
using System.Collections.Generic;
using Microsoft.Azure.Mobile;
using Microsoft.Azure.Mobile.Analytics;
using Microsoft.Azure.Mobile.Crashes;
using Android.Util;
using System;

namespace TalsaVik.Droid.Logger
{
    /// <summary>
    /// Backend that sends each log call as an analytics event named "Log" and echoes it to the
    /// Android log at Verbose.
    /// </summary>
    public class HoneywellMobileCenter : BaseLogger
    {
        public static string Name = "Zenrerio.MobileCenter";

        /// <summary>
        /// Unlike CustomLogger, a null dictionary throws here; with no key present, it still marks
        /// itself initialized without starting the SDK.
        /// </summary>
        public override void Initialize(Dictionary<string, object> parameters)
        {
            // A null dictionary goes to the else branch and throws, so no ready state is set.
            if (parameters != null)
            {
                if (parameters.ContainsKey(LoggerConstants.MOBILE_CENTER_KEY))
                {
                  
                        object mobileCenterApiKeyObj;
                        if (parameters.TryGetValue(LoggerConstants.MOBILE_CENTER_KEY, out mobileCenterApiKeyObj))
                        {
                            // A key whose value is not a string is skipped silently: the SDK is
                            // not started, yet the logger is still marked initialized below.
                            if (mobileCenterApiKeyObj is string)
                            {
                                var mobileCenterApiKey = (string)mobileCenterApiKeyObj;

                                // Starts the Analytics and Crashes services with the given key.
                                MobileCenter.Start($"{mobileCenterApiKey}", typeof(Analytics), typeof(Crashes));
                            }
                        }
                        else
                        {
                            throw new Exception("MOBILE_CENTER_KEY is required for Logger to work!");
                        }
                }


                // Reached after any non-null dictionary, whether or not the SDK was started, so
                // later log calls pass their readiness check even with no analytics running.
                _isInitialized = true;
            }
            else
            {
                throw new Exception("Parameters are needed for initialization!");
            }
        }

        /// <summary>
        /// These methods ignore the enabled flag, so EnableLogger(false) does not stop events from
        /// this backend.
        /// </summary>
        public override void Verbose(string tag, string message)
        {
            // The same guard opens every level method, so calling one before Initialize throws
            // instead of tracking an event.
            if (!Initialized)
            {
                throw new Exception("Not initialized! Please call Initialize(parameters) before using!!");
            }

            // A call goes through only when its own level compares greater than or equal to
            // logLevel, so logLevel acts as the lowest level that is sent.
            if (TalsaVik.DependencyServices.LogLevel.Verbose >= logLevel)
            {
                Log.Verbose(tag, message);
                var eventname = "Log";
                // Timestamp example: a UTC time of 12:30:05.1200000 formats as "...T12:30:05.12Z",
                // because the F specifiers drop trailing zero digits; a whole second drops the
                // fraction and its point too.
                var properties = new Dictionary<string, string>() {
                        {"tag", tag},
                        {"timestamp", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.FFFFFFFZ")},
                        {"message", message},
                        {"level", TalsaVik.DependencyServices.LogLevel.Verbose.ToString()},
                        { "applicationId", applicationId}
                    };
                // The event name is the same for every level; the level property, not the event
                // name, tells the levels apart.
                Analytics.TrackEvent(eventname, properties);
            }
        }


        public override void Debug(string tag, string message)
        {
            if (!Initialized)
            {
                throw new Exception("Not initialized! Please call Initialize(parameters) before using!!");
            }

            // Same flow as Verbose, but compared and reported as Debug.
            if (TalsaVik.DependencyServices.LogLevel.Debug >= logLevel)
            {
                Log.Verbose(tag, message);
                var eventname = "Log";
                var properties = new Dictionary<string, string>() {
                        {"tag", tag},
                        {"timestamp", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.FFFFFFFZ")},
                        {"message", message},
                        {"level", TalsaVik.DependencyServices.LogLevel.Debug.ToString()},
                        { "applicationId", applicationId}
                    };
                Analytics.TrackEvent(eventname, properties);
            }
        }

        public override void Info(string tag, string message)
        {
            if (!Initialized)
            {
                throw new Exception("Not initialized! Please call Initialize(parameters) before using!!");
            }

            // Information.ToString() gives "Information", so this method's events carry level
            // "Information", not "Info".
            if (TalsaVik.DependencyServices.LogLevel.Information >= logLevel)
            {
                Log.Verbose(tag, message);
                var eventname = "Log";
                var properties = new Dictionary<string, string>() {
                    { "tag", tag},
                    { "timestamp", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.FFFFFFFZ")},
                    { "message", message},
                    { "level", TalsaVik.DependencyServices.LogLevel.Information.ToString()},
                    { "applicationId", applicationId}
                };
                Analytics.TrackEvent(eventname, properties);
            }
        }

        public override void Warn(string tag, string message)
        {
            if (!Initialized)
            {
                throw new Exception("Not initialized! Please call Initialize(parameters) before using!!");
            }

            // Reported as "Warning", the enum name, even though the method is named Warn.
            if (TalsaVik.DependencyServices.LogLevel.Warning >= logLevel)
            {
                Log.Verbose(tag, message);
                var eventname = "Log";
                var properties = new Dictionary<string, string>() {
                    { "tag", tag},
                    { "timestamp", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.FFFFFFFZ")},
                    { "message", message},
                    { "level", TalsaVik.DependencyServices.LogLevel.Warning.ToString()},
                    { "applicationId", applicationId}
                };
                Analytics.TrackEvent(eventname, properties);
            }
        }

        /// <summary>
        /// Both Error overloads compare against the same Error level and send identical properties,
        /// so on the backend their events cannot be told apart.
        /// </summary>
        public override void Error(string tag, string message)
        {
            if (!Initialized)
            {
                throw new Exception("Not initialized! Please call Initialize(parameters) before using!!");
            }

            if (TalsaVik.DependencyServices.LogLevel.Error >= logLevel)
            {
                Log.Verbose(tag, message);
                var eventname = "Log";
                var properties = new Dictionary<string, string>() {
                    { "tag", tag},
                    { "timestamp", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.FFFFFFFZ")},
                    { "message", message},
                    { "level", TalsaVik.DependencyServices.LogLevel.Error.ToString()},
                    { "applicationId", applicationId}
                };
                Analytics.TrackEvent(eventname, properties);
            }
        }

        /// <summary>
        /// The exception is not sent; only the message is tracked.
        /// </summary>
        public override void Error(string tag, string message, Exception exception)
        {
            if (!Initialized)
            {
                throw new Exception("Not initialized! Please call Initialize(parameters) before using!!");
            }

            if (TalsaVik.DependencyServices.LogLevel.Error >= logLevel)
            {
                Log.Verbose(tag, message);
                var eventname = "Log";
                var properties = new Dictionary<string, string>() {
                    { "tag", tag},
                    { "timestamp", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.FFFFFFFZ")},
                    { "message", message},
                    { "level", TalsaVik.DependencyServices.LogLevel.Error.ToString()},
                    { "applicationId", applicationId}
                };
                Analytics.TrackEvent(eventname, properties);
            }

        }

        public override void Assert(string tag, string message)
        {
            if (!Initialized)
            {
                throw new Exception("Not initialized! Please call Initialize(parameters) before using!!");
            }

            // Assert follows the same pattern; the level property carries the enum name "Assert".
            if (TalsaVik.DependencyServices.LogLevel.Assert >= logLevel)
            {
                Log.Verbose(tag, message);
                var eventname = "Log";
                var properties = new Dictionary<string, string>() {
                    { "tag", tag},
                    { "timestamp", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.FFFFFFFZ")},
                    { "message", message},
                    { "level", TalsaVik.DependencyServices.LogLevel.Assert.ToString()},
                    { "applicationId", applicationId}
                };
                Analytics.TrackEvent(eventname, properties);
            }
        }
    }
}
