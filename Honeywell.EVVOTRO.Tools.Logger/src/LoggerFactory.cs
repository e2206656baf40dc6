/*
 * Lazily creates one shared factory that registers a single CustomLogger under its Name and
 * resolves logger names against that registry, falling back to the CustomLogger for unknown names.
 * Every caller, each SmartConfigLogger included, therefore shares the same logger instance and its
 * settings.
 */
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using System.Collections.Generic;

namespace Honeywell.EVVOTRO.Tools.Logger
{
    internal class LoggerFactory
    {
        private LoggerFactory()
        {
            _loggerImpls = new Dictionary<string, ILogger>();
            _loggerImpls.Add(CustomLogger.Name, new CustomLogger());
        }

        internal static LoggerFactory LoggerFactoryInstance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once the instance exists,
                // and the inner check stops two threads that both passed the outer one from each
                // constructing a factory.
                if (_instance == null)
                {
                    lock (synclock)
                    {
                        if (_instance == null)
                        {
                            _instance = new LoggerFactory();
                        }
                    }
                }
                return _instance;
            }
        }

        private static LoggerFactory _instance;

        internal ILogger GetLogger(string loggerImpl)
        {
            ILogger retVal;
            _loggerImpls.TryGetValue(loggerImpl, out retVal);
            if (retVal == null)
            {
                _loggerImpls.TryGetValue(CustomLogger.Name, out retVal);
            }
            return retVal;
        }

        private Dictionary<string, ILogger> _loggerImpls;

        private static object synclock = new object();
    }
}
