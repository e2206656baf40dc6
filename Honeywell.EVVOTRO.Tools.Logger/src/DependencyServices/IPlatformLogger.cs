/*
 * Platform services CustomLogger relies on: writing a log line, locating the default database
 * file, posting an entry to a URL, and starting the background service.
 */
using System;
using System.Threading.Tasks;

namespace Honeywell.EVVOTRO.Tools.Logger.DependencyServices
{
    public interface IPlatformLogger
    {
        string GetLogDbPath(string dbName);
        void Log(LogLevel level, string error, string message, Exception exception = null);
        Task<string> PostLogEntry(string url, LogEntry entry);
        void StartBackgroundService();
    }
}
