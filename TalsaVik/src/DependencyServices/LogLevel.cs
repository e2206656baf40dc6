/*
 * Log severity levels, with VERBOSE as 0 up to ASSERT as 5.
 */
namespace TalsaVik.DependencyServices
{
    public enum LogLevel
    {
        VERBOSE,
        DEBUG,
        INFO,
        WARN,
        ERROR,
        ASSERT,
    }

}
