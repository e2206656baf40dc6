/*
 * Holds one shared instance of each registered logger, built lazily on first access and looked up
 * by name. Every caller asking for the same name gets the same object, so url, level and the
 * database connection are shared by DroidLogger and LoggerService.
 */
using System;
using System.Collections.Generic;

namespace TalsaVik.Droid
{
    internal class LoggerFactory
    {
        private static LoggerFactory _instance;
        private static Object synclock = new Object();
        private Dictionary<string, TalsaVik.DependencyServices.ILogger> _loggerImpls;

        /// <summary>
        /// Both loggers are built here, so the first access to the factory already opens the
        /// default log database.
        /// </summary>
        private LoggerFactory()
        {
            _loggerImpls = new Dictionary<string, TalsaVik.DependencyServices.ILogger>();

            _loggerImpls.Add(Logger.CustomLogger.Name, new Logger.CustomLogger());
            _loggerImpls.Add(Logger.HoneywellMobileCenter.Name, new Logger.HoneywellMobileCenter());
        }

        internal static LoggerFactory LoggerFactoryInstance
        {
            get
            {
                // The lock is taken only while the instance is still null, and the second check
                // keeps two threads from both building it.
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

        /// <summary>
        /// An unknown name falls back to the CustomLogger instance; a null name makes the
        /// dictionary lookup throw.
        /// </summary>
        internal TalsaVik.DependencyServices.ILogger GetLogger(string loggerImpl)
        {
            TalsaVik.DependencyServices.ILogger ret;
            _loggerImpls.TryGetValue(loggerImpl, out ret);

            if (ret == null)
            {
                _loggerImpls.TryGetValue(Logger.CustomLogger.Name, out ret);
            }

            return ret;
        }
    }
}
