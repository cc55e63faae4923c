/*
 * Points the shared SQLite provider at the log file and creates the Log table in it.
 */
using SQLite;
using Prisavo.Client.SQLite;


namespace PasswordServer.Client.Logging
{
    /// <summary>
    /// Creates the local logging database
    /// </summary>
    public class LoggingDatabaseProvider : SqliteDatabaseProvider
    {
        public LoggingDatabaseProvider(string dbFile)
        {
            DbFile = dbFile;
        }

        public override string DbFile { get; }


        public override void CreateTables(SQLiteConnection connection)
        {
            connection.CreateTable<Log>();
        }
    }
}
