/*
 * Implements the storage contract on one lazily opened sqlite-net async connection obtained from
 * the provider. Every operation goes through the Connection property, which opens the connection
 * on first use and asks the provider to create tables on each access. Writes run InitializeModels
 * first so that ids and timestamps are set. Writes that include children use SQLiteNetExtensions
 * recursive calls, and several of them run inside RunAndWaitInTransactionAsync so that the locking
 * connection serializes them.
 */
using System.Linq.Expressions;
using SQLite;
using SQLiteNetExtensions.Extensions;
using SQLiteNetExtensionsAsync.Extensions;

namespace Prisavo.Client.SQLite;

public class SqliteDatabase : DatabaseBase
{
    private IDatabaseProvider? DatabaseProvider { get; }
    private SQLiteAsyncConnection? con;

    public SqliteDatabase(IDatabaseProvider provider)
    {
        DatabaseProvider = provider;
    }

    private SQLiteAsyncConnection Connection
    {
        get
        {
            // The connection is opened once and cached until CloseConnectionAsync clears it, and a
            // null provider throws DatabaseInitializationException. CreateTables below runs on
            // every access, not just the first, and receives the synchronous SQLiteConnection that
            // the provider casts to.
            con ??= (DatabaseProvider?.CreateConnection().GetConnection<SQLiteAsyncConnection>() ?? throw new DatabaseInitializationException());
            
            //create the table if the database has been recreated
            DatabaseProvider.CreateTables(new DataConnection(con.GetConnection()));
            
            return con;
        }
    }

    public override async Task CloseConnectionAsync()
    {
        if(con is not null)
        {
            await con.CloseAsync();
        }

        // Clearing the field makes the next Connection access open a new connection and create the
        // tables again.
        con = null;
    }

    /// <summary>
    /// Runs outside RunAndWaitInTransactionAsync, since SQLite refuses VACUUM inside a transaction.
    /// </summary>
    public override async Task VacuumAsync()
    {
        // cleans up unwanted table and other stuff
        await Connection.ExecuteAsync("VACUUM");
    }


    public override async Task<T> InsertAsync<T>(T entity, bool includeChildren = true)
    {
        // Ids and timestamps are filled before either branch, so the children written recursively
        // already carry keys.
        InitializeModels(entity);
        if (includeChildren)
        {
            // InsertOrReplaceWithChildren with recursive set to true also writes the related
            // objects, and it replaces a row whose key already exists rather than failing.
            await Connection.RunAndWaitInTransactionAsync(connection => connection.InsertOrReplaceWithChildren(entity, true));
        }
        else
        {
            // Without children, only the entity's own row is inserted.
            await Connection.InsertAsync(entity);
        }

        return entity;
    }

    public override async Task SaveAllAsync<T>(IEnumerable<T> entities)
    {
        // All entities share one transaction, so an exception for any of them rolls back the whole
        // batch.
        await Connection.RunAndWaitInTransactionAsync(connection => {
            foreach (var entity in entities)
            {
                InitializeModels(entity);
                connection.InsertOrReplaceWithChildren(entity, true);
                connection.ForceUpdateChildren(entity); //workaround bug that the child/relation data was not updated
            }
        });      
    }

    public override async Task<bool> UpdateAsync<T>(T entity, bool includeChildren = true)
    {
        // Example: an entity with Guid.Empty gets a fresh Id here, so no stored row matches, the
        // update counts zero rows and false is returned.
        InitializeModels(entity);
        // No row updated means the entity is not stored yet, so SaveAsync goes on to insert it.
        if (await Connection.UpdateAsync(entity) == 0)
        {
            return false;
        }

        if (includeChildren)
        {
            // Children are written only after the parent row was found and updated.
            await Connection.UpdateWithChildrenAsync(entity);
        }

        return true;
    }

    public override async Task SaveAsync<T>(T entity, bool includeChildren = true)
    {
        // On the insert path InitializeModels runs a second time; RecordCreatedAt keeps its first
        // value while RecordModifiedAt is refreshed.
        if (!await UpdateAsync(entity, includeChildren))
        {
            await InsertAsync(entity, includeChildren);
        }
    }

    public override async Task DeleteAsync<T>(T entity)
    {
        // Passes true as the recursive argument of the SQLiteNetExtensions delete.
        await Connection.DeleteAsync(entity, true);
    }

    public override async Task DeleteByIdAsync<T>(object id)
    {
        // Deletes by primary key alone; related rows are not visited.
        await Connection.DeleteAsync<T>(id);
    }

    public override async Task DeleteAllAsync<T>(IEnumerable<T> entities)
    {
        await Connection.DeleteAllAsync(entities);
    }

    public override async Task TruncateAsync<T>()
    {
        try
        {
            // The class name is used as the table name. If the statement throws for any reason,
            // every row is read and deleted one by one in a single transaction instead.
            await Connection.ExecuteAsync("DELETE FROM " + typeof(T).Name);
        }
        catch
        {
            var values = await ReadAsync<T>();
            await DeleteAllAsync(values);
        }
    }

    public override async Task<IEnumerable<T>> ReadAsync<T>()
    {
        return await Connection.Table<T>().ToListAsync();
    }

    public override async Task<IEnumerable<T>> ReadAsync<T>(Expression<Func<T, bool>> filter)
    {
        return await Connection.Table<T>().Where(filter).ToListAsync();
    }

    public override async Task<T?> FirstOrDefaultAsync<T>() where T : default
    {
        return await Connection.Table<T>().FirstOrDefaultAsync();
    }

    public override async Task<T?> FirstOrDefaultAsync<T>(Expression<Func<T, bool>> filter) where T : default
    {
        return await Connection.Table<T>().Where(filter).FirstOrDefaultAsync();
    }

    public override async Task<IEnumerable<T>> ReadAsync<T>(string query, params object[] args)
    {
        return await Connection.QueryAsync<T>(query, args);
    }

    public override async Task<T?> ReadWithChildrenAsync<T>(
        Guid id) where T : default
    {
        // Find gives null when no row has this id.
        return await Connection.FindWithChildrenAsync<T>(id, true);
    }

    public override async Task<IEnumerable<T>> ReadAllWithChildrenAsync<T>(Expression<Func<T, bool>>? filter = default)
    {
        // A null filter reads every row of the table, each with its relations loaded recursively.
        return await Connection.GetAllWithChildrenAsync(filter, true);
    }

    public override async Task<T?> GetChildren<T>(T? entity) where T : default
    {
        // A null entity is returned without touching the connection.
        if (entity is null)
        {
            return entity;
        }

        // Relations are loaded into the given instance, and that same instance is returned.
        await Connection.GetChildrenAsync(entity, true);
        return entity;
    }

    public override async Task<IEnumerable<T>> GetAllChildren<T>(IEnumerable<T> entities)
    {
        foreach (var entity in entities)
        {
            // One call per entity, each awaited in turn.
            await Connection.GetChildrenAsync(entity, true);
        }

        return entities;
    }

    public override async Task<TModel?> ReadAsync<TModel>(object id) where TModel : class
    {
        // Unlike ReadWithChildrenAsync this uses Get, which in sqlite-net throws when no row
        // matches instead of giving null.
        return await Connection.GetWithChildrenAsync<TModel>(id, true);
    }

    public override async Task<IEnumerable<TModel>> QueryAsync<TModel>(string query, params object[] args)
    {
        return await Connection.QueryAsync<TModel>(query, args);
    }

    public override async Task<IEnumerable<T>> QueryScalarsAsync<T>(string query, params object[] args)
    {
        return await Connection.QueryScalarsAsync<T>(query, args);
    }
}
