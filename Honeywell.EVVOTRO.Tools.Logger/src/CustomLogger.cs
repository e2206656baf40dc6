/*
 * Writes each log call to the platform logger and, as a row, to a local SQLite table, once it
 * passes an enabled flag and a level filter. Construction opens a default database. Initialize
 * must then run: it reads settings from the parameter dictionary, reopens the database at the
 * configured name and path, and deletes expired rows before it marks the logger initialized. Every
 * level method throws until that has happened. The public async helpers read, delete and post
 * stored rows, and when pushing is on, each insert asks the platform, resolved through
 * Xamarin.Forms DependencyService, to start its background service.
 */
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Honeywell.EVVOTRO.Tools.Logger
{
    /// <summary>
    ///  This is the Custom Logger that extends <BaseLogger>
    /// </summary>
    /// <remarks>
    /// This class writes log messages to the platform logger and stores them
    /// in a local SQLite database.
    /// </remarks>
    public class CustomLogger : BaseLogger
    {
        /// <summary>
        /// Opens the default file through the platform path so the database field is set even
        /// before Initialize reopens it.
        /// </summary>
        public CustomLogger()
        {
            CreateDatabase();
        }

        /// <summary>
        /// A null dictionary is ignored entirely and leaves the logger uninitialized. A value is
        /// taken only when its boxed type matches exactly, so a string "true" for a flag or a long
        /// for the expiration is ignored and the default kept. An exception from the URL check,
        /// database creation or cleanup leaves Initialized false.
        /// </summary>
        public override void Initialize(Dictionary<string, object> parameters)
        {
            if (parameters != null)
            {
                // use the enabled flag from Application properties, overrides default
                if (parameters.ContainsKey(LoggerConstants.ENABLED))
                {
                    object enabledBoolString;
                    // _enabled starts true in BaseLogger, and only a boxed bool here changes it.
                    if (parameters.TryGetValue(LoggerConstants.ENABLED, out enabledBoolString)
                        && enabledBoolString is bool)
                    {
                        _enabled = (bool)enabledBoolString;
                    }
                }
                if (parameters.ContainsKey(LoggerConstants.PUSH_TO_SERVER))
                {
                    object pushToServerString;
                    if (parameters.TryGetValue(LoggerConstants.PUSH_TO_SERVER, out pushToServerString)
                        && pushToServerString is bool)
                    {
                        _pushToServer = (bool)pushToServerString;
                    }
                }
                if (parameters.ContainsKey(LoggerConstants.SERVICE_URL_KEY))
                {
                    object urlstring = null;
                    if (parameters.TryGetValue(LoggerConstants.SERVICE_URL_KEY, out urlstring) &&
                        urlstring is string)
                    {
                        url = (string)urlstring;
                    }
                }
                // url is a field, so a URL stored by an earlier Initialize call passes this check
                // even when the current dictionary has none.
                if (url == null)
                    throw new Exception("SERVICE_URL_KEY is required for Logger to work!");

                // Name and path are optional; when they are null, CreateDatabase falls back to
                // dbName and the platform's default folder.
                string persistanceName = null;
                if (parameters.ContainsKey(LoggerConstants.LOGGER_PERSISTANCE_NAME))
                {
                    object objectString = null;
                    if (parameters.TryGetValue(LoggerConstants.LOGGER_PERSISTANCE_NAME, out objectString) &&
                        objectString is string)
                    {
                        persistanceName = (string)objectString;
                    }
                }

                string persistancePath = null;
                if (parameters.ContainsKey(LoggerConstants.LOGGER_PERSISTANCE_PATH))
                {
                    object objectString = null;
                    if (parameters.TryGetValue(LoggerConstants.LOGGER_PERSISTANCE_PATH, out objectString) &&
                        objectString is string)
                    {
                        persistancePath = (string)objectString;
                    }
                }

                // Write to platform logger to verify this is passed
                DependencyService.Get<IPlatformLogger>().Log(LogLevel.INFO, "CustomLogger", "persistanceName = " + persistanceName);
                // These lines go straight to the platform logger because Info would throw while
                // _isInitialized is still false.
                DependencyService.Get<IPlatformLogger>().Log(LogLevel.INFO, "CustomLogger", "persistancePath = " + persistancePath);

                // Reopens the connection with the configured name and path; with neither given,
                // the same default file is opened again. A non-null name also replaces dbName for
                // later calls.
                CreateDatabase(persistanceName, persistancePath);

                // Record Expiration
                int expiration = DEFAULT_LOGGER_EXPIRATION;
                object expireString;
                if (parameters.ContainsKey(LoggerConstants.LOGGER_EXPIRATION_PERIOD)
                    && parameters.TryGetValue(LoggerConstants.LOGGER_EXPIRATION_PERIOD, out expireString)
                    && expireString is int)
                {
                    expiration = (int)expireString;
                }

                // Example: with the default of 7, rows whose timestampms lies more than seven days
                // before now are deleted before any new logging starts.
                CleanOldRecords(expiration);

                // Set last, so logging becomes possible only after the database exists and the
                // expired rows are gone.
                _isInitialized = true;
            }
        }

        /// <summary>
        /// Assigned on every CreateDatabase call; all reads and writes go through it, and most
        /// callers block on its async methods with Result or Wait.
        /// </summary>
        private SQLiteAsyncConnection database;     
        public override void Verbose(string tag, string message)
        {
            if (!Initialized)
                throw new System.Exception("Not initialized! Please call Initialize(parameters) before using!!");

            // The comparison uses enum order VERBOSE=0 up to ASSERT=5, so a message is kept when
            // its own level is at or above logLevel. With the default ERROR, only Error and Assert
            // pass.
            if (_enabled && LogLevel.VERBOSE >= logLevel)
            {
                DependencyService.Get<IPlatformLogger>().Log(LogLevel.VERBOSE, tag, message);
                InsertOrUpdateLogEntry(tag, message, LogLevel.VERBOSE);
            }
        }

        public override void Debug(string tag, string message)
        {
            if (!Initialized)
                throw new System.Exception("Not initialized! Please call Initialize(parameters) before using!!");

            // Example: with logLevel set to INFO (2), DEBUG (1) fails the check, and neither the
            // platform logger nor the table receives the message.
            if (_enabled && LogLevel.DEBUG >= logLevel)
            {
                DependencyService.Get<IPlatformLogger>().Log(LogLevel.DEBUG, tag, message);
                InsertOrUpdateLogEntry(tag, message, LogLevel.DEBUG);
            }
        }

        public override void Info(string tag, string message)
        {
            if (!Initialized)
                throw new System.Exception("Not initialized! Please call Initialize(parameters) before using!!");

            if (_enabled && LogLevel.INFO >= logLevel)
            {
                DependencyService.Get<IPlatformLogger>().Log(LogLevel.INFO, tag, message);
                InsertOrUpdateLogEntry(tag, message, LogLevel.INFO);
            }
        }

        public override void Warn(string tag, string message)
        {
            if (!Initialized)
                throw new System.Exception("Not initialized! Please call Initialize(parameters) before using!!");

            if (_enabled && LogLevel.WARN >= logLevel)
            {
                DependencyService.Get<IPlatformLogger>().Log(LogLevel.WARN, tag, message);
                InsertOrUpdateLogEntry(tag, message, LogLevel.WARN);
            }
        }

        public override void Error(string tag, string message)
        {
            if (!Initialized)
                throw new System.Exception("Not initialized! Please call Initialize(parameters) before using!!");

            if (_enabled && LogLevel.ERROR >= logLevel)
            {
                DependencyService.Get<IPlatformLogger>().Log(LogLevel.ERROR, tag, message);
                InsertOrUpdateLogEntry(tag, message, LogLevel.ERROR);
            }
        }

        public override void Error(string tag, string message, Exception exception)
        {
            if (!Initialized)
                throw new System.Exception("Not initialized! Please call Initialize(parameters) before using!!");
            
            if (_enabled && LogLevel.ERROR >= logLevel)
            {
                DependencyService.Get<IPlatformLogger>().Log(LogLevel.ERROR, tag, message);
                InsertOrUpdateLogEntry(tag, message, LogLevel.ERROR);
                // The stack trace is stored as a second ERROR row after the message row, while the
                // platform logger receives only the message; exception must be non-null here.
                InsertOrUpdateLogEntry(tag, exception.StackTrace, LogLevel.ERROR);
            }
        }

        public override void Assert(string tag, string message)
        {
            if (!Initialized)
                throw new System.Exception("Not initialized! Please call Initialize(parameters) before using!!");
            // Every setting passes here, since ASSERT is the highest level.
            if (_enabled && LogLevel.ASSERT >= logLevel)
            {
                DependencyService.Get<IPlatformLogger>().Log(LogLevel.ASSERT, tag, message);
                InsertOrUpdateLogEntry(tag, message, LogLevel.ASSERT);
            }
        }

        /// <summary>
        /// Returns the oldest log entry in the database.
        /// </summary>
        /// <returns>The oldest log entry.</returns>
        public async Task<LogEntry> getOldestLogEntry()
        {
            try
            {
                // No ORDER BY is applied, so this is the first row the table query yields.
                // FirstAsync throws on an empty table, and the catch turns that, like any other
                // failure, into null.
                return await database.Table<LogEntry>().FirstAsync();
            }
            catch(Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Removes the log entry.
        /// </summary>
        /// <returns>Task returns number of rows deleted.</returns>
        /// <param name="logEntry">Log entry.</param>
        public async Task<int> removeLogEntry(LogEntry logEntry)
        {
            // remove entry from database
            int rowsDeleted = 0;
            try
            {
                // The delete matches on the primary key id, and 0 means no row had that id; SQLite
                // errors propagate to the caller.
                rowsDeleted = await database.DeleteAsync(logEntry);
            }
            catch (SQLiteException e)
            {
                throw e;
            }
            return rowsDeleted;
        }

        /// <summary>
        /// Posts the log entry to server.
        /// </summary>
        /// <returns>A task that returns server response.</returns>
        /// <param name="logEntry">Log entry to be posted.</param>
        public async Task<string> postLogEntry(LogEntry logEntry)
        {
            // Uses the URL stored by Initialize, so it is null if Initialize has not run.
            return await DependencyService.Get<IPlatformLogger>().PostLogEntry(url, logEntry);
        }

        /// <summary>
        /// Create the database. 
        /// </summary>
        void CreateDatabase(string persistanceName = null, string persistancePath = null)
        {
            // A non-null persistanceName permanently replaces dbName. A given path is combined
            // with that name; otherwise the platform chooses the full file path.
            try
            {
                if (persistanceName != null)
                    dbName = persistanceName;

                string databasefilepath = null;
                if (persistancePath == null)
                {
                    // this gets the core path of the app in case the persistance path is not specificied
                    databasefilepath = DependencyService.Get<IPlatformLogger>().GetLogDbPath(dbName);
                }
                else
                {
                    // combine the path
                    databasefilepath = Path.Combine(persistancePath, dbName);
                }

                // A new connection object is assigned to the database field on each call, so later
                // calls use only the last file opened.
                database = new SQLiteAsyncConnection(databasefilepath, true);
            
                // if the db does not exist or has a different version 
                if (database.ExecuteScalarAsync<int>("PRAGMA user_version").Result == 0)
                {
                    // A user_version of 0 marks a new or unversioned file. Any existing LogEntry
                    // table in it is dropped, losing its rows, and then recreated, and the version
                    // is set to 1 so later opens of the same file keep their data.
                    if (database.ExecuteScalarAsync<String>("SELECT name FROM sqlite_master WHERE type='table' AND name='LogEntry'").Result != null)
                    {
                        database.DropTableAsync<LogEntry>().Wait();
                    }
                    database.CreateTableAsync<LogEntry>().Wait();
                    database.ExecuteAsync("PRAGMA user_version = 1").Wait();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        void CleanOldRecords(int expiration)
        {
            // Ticks are 100-nanosecond units, so dividing by 10000 gives local-time milliseconds
            // since year 1, the same scale InsertOrUpdateLogEntry stores in timestampms. Example:
            // an expiration of 7 puts the cutoff seven days before now; a negative value puts it
            // in the future and removes every current row.
            database.ExecuteAsync("DELETE FROM LogEntry WHERE timestampms < ?",
                DateTime.Now.AddDays(-expiration).Ticks/10000).Wait();
        }

        void InsertOrUpdateLogEntry(string tag, string message,LogLevel logLevel)
        {
            try
            {
                LogEntry logEntry = new LogEntry() { tag = tag };
                // timestamp is UTC text, while timestampms below comes from local time; the
                // cleanup compares only timestampms.
                logEntry.timestamp =DateTime.Now.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.FFFFFFF");
                logEntry.timestampms = DateTime.Now.Ticks/10000;
                logEntry.message = message;
                logEntry.level = logLevel;
                logEntry.applicationId = this.applicationId;

                // get the current max id of entry in db
                LogEntry lastRecord = database.Table<LogEntry>().OrderByDescending(x => x.id).FirstOrDefaultAsync().Result;
                // The new id is the current maximum plus one, or 1 for an empty table; with ids 1
                // to 5 stored, the new row gets 6, and InsertOrReplace writes it under that id.
                if(lastRecord != null)
                {
                    logEntry.id = lastRecord.id + 1;
                }
                else
                {
                    // if first record in db
                    logEntry.id= 1;
                }

                //insert the log entry to db
                try
                {
                    // While pushing is enabled, the platform's background service is asked to
                    // start after every stored entry.
                    database.InsertOrReplaceAsync(logEntry).Wait();

                    // start background service to push records to server
                    if(_pushToServer)
                        DependencyService.Get<IPlatformLogger>().StartBackgroundService();
                }
                catch (SQLiteException e)
                {
                    throw e;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Name of the Logger, used as its key in the logger factory.
        /// </summary>
        public static string Name = "Zenrerio.CustomLogger";

        /// <summary>
        ///  CustomLogger specific - remote url of the service .i.e "http://localhost:5000/api/logger"
        /// </summary>
        private string url;

        /// <summary>
        /// Set only from a boxed bool under PUSH_TO_SERVER; false otherwise.
        /// </summary>
        bool _pushToServer;

        /// <summary>
        /// Days of history kept when LOGGER_EXPIRATION_PERIOD is absent or is not a boxed int.
        /// </summary>
        private const int DEFAULT_LOGGER_EXPIRATION = 7;
        /// <summary>
        /// Database file name, used by the constructor and kept until a non-null persistanceName
        /// replaces it.
        /// </summary>
        string dbName = "Log.db3";
    }
}
