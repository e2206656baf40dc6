/*
 * Holds the string keys of the parameter dictionary passed to Initialize. SmartConfigLogger reads
 * LOGGER_NAME to choose a logger. CustomLogger expects bool values for its flags, strings for the
 * name, path and URL, and an int for the expiration period.
 */
namespace Honeywell.EVVOTRO.Tools.Logger
{
    public static class LoggerConstants
    {
        public readonly static string ENABLED = "TalsaVik.Enabled";
        public readonly static string PUSH_TO_SERVER = "TalsaVik.PushToServer";
        public readonly static string LOGGER_NAME = "TalsaVik.LoggerName";
        public readonly static string LOGGER_PERSISTANCE_NAME = "TalsaVik.LoggerPersistance.Name";
        public readonly static string LOGGER_PERSISTANCE_PATH = "TalsaVik.LoggerPersistance.Path";
        public readonly static string SERVICE_URL_KEY = "TalsaVik.DependencyServices.SERVICE_URL";
        public readonly static string MOBILE_CENTER_KEY = "TalsaVik.DependencyService.MobileCenter";
        public readonly static string LOGGER_EXPIRATION_PERIOD = "TalsaVik.ExpirationPeriod";
    }
}
