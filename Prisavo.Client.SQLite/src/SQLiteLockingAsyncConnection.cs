/*
 * Adds a one-slot semaphore so that transactions started through this class run one at a time,
 * with later callers waiting their turn.
 */
using SQLite;

namespace Prisavo.Client.SQLite;

public class SQLiteLockingAsyncConnection : SQLiteAsyncConnection
{
    private readonly SemaphoreSlim transactionSemaphore = new(1);

    public SQLiteLockingAsyncConnection(string databasePath, bool storeDateTimeAsTicks = true)
        : base(databasePath, storeDateTimeAsTicks)
    {
    }

    public SQLiteLockingAsyncConnection(string databasePath, SQLiteOpenFlags openFlags, bool storeDateTimeAsTicks = true)
        : base(databasePath, openFlags, storeDateTimeAsTicks)
    {
    }

    public SQLiteLockingAsyncConnection(SQLiteConnectionString connectionString)
        : base(connectionString)
    {
    }

    /// <summary>
    /// Hides rather than overrides the base method, so only calls made through this type take the
    /// lock; RunAndWaitInTransactionAsync casts to this type to reach it.
    /// </summary>
    public async Task RunInTransactionAsync(Action<SQLiteConnection> action)
    {
        try
        {
            await transactionSemaphore.WaitAsync();
            //Assuming you want writes in a job queue, which is one at a time
            await base.RunInTransactionAsync(action);
        }
        finally
        {
            // Released in finally, so an action that throws or a failed commit still frees the
            // slot for the next waiter.
            transactionSemaphore.Release();
        }
    }
}
