using System;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Xamarin.Forms;

namespace Honeywell.EVVOTRO.Tools.ExceptionHandling
{
    /// <summary>
    /// Reports handled errors. It is initialised with the logger's parameters once the logger is
    /// set up, and writes each error, with the place it came from, to the app's logger at Error
    /// level; the logger decides, as for every entry, whether it is kept.
    /// </summary>
    public class ExceptionHandler
    {
        private static readonly ExceptionHandler _instance = new ExceptionHandler();

        public static ExceptionHandler ExceptionHandlerInstance => _instance;

        public bool Initialized { get; private set; }

        public void initialize(Dictionary<string, object> parameters)
        {
            Initialized = true;
        }

        public void handleException(string source, Error error)
        {
            if (error == null)
            {
                return;
            }
            ILogger logger = DependencyService.Get<ILogger>();
            if (!Initialized || logger == null || !logger.Initialized)
            {
                return;
            }
            string message = error.ErrorCode + ": " + (error.Data?.Message ?? string.Empty);
            if (error.Data != null)
            {
                logger.Error(source, message, error.Data);
            }
            else
            {
                logger.Error(source, message);
            }
        }
    }
}
