/*
 * Implements ILogger by writing each entry to a local SQLite database, which is opened lazily from
 * a configuration delegate. Every write also purges entries older than the retention window.
 * GenerateLogTextAsync reads the database back as text for sharing.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Prisavo.Client.SQLite;
using System.Linq;

namespace PasswordServer.Client.Logging
{
    /// <summary>
    /// This logger is a basic logger implementation that stores logs in a local sqlite database and also auto purges old logs.
    /// </summary>
    public class DatabaseLogger : ILogger, ILogShareProvider
    {
        private IDatabase _logDatabase;

        public DatabaseLogger(Func<LogConfiguration> configuration)
        {
            Configuration = configuration;
        }

        private Func<LogConfiguration> Configuration { get; }

        /// <summary>
        /// The database is created on first use, so the file path is read from configuration only
        /// then. Later changes to FilePath have no effect.
        /// </summary>
        private IDatabase LogDatabase => _logDatabase ??= new SqliteDatabase(new LoggingDatabaseProvider(Configuration().FilePath));

        /// <summary>
        /// Because this is async void, callers return before the write finishes and never see its
        /// failures; all exceptions are swallowed.
        /// </summary>
        public async void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            try
            {
                await LogDatabase.InsertAsync(new Log
                {
                    LogTime = DateTimeOffset.Now,
                    Message = formatter(state, exception),
                    StackTrace = exception?.StackTrace,
                    LogLevel = logLevel
                }, true);
                // delete old logs
                var retentionDays = Configuration().LogRetentionDays;
                // Configuration is re-read on every call. With the default of 30 retention days,
                // each new entry deletes all rows logged more than 30 days before now.
                var maxOldLogDate = DateTimeOffset.Now.AddDays(-retentionDays);
                var logs = await LogDatabase.ReadAsync<Log>(log => log.LogTime < maxOldLogDate);
                await LogDatabase.DeleteAllAsync(logs);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Every level is accepted, so filtering happens only when logs are read back.
        /// </summary>
        public bool IsEnabled(LogLevel logLevel)
        {
            return true;
        }

        /// <summary>
        /// Scopes are not supported; no scope object is created.
        /// </summary>
        public IDisposable BeginScope<TState>(TState state)
        {
            return null;
        }

        public async Task<string> GenerateLogTextAsync(LogLevel logLevel, DateTimeOffset startDate)
        {
            // Keeps entries at or above the given level and on or after startDate, oldest first.
            // Each row is rendered through Log.ToString and separated by a blank line.
            const string sqlStatement =
                @"SELECT *
FROM Log
WHERE LogLevel >= ? AND LogTime >= ?
ORDER BY LogTime";
            var logs = await LogDatabase.QueryAsync<Log>(sqlStatement, logLevel, startDate);
            return String.Join("\n\n", logs);
        }
    }
}
