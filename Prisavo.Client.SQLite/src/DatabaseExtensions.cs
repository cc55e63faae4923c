using System.Collections;
using System.Linq.Expressions;
using System.Reflection;
using SQLite;
using SQLiteNetExtensions.Attributes;
using SQLiteNetExtensions.Extensions;

namespace Prisavo.Client.SQLite;

public static class DatabaseExtensions
{
    public static async Task<T?> FirstOrDefaultAsync<T>(this AsyncTableQuery<T> query,  Expression<Func<T, bool>> selector) where T : new()
    {
        return await query.Where(selector).FirstOrDefaultAsync();
    }
    
    /// <summary>
    /// Deletes every record in a single transaction; with the locking connection the transaction
    /// waits for any other one to finish first.
    /// </summary>
    public static async Task DeleteAllAsync<T>(this SQLiteAsyncConnection connection, IEnumerable<T> entities) 
    {
        //open the connection and set a lock to only allow one operation one the db at a time
        await connection.RunAndWaitInTransactionAsync(con =>
        {
            foreach (var entity in entities)
            {
                con.Delete(entity, true);   
            }
            
        });
    }


    /// <summary>
    /// Writes each related record with a plain update and then walks its relations too, reusing the
    /// visited-type set to stop on cycles.
    /// </summary>
    public static void ForceUpdateChildren<T>(this SQLiteConnection connection, T entity,
        HashSet<Type>? ignoreTypes = default)
    {
        ignoreTypes ??= [];

        var manyPropertyInfos =
            entity?
                .GetType()
                .GetProperties()
                .Where(info => info.IsDefined(typeof(OneToManyAttribute), inherit: true) &&
                               !ignoreTypes.Contains(info.PropertyType)) ??
            [];

        var oneToOnePropertyInfos =
            entity?
                .GetType()
                .GetProperties()
                .Where(info => info.IsDefined(typeof(OneToOneAttribute), inherit: true) &&
                               !ignoreTypes.Contains(info.PropertyType)) ?? [];

        var manyToManyPropertyInfos =
            entity?
                .GetType()
                .GetProperties()
                .Where(info => info.IsDefined(typeof(ManyToManyAttribute), inherit: true) &&
                               !ignoreTypes.Contains(info.PropertyType.GetElementType() ?? info.PropertyType.GenericTypeArguments.FirstOrDefault() ?? info.PropertyType)) ?? [];

        var manyToOneInfos =
            entity?
                .GetType()
                .GetProperties()
                .Where(info => info.IsDefined(typeof(ManyToOneAttribute), inherit: true) &&
                               !ignoreTypes.Contains(info.PropertyType)) ?? [];

        // Marks this type as visited so that no relation of this type is followed deeper down (a
        // many-to-many collection by its element type); each child gets its own copy, so siblings
        // of one type are all walked.
        ignoreTypes.Add(entity!.GetType());

        foreach (var childInfo in manyPropertyInfos.Concat(manyToManyPropertyInfos))
        {
            if (childInfo.GetValue(entity) is not IEnumerable children)
            {
                continue;
            }

            // Children are updated as rows; a child that has no row yet is not inserted here.
            connection.UpdateAll(children);
            foreach (var child in children)
            {
                //reset relationships
                connection.ForceUpdateChildren(child, [.. ignoreTypes]);
            }
        }

        foreach (var childInfo in oneToOnePropertyInfos)
        {
            var child = childInfo.GetValue(entity);
            if (child is not null)
            {
                connection.Update(child);
                //reset relationships
                connection.ForceUpdateChildren(child, [.. ignoreTypes]);
            }
        }

        foreach (var childInfo in manyToOneInfos)
        {
            var child = childInfo.GetValue(entity);
            if (child is not null)
            {
                connection.Update(child);
                //reset relationships
                connection.ForceUpdateChildren(child, [.. ignoreTypes]);
            }
        }
    }

    /// <summary>
    /// wait for all running transactions to finish before running your actions in the transaction context.
    /// </summary>
    /// <param name="connection"></param>
    /// <param name="action"></param>
    /// <returns></returns>
    public static Task RunAndWaitInTransactionAsync(this SQLiteAsyncConnection connection, Action<SQLiteConnection> action)
    {
        // The transaction's own task is returned: it ends once the action has run and the
        // transaction is committed, or fails with the action's error after the rollback.
        // Quick & dirty way to cast to https://nuget.org/packages/sqlite-net-locking-async
        // to make sure you can use this connection for Multi threading if you change it in the future
        if (connection is SQLiteLockingAsyncConnection wrapper)
        {
            // Goes through the semaphore wrapper so that only one transaction runs at a time on
            // this connection.
            return wrapper.RunInTransactionAsync(action);
        }

        return connection.RunInTransactionAsync(action);
    }
}
