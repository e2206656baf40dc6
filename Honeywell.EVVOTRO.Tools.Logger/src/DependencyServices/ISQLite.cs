namespace Honeywell.EVVOTRO.Tools.Logger.DependencyServices
{
    /// <summary>
    /// Abstraction for a platform-specific SQLite connection, so the path can be resolved and the
    /// file removed per platform.
    /// </summary>
    public interface ISQLite
    {
        /// <summary>
        /// Gets the async connection.
        /// </summary>
        /// <returns>The async connection.</returns>
        /// <param name="path">Path to the database file to open.</param>
        SQLite.SQLiteAsyncConnection GetAsyncConnection(string path);

        /// <summary>
        /// Closes the current connection.
        /// </summary>
        void CloseConnection();

        /// <summary>
        /// Deletes the database.
        /// </summary>
        /// <param name="path">Path to the database file to be deleted.</param>
        void DeleteDatabase(string path);
    }
}
