/*
 * Forwards every ILogger call to a logger taken from the shared factory by name. Initialize picks
 * the name, caches the resolved logger and initializes it. The log methods and EnableLogger use
 * that cached logger, while logLevel, applicationId and Initialized look the logger up again on
 * each access. Because the factory keeps one instance per name, settings changed here are seen by
 * every other holder of that logger.
 */
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using System;
using System.Collections.Generic;

namespace Honeywell.EVVOTRO.Tools.Logger
{
    public class SmartConfigLogger : ILogger
    {
        private string _loggerName;
        private ILogger _loggerImpl;

        public LogLevel logLevel
        {
            get
            {
                return LoggerFactory.LoggerFactoryInstance.GetLogger(_loggerName).logLevel;
            }
            set
            {
                LoggerFactory.LoggerFactoryInstance.GetLogger(_loggerName).logLevel = value;
            }
        }

        public string applicationId
        {
            get
            {
                return LoggerFactory.LoggerFactoryInstance.GetLogger(_loggerName).applicationId;
            }
            set
            {
                LoggerFactory.LoggerFactoryInstance.GetLogger(_loggerName).applicationId = value;
            }
        }

        public bool Initialized
        {
            get
            {
                // Checking for a null name first avoids asking the factory for a null key, so this
                // reports false before Initialize has run.
                return _loggerName != null && LoggerFactory.LoggerFactoryInstance.GetLogger(_loggerName).Initialized;
            }
        }

        public void Assert(string tag, string message)
        {
            // _loggerImpl is set only by Initialize, so each forwarding method needs that call
            // first.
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
            object loggerNameString;
            // parameters must be non-null here. A missing LOGGER_NAME selects the CustomLogger,
            // and an unregistered name also ends up with it through the factory's fallback.
            if (parameters.TryGetValue(LoggerConstants.LOGGER_NAME, out loggerNameString))
            {
                _loggerName = loggerNameString as string;
            }
            else
            {
                _loggerName = CustomLogger.Name;
            }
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

        public ILogger GetLoggerForService(String className)
        {
            // Returns the shared factory logger itself, not a wrapper; any unknown name yields the
            // CustomLogger.
            return LoggerFactory.LoggerFactoryInstance.GetLogger(className);
        }
    }
}
