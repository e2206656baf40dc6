using SQLite;
using System;

namespace Honeywell.EVVOTRO.Tools.Logger.DependencyServices
{
    /// <summary>
    /// Log entry, this class is used to maintain a store of log items for both local and server.
    /// </summary>
    public class LogEntry
    {
        /// <summary>
        /// Gets or sets the identifier of this log entry.
        /// </summary>
        /// <value>The identifier pk if autoincrement.</value>
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
        /// <summary>
        /// Gets or sets the tag.
        /// </summary>
        /// <value>The tag, this can usually be set as the fully qualified path from where the message is logged.</value>
        public string tag { get; set; }
        /// <summary>
        /// Gets or sets the timestamp.
        /// </summary>
        /// <value>The timestamp use DateTime.ToUniversal().</value>
        public string timestamp { get; set; }

        /// <summary>
        /// Gets or sets the timestampms - milliseconds..
        /// </summary>
        /// <value>The timestampms.</value>
        public Int64 timestampms { get; set; }
 
        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message that is logged</value>
        public string message { get; set; }
        /// <summary>
        /// Gets or sets the level.
        /// </summary>
        /// <value>The log level</value>
        public LogLevel level { get; set; }
        /// <summary>
        /// Gets or sets the application identifier.
        /// </summary>
        /// <value>The application identifier.</value>
        public string applicationId { get; set; }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="LogEntry"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="LogEntry"/>.</returns>
        public override string ToString()
        {
            // Leaves out level, timestampms and applicationId.
            return String.Format("[Log: id={0}, tag={1}, timestamp={2}, message={3}]", id, tag, timestamp, message);
        }
    }
}
