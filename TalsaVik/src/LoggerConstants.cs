/*
 * String keys, each starting with "TalsaVik.", that name logger options such as enabling, server
 * push, logger name, persistence name and path, service URL and expiration period.
 */
namespace TalsaVik
{
    public static class LoggerConstants
    {
        /// <summary>
        /// These are static readonly rather than const, so other assemblies read each value at run
        /// time instead of copying it in when compiled.
        /// </summary>
        public static readonly string ENABLED = "TalsaVik.Enabled";
        public static readonly string PUSH_TO_SERVER = "TalsaVik.PushToServer";
        public static readonly string LOGGER_NAME = "TalsaVik.LoggerName";
        public static readonly string LOGGER_PERSISTANCE_NAME = "TalsaVik.LoggerPersistance.Name";
        public static readonly string LOGGER_PERSISTANCE_PATH = "TalsaVik.LoggerPersistance.Path";
        public static readonly string SERVICE_URL_KEY = "TalsaVik.DependencyServices.SERVICE_URL";
        public static readonly string MOBILE_CENTER_KEY = "TalsaVik.DependencyService.MobileCenter";
        public static readonly string LOGGER_EXPIRATION_PERIOD = "TalsaVik.ExpirationPeriod";

    }
}
