/*
 * Checks the logger and exception handler that a started phone registers with DependencyService.
 * Each test gets ILogger, reaches its CustomLogger store through the SmartConfigLogger, empties it
 * with Drain, logs or handles errors, then drains again to see exactly what was kept. Draining
 * first matters because entries already in the store would otherwise show up in the results.
 */
using System;
using System.Linq;
using Android.App;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.Logger;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Xamarin.Forms;
using Xunit;

namespace Hydra.Tests
{
    /// <summary>
    /// The app's logger and error handler as the start sets them up (LoadSetup): what they keep
    /// in the log store, and what the log push service reads back from it.
    /// </summary>
    [Collection("Android host")]
    public class LoggerTests
    {
        /// <summary>
        /// The cast assumes the registered ILogger is a SmartConfigLogger; the store is looked up
        /// by CustomLogger.Name.
        /// </summary>
        static CustomLogger Store(ILogger logger) =>
            (CustomLogger)((SmartConfigLogger)logger).GetLoggerForService(CustomLogger.Name);

        /// <summary>
        /// Repeatedly takes the oldest entry and removes it until none is left, so the result runs
        /// oldest first; each task is waited on synchronously with Result and Wait.
        /// </summary>
        static LogEntry[] Drain(CustomLogger store)
        {
            var entries = new System.Collections.Generic.List<LogEntry>();
            for (LogEntry entry; (entry = store.getOldestLogEntry().Result) != null;)
            {
                entries.Add(entry);
                store.removeLogEntry(entry).Wait();
            }
            return entries.ToArray();
        }

        [Fact]
        public void LoggerKeepsEntriesWhileEnabledAtTheLevelsItsSettingPasses()
        {
            using var phone = new TestPhone();
            phone.Start();
            var logger = DependencyService.Get<ILogger>();
            Assert.True(logger.Initialized);
            var store = Store(logger);
            logger.EnableLogger(true);
            Drain(store);

            logger.Info("Jobs", "panel saved");
            // The expected entries show that Info is not kept at the current setting while Assert
            // is.
            logger.Assert("Jobs", "above the ERROR setting");
            logger.EnableLogger(false);
            logger.Error("Jobs", "not kept while disabled");
            logger.EnableLogger(true);
            // The exception yields a third ERROR entry after "read failed", which is why three
            // entries are expected though only two messages are compared.
            logger.Error("Jobs", "read failed", new InvalidOperationException("no reply"));

            var entries = Drain(store);
            Assert.Equal(new[] { "above the ERROR setting", "read failed" }, entries.Take(2).Select(e => e.message));
            Assert.Equal(3, entries.Length);
            Assert.Equal(new[] { LogLevel.ASSERT, LogLevel.ERROR, LogLevel.ERROR }, entries.Select(e => e.level));
            Assert.All(entries, e => Assert.Equal("SmartConfig", e.applicationId));
            Assert.Null(store.getOldestLogEntry().Result);
        }

        [Fact]
        public void HandledErrorsAreWrittenToTheLogWithTheirCode()
        {
            using var phone = new TestPhone();
            phone.Start();
            var logger = DependencyService.Get<ILogger>();
            var store = Store(logger);
            logger.EnableLogger(true);
            Drain(store);

            ExceptionHandler.ExceptionHandlerInstance.handleException("Splash", new Error { ErrorCode = ErrorCode.DataAccessError, Data = new Exception("disk full") });
            // A null error must not throw; only the first entry, from the coded error, is checked.
            ExceptionHandler.ExceptionHandlerInstance.handleException("Splash", null);

            var entry = Drain(store).First();
            Assert.Equal("Splash", entry.tag);
            // The message joins the ErrorCode name and the inner exception's message with ": ".
            Assert.Equal("DataAccessError: disk full", entry.message);
        }
    }
}
