/*
 * Keeps an optional SQLite connection that can be closed, or dropped along with its database file,
 * and opens a new async connection on request.
 */
using System;
using System.IO;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using SQLite;
using Environment = System.Environment;

namespace Honeywell.EVVOTRO.Tools.Logger.Droid.DependencyServices
{
    public class SQLiteAndroid : ISQLite
    {
        private SQLiteConnectionWithLock _conn;

        /// <summary>
        /// Clearing the field makes a second call do nothing. Afterwards it forces a garbage
        /// collection and waits for finalizers before returning.
        /// </summary>
        public void CloseConnection()
        {
            if (_conn != null)
            {
                _conn.Close();
                _conn.Dispose();
                _conn = null;

                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// Errors from closing are swallowed so that the file is still deleted. A missing file is
        /// not an error.
        /// </summary>
        public void DeleteDatabase(string path)
        {
            try
            {
                if (_conn != null)
                {
                    _conn.Close();
                }
            }
            catch
            {
            }

            if (File.Exists(path))
            {
                File.Delete(path);
            }

            _conn = null;
        }

        public SQLiteAsyncConnection GetAsyncConnection(string path)
        {
            // Passing false stores DateTime values as text, not ticks. The new connection is not
            // kept in _conn.
            return new SQLiteAsyncConnection(path, false);
        }
    }
}
