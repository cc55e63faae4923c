/*
 * Base provider that opens a locking SQLite connection on a file in local application data,
 * leaving the table definitions to subclasses.
 */
using SQLite;

namespace Prisavo.Client.SQLite;

public abstract class SqliteDatabaseProvider : IDatabaseProvider
{
    public virtual string DbFile => 
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LocalDatabase.db");

    public virtual IDataConnection CreateConnection()
    {
        // The folder is created first so that SQLite can create the file in it; an existing folder
        // is left as it is.
        Directory.CreateDirectory(Path.GetDirectoryName(DbFile)!);
        // Create makes the file when it is missing; FullMutex lets the native connection be used
        // from several threads.
        return new DataConnection(
            new SQLiteLockingAsyncConnection(DbFile, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex));
    }
    
    public virtual void CreateTables(IDataConnection connection)
    {
        // The cast works only for a SQLiteConnection, which SqliteDatabase passes; the async
        // connection itself would throw InvalidCastException.
        CreateTables(connection.GetConnection<SQLiteConnection>());
    }

    public abstract void CreateTables(SQLiteConnection connection);
}
