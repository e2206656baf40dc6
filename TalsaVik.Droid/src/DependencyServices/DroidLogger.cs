/*
 * Forwards logging calls to one implementation chosen by name from the shared LoggerFactory
 * singleton. Initialize picks the name and caches that implementation, and the log methods call
 * the cached object. logLevel, applicationId and Initialized instead look the implementation up by
 * name on every access, so they all reflect the same shared instance.
 */
using System;
using System.Collections.Generic;
using TalsaVik.DependencyServices;
using TalsaVik.Droid.Logger;


namespace TalsaVik.Droid.DependencyServices
{
    internal class DroidLogger : ILogger
    {
        /// <summary>
        /// Set only by Initialize; while it is null, Initialized reports false.
        /// </summary>
        private string _loggerName;
        /// <summary>
        /// Null until Initialize runs, so every log method and EnableLogger need Initialize first.
        /// </summary>
        private ILogger _loggerImpl;

        /// <summary>
        /// Reads and writes go straight to the factory's instance, so a level set here is seen by
        /// every other holder of that logger; before Initialize the name is null and the dictionary
        /// lookup throws.
        /// </summary>
        public LogLevel logLevel { get => LoggerFactory.LoggerFactoryInstance.GetLogger(_loggerName).logLevel; set => LoggerFactory.LoggerFactoryInstance.GetLogger(_loggerName).logLevel = value; }
        public string applicationId { get => LoggerFactory.LoggerFactoryInstance.GetLogger(_loggerName).applicationId; set => LoggerFactory.LoggerFactoryInstance.GetLogger(_loggerName).applicationId = value; }
        public bool Initialized => _loggerName != null && LoggerFactory.LoggerFactoryInstance.GetLogger(_loggerName).Initialized;

        public void Assert(string tag, string message)
        {
            _loggerImpl.Assert(tag, message);
        }

        public void Debug(string tag, string message)
        {
            _loggerImpl.Debug(tag, message);
        }

        public void Error(string tag, string message)
        {
            _loggerImpl.Error(tag, message);
        }

        public void Error(string tag, string message, Exception exception)
        {
            _loggerImpl.Error(tag, message, exception);
        }

        public void Info(string tag, string message)
        {
            _loggerImpl.Info(tag, message);
        }

        public void Initialize(Dictionary<string, object> parameters)
        {
            // parameters must not be null here. A non-string LOGGER_NAME value becomes null
            // through as, and a missing key selects CustomLogger. An unknown name also ends at
            // CustomLogger through the factory's fallback.
            if (parameters.TryGetValue(LoggerConstants.LOGGER_NAME, out object loggerNameObj))
            {
                _loggerName = loggerNameObj as string;
            }
            else
            {
                _loggerName = CustomLogger.Name;
            }

            // The same dictionary is passed on, so the implementation reads its own settings from
            // it.
            _loggerImpl = LoggerFactory.LoggerFactoryInstance.GetLogger(_loggerName);
            _loggerImpl.Initialize(parameters);
        }

        public void Verbose(string tag, string message)
        {
            _loggerImpl.Verbose(tag, message);
        }

        public void Warn(string tag, string message)
        {
            _loggerImpl.Warn(tag, message);
        }

        public void EnableLogger(bool enable)
        {
            _loggerImpl.EnableLogger(enable);
        }
    }
}
