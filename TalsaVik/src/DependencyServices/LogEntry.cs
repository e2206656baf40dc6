/*
 * One log record mapped to a SQLite table row. The database assigns the id on insert, and the
 * level is stored as the LogLevel enum.
 */
using SQLite;

namespace TalsaVik.DependencyServices
{
    public class LogEntry
    {
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
        public string tag { get; set; }
        public string timestamp { get; set; }
        public long timestampms { get; set; }
        public string message { get; set; }
        public LogLevel level { get; set; }
        public string applicationId { get; set; }

        public override string ToString()
        {
            // The text leaves out level, timestampms and applicationId.
            return string.Format("[Log: id={0}, tag={1}, timestamp={2}, message={3}]", id, tag, timestamp, message);
        }
    }
}
