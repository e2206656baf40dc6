/*
 * Shared state for the platform loggers: a level threshold that defaults to Error, an on/off
 * switch that defaults to on, and an initialized flag that a subclass sets once its Initialize
 * succeeds. The log methods are abstract, so each subclass decides how these flags gate output.
 */
using System;
using System.Collections.Generic;
using TalsaVik.DependencyServices;

namespace TalsaVik.Droid.Logger
{
    public abstract class BaseLogger : TalsaVik.DependencyServices.ILogger
    {
        public TalsaVik.DependencyServices.LogLevel logLevel { get; set; } = TalsaVik.DependencyServices.LogLevel.Error;
        public string applicationId { get; set; }

        protected bool _enabled = true;
        protected bool _isInitialized = false;

        public bool Initialized => _isInitialized;

        protected BaseLogger() { }

        /// <summary>
        /// Only flips the flag; the subclass log methods check it on each call.
        /// </summary>
        public void EnableLogger(bool enable)
        {
            _enabled = enable;
        }
        
        public abstract void Initialize(Dictionary<string, object> parameters);
        public abstract void Verbose(string tag, string message);

        public abstract void Debug(string tag, string message);

        public abstract void Info(string tag, string message);

        public abstract void Warn(string tag, string message);

        public abstract void Error(string tag, string message);

        public abstract void Error(string tag, string message, Exception exception);

        public abstract void Assert(string tag, string message);
    }
}
