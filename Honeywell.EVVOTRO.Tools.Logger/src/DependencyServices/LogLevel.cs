/*
 * Severities ordered from low to high; their numeric order drives CustomLogger's level filter.
 */
namespace Honeywell.EVVOTRO.Tools.Logger.DependencyServices
{
    public enum LogLevel
    {
        VERBOSE,
        DEBUG,
        INFO,
        WARN,
        ERROR,
        ASSERT
    }
}
