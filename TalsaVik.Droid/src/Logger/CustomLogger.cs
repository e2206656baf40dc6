/*
 * Writes messages to the Android log and keeps each accepted message as a LogEntry row in a local
 * SQLite database, which LoggerService later uploads to a server. The constructor opens a default
 * database. Initialize must then run with a service URL; it may reopen the database under another
 * name or path, and it deletes rows older than the expiration period. getOldestLogEntry,
 * postLogEntry and removeLogEntry are the read, send and delete steps that the upload service
 * calls in turn.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Android.App;
using Android.Content;
using Android.Util;
using TalsaVik.DependencyServices;
using Newtonsoft.Json;
using SQLite;

namespace TalsaVik.Droid.Logger
{
    public class CustomLogger : BaseLogger
    {
        /// <summary>
        /// Replaced whenever CreateDatabase runs, so calls after Initialize use the database
        /// Initialize chose.
        /// </summary>
        private SQLiteAsyncConnection database;
        private string url;
        /// <summary>
        /// Kept across CreateDatabase calls, so a later call with no name reuses the last name set.
        /// </summary>
        private string dbName    = "Log.db3";
        private bool _pushToServer = false;
        /// <summary>
        /// One slot, so only one insert at a time reads the highest id and then inserts.
        /// </summary>
        private readonly System.Threading.SemaphoreSlim logEntryIdLock = new System.Threading.SemaphoreSlim(1, 1);

        /// <summary>
        /// Days of rows kept when Initialize gets no int expiration value.
        /// </summary>
        private const int DEFAULT_LOGGER_EXPIRATION = 7;

        public static string Name = "Zenrerio.CustomLogger";

        public CustomLogger() : base()
        {
            CreateDatabase();
        }

        /// <summary>
        /// A null name keeps dbName, and a null path uses the ApplicationData folder; with no
        /// arguments, for example, the file is Log.db3 in that folder. Every database step here
        /// blocks on its async call.
        /// </summary>
        private void CreateDatabase(string persistanceName = null, string persistancePath = null)
        {
            try
            {
                if (persistanceName != null)
                {
                    this.dbName = persistanceName;
                }

                string dbPath = null;
                if (persistancePath == null)
                {
                    dbPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), dbName);
                }
                else
                {
                    dbPath = Path.Combine(persistancePath, dbName);
                }

                
                // create database
                database = new SQLiteAsyncConnection(dbPath, true);

                // user_version is 0 in a database this code has not prepared. Any LogEntry table
                // found then is dropped and rebuilt from the LogEntry mapping, and the version is
                // set to 1 so later opens leave the table and its rows alone.
                var versionQuery = database.ExecuteScalarAsync<int>("PRAGMA user_version").Result;
                if (versionQuery == 0)
                {
                    // Create Tables
                    var checkIfExists = database.ExecuteScalarAsync<String>("SELECT name FROM sqlite_master WHERE type='table' AND name='LogEntry'").Result;
                    if (checkIfExists != null)
                    {
                        database.DropTableAsync<LogEntry>().Wait();
                    }

                    database.CreateTableAsync<LogEntry>(CreateFlags.None).Wait();
                    database.ExecuteAsync("PRAGMA user_version = 1").Wait();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Rows are compared on timestampms, which insertOrUpdateLogEntry writes as local-time
        /// milliseconds. With expiration 7 the cutoff is now minus 7 × 86,400,000 ms, and every row
        /// older than that is deleted.
        /// </summary>
        private void CleanOldRecords(int expiration)
        {
            database.ExecuteAsync("DELETE FROM LogEntry WHERE timestampms < ?", DateTime.Now.AddDays(-expiration).Ticks / TimeSpan.TicksPerMillisecond).Wait();
        }

        /// <summary>
        /// A null dictionary does nothing and leaves the logger uninitialized, so every log method
        /// then throws. Values of the wrong type are ignored without error, and the current field
        /// value stays.
        /// </summary>
        public override void Initialize(Dictionary<string, object> parameters)
        {
            if (parameters != null)
            {
                
                if (parameters.ContainsKey(LoggerConstants.ENABLED))
                {
                    object enabled;
                    if (parameters.TryGetValue(LoggerConstants.ENABLED, out enabled))
                    {
                        if (enabled is bool)
                        {
                            _enabled = (bool) enabled;
                        }
                    }
                }

                if (parameters.ContainsKey(LoggerConstants.PUSH_TO_SERVER))
                {
                    object pushToServerObj;
                    if (parameters.TryGetValue(LoggerConstants.PUSH_TO_SERVER, out pushToServerObj))
                    {
                        if (pushToServerObj is bool)
                        {
                            _pushToServer = (bool)pushToServerObj;
                        }
                    }
                }

                if (parameters.ContainsKey(LoggerConstants.SERVICE_URL_KEY))
                {
                    object urlObj = null;
                    if (parameters.TryGetValue(LoggerConstants.SERVICE_URL_KEY, out urlObj))
                    {
                        if (urlObj is string)
                        {
                            url = (string)urlObj;
                        }
                    }
                }

                // url is a field, so a URL set by an earlier Initialize still passes this check
                // when the key is missing now.
                if (url == null)
                {
                    throw new Exception("SERVICE_URL_KEY is required for Logger to work!");
                }

                string loggerPersistanceName    = null;
                string loggerPersistancePath    = null;
                if (parameters.ContainsKey(LoggerConstants.LOGGER_PERSISTANCE_NAME))
                {
                    object obj = null;
                    if (parameters.TryGetValue(LoggerConstants.LOGGER_PERSISTANCE_NAME, out obj))
                    {
                        if(obj is string)
                        {
                            loggerPersistanceName = (string)obj;
                        }
                    }
                }

                if (parameters.ContainsKey(LoggerConstants.LOGGER_PERSISTANCE_PATH))
                {
                    object obj = null;
                    if (parameters.TryGetValue(LoggerConstants.LOGGER_PERSISTANCE_PATH, out obj))
                    {
                        if (obj is string)
                        {
                            loggerPersistancePath = (string)obj;
                        }
                    }
                }

                Log.Info("CustomLogger", "persistanceName = " + loggerPersistanceName);
                Log.Info("CustomLogger", "persistancePath = " + loggerPersistancePath);

                // Runs even without name or path keys, reopening the default database, and must
                // come before CleanOldRecords uses the connection.
                CreateDatabase(loggerPersistanceName, loggerPersistancePath);

                int expirationPeriod = DEFAULT_LOGGER_EXPIRATION;
                if(parameters.ContainsKey(LoggerConstants.LOGGER_EXPIRATION_PERIOD))
                {
                    if(parameters.TryGetValue(LoggerConstants.LOGGER_EXPIRATION_PERIOD, out object ep))
                    {
                        // Only a boxed int counts; a long 3L, for example, is ignored and 7 days
                        // apply.
                        if (ep is int)
                            expirationPeriod = (int)ep;
                    }
                }

                CleanOldRecords(expirationPeriod);

                // Set last, so an exception earlier in this method leaves a first Initialize
                // unmarked.
                _isInitialized = true;
            }
        }

        /// <summary>
        /// Every log method takes the same steps. It throws if not initialized and returns quietly
        /// if disabled. It writes to the Android log and stores a row only when its own level is at
        /// or above logLevel in the enum's numeric order. The row is stored by an async void call
        /// that is not awaited, so it may be written after the method returns.
        /// </summary>
        public override void Verbose(string tag, string message)
        {
            if (!Initialized)
            {
                throw new Exception("Not initialized! Please call Initialize(parameters) before using!!");
            }

            if (_enabled)
            {
                if (TalsaVik.DependencyServices.LogLevel.Verbose >= logLevel)
                {
                    Log.Verbose(tag, message);
                    insertOrUpdateLogEntry(tag, message, TalsaVik.DependencyServices.LogLevel.Verbose);
                }
            }
        }

        public override void Debug(string tag, string message)
        {
            if (!Initialized)
            {
                throw new Exception("Not initialized! Please call Initialize(parameters) before using!!");
            }

            if (_enabled)
            {
                if (TalsaVik.DependencyServices.LogLevel.Debug >= logLevel)
                {
                    Log.Debug(tag, message);
                    insertOrUpdateLogEntry(tag, message, TalsaVik.DependencyServices.LogLevel.Debug);
                }
            }
        }

        public override void Info(string tag, string message)
        {
            if (!Initialized)
            {
                throw new Exception("Not initialized! Please call Initialize(parameters) before using!!");
            }

            if (_enabled)
            {
                if (TalsaVik.DependencyServices.LogLevel.Information >= logLevel)
                {
                    Log.Info(tag, message);
                    insertOrUpdateLogEntry(tag, message, TalsaVik.DependencyServices.LogLevel.Information);
                }
            }
        }

        public override void Warn(string tag, string message)
        {
            if (!Initialized)
            {
                throw new Exception("Not initialized! Please call Initialize(parameters) before using!!");
            }

            if (_enabled)
            {
                if (TalsaVik.DependencyServices.LogLevel.Warning >= logLevel)
                {
                    Log.Warn(tag, message);
                    insertOrUpdateLogEntry(tag, message, TalsaVik.DependencyServices.LogLevel.Warning);
                }
            }
        }

        public override void Error(string tag, string message)
        {
            if (!Initialized)
            {
                throw new Exception("Not initialized! Please call Initialize(parameters) before using!!");
            }

            if (_enabled)
            {
                if (TalsaVik.DependencyServices.LogLevel.Error >= logLevel)
                {
                    Log.Error(tag, message);
                    insertOrUpdateLogEntry(tag, message, TalsaVik.DependencyServices.LogLevel.Error);
                }
            }
        }

        /// <summary>
        /// The Android log gets only the message, while the database gets two Error rows: the
        /// message, then exception.StackTrace, which is null for an exception that was never
        /// thrown. exception must not be null.
        /// </summary>
        public override void Error(string tag, string message, Exception exception)
        {
            if (!Initialized)
            {
                throw new Exception("Not initialized! Please call Initialize(parameters) before using!!");
            }

            if (_enabled)
            {
                if (TalsaVik.DependencyServices.LogLevel.Error >= logLevel)
                {
                    Log.Error(tag, message);
                    insertOrUpdateLogEntry(tag, message, TalsaVik.DependencyServices.LogLevel.Error);
                    insertOrUpdateLogEntry(tag, exception.StackTrace, TalsaVik.DependencyServices.LogLevel.Error);
                }
            }
        }

        public override void Assert(string tag, string message)
        {
            if (!Initialized)
            {
                throw new Exception("Not initialized! Please call Initialize(parameters) before using!!");
            }

            if (_enabled)
            {
                if (TalsaVik.DependencyServices.LogLevel.Assert >= logLevel)
                {
                    // Android's Log class has no per-level method for the Assert priority, so
                    // WriteLine takes it explicitly.
                    Log.WriteLine(LogPriority.Assert, tag, message);
                    insertOrUpdateLogEntry(tag, message, TalsaVik.DependencyServices.LogLevel.Assert);
                }
            }
        }

        /// <summary>
        /// Fields that need no id are filled before the lock is taken. timestamp is UTC text whose
        /// F format drops trailing zero digits of the fraction. timestampms counts local-time
        /// milliseconds, the unit CleanOldRecords compares against.
        /// </summary>
        public async void insertOrUpdateLogEntry(string tag, string message, TalsaVik.DependencyServices.LogLevel logLevel)
        {
            LogEntry logEntry = new LogEntry {
                tag = tag,
            };

            logEntry.timestamp = DateTime.Now.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.FFFFFFF");
            logEntry.timestampms = (long)(DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond);
            logEntry.message = message;
            logEntry.level = logLevel;
            logEntry.applicationId = applicationId;

            // The new id is the highest id plus one, e.g. 41 after 40, or 1 for an empty table.
            // Reading the maximum and inserting run one call at a time, so concurrent calls get
            // distinct ids.
            await logEntryIdLock.WaitAsync();
            try
            {
            LogEntry lastLogEntry  = await database.Table<LogEntry>().OrderByDescending(u => u.id).FirstOrDefaultAsync();
            if (lastLogEntry != null)
            {
                logEntry.id = lastLogEntry.id + 1;
            }
            else
            {
                logEntry.id = 1;
            }

            try
            {
                // InsertOrReplace overwrites any row that already has this id. When pushing is on,
                // each stored row sends a start command to LoggerService, which starts an upload
                // thread only if none is running.
                database.InsertOrReplaceAsync(logEntry).Wait();

                if (_pushToServer)
                {
                    Application.Context.StartService(new Intent(Application.Context, typeof(Services.LoggerService)));
                }
            }
            catch (SQLiteException ex)
            {
                throw ex;
            }
            }
            finally
            {
                // Released in finally, so a failed query or insert does not block all later
                // inserts.
                logEntryIdLock.Release();
            }
        }

        /// <summary>
        /// The query has no ordering, so it returns the first row in SQLite's table order. On an
        /// empty table First throws; that exception, like any other failure, is written to the
        /// console and becomes null, which LoggerService reads as nothing left to send.
        /// </summary>
        public async System.Threading.Tasks.Task<LogEntry> getOldestLogEntry()
        {
            try
            {
                LogEntry logEntry   = await database.Table<LogEntry>().FirstAsync();

                return logEntry;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        public async System.Threading.Tasks.Task<int> removeLogEntry(LogEntry logEntry)
        {
            int rowsDeleted = 0;
            try
            {
                rowsDeleted = await database.DeleteAsync(logEntry);
            }
            catch (SQLiteException ex)
            {
                throw ex;
            }

            return rowsDeleted;
        }

        /// <summary>
        /// Posts the whole entry, serialized as JSON, to the configured URL and returns the
        /// response body as text. HttpWebRequest throws a WebException for an error status, and
        /// ReadToEnd gives an empty string rather than null, so a response that does not throw
        /// always comes back non-null.
        /// </summary>
        public async System.Threading.Tasks.Task<string> postLogEntry(LogEntry logEntry)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.ContentType = "application/json";
            request.Method = "POST";

            using (var stream = await request.GetRequestStreamAsync())
            using (var writer = new StreamWriter(stream))
            {
                writer.Write(JsonConvert.SerializeObject(logEntry));
                writer.Flush();
                writer.Dispose();
            }

            var response = await request.GetResponseAsync();
            var responseStream = response.GetResponseStream();
            using (var sr = new StreamReader(responseStream))
            {
                return sr.ReadToEnd();
            }
        }
    }
}
