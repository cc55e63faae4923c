/*
 * Thrown when SqliteDatabase has no provider to open a connection from.
 */
namespace Prisavo.Client.SQLite;

public class DatabaseInitializationException : Exception
{
    public DatabaseInitializationException() : base("No IDatabaseProvider has been registered")
    {
    }
}
