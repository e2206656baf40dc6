namespace HydraCrossPlatform.DependencyServices
{
    /// <summary>
    /// Platform contract for writing to the app's log file and sending the logs.
    /// </summary>
    public interface ILogExporter
    {
        void Writelog(string log);

        void SendLogsAsync();
    }
}
