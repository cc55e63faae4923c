namespace PasswordServer.Client.Logging
{
    /// <summary>
    /// Holds the configuration Database Logger as well as the service to send logs to.
    /// </summary>
    public class LogConfiguration
    {
        /// <summary>
        /// SQLite database file name as well as the local file path in which log entries are stored
        /// </summary>
        public string FilePath { get; set; }
        /// <summary>
        /// Endpoint to supply a log sync to.
        /// </summary>
        public string LogSyncEndpoint { get; set; }
        /// <summary>
        /// The number of days to store logs for before purging.
        /// </summary>
        public int LogRetentionDays { get; set; } = 30;
    }
}
