// Stands in for the SQLiteNetExtensions.Async package (not served here): the asynchronous extension
// methods that Prisavo.Client.SQLite calls, each run on the connection's own lock.
using System.Linq.Expressions;
using SQLite;
using SQLiteNetExtensions.Extensions;

namespace SQLiteNetExtensionsAsync.Extensions;

public static class AsyncOperations
{
    private static Task<T> RunAsync<T>(SQLiteAsyncConnection connection, Func<SQLiteConnection, T> action) =>
        Task.Run(() =>
        {
            var locked = connection.GetConnection();
            using (locked.Lock())
            {
                return action(locked);
            }
        });

    /// <summary>Updates the record and the foreign keys of the related records it holds.</summary>
    public static Task UpdateWithChildrenAsync(this SQLiteAsyncConnection connection, object element) =>
        RunAsync(connection, c => { RelationWalker.Write(c, element, false, false); return true; });

    public static Task DeleteAsync(this SQLiteAsyncConnection connection, object element, bool recursive) =>
        RunAsync(connection, c => { RelationWalker.Delete(c, element, recursive); return true; });

    /// <summary>The record with its relations filled, or null when no row has the key.</summary>
    public static Task<T?> FindWithChildrenAsync<T>(this SQLiteAsyncConnection connection, object primaryKey, bool recursive = false)
        where T : new() =>
        RunAsync(connection, c =>
        {
            var entity = c.Find<T>(primaryKey);
            if (entity is not null)
            {
                RelationWalker.GetChildren(c, entity, recursive);
            }

            return (T?)entity;
        });

    /// <summary>The record with its relations filled; throws when no row has the key.</summary>
    public static Task<T> GetWithChildrenAsync<T>(this SQLiteAsyncConnection connection, object primaryKey, bool recursive = false)
        where T : new() =>
        RunAsync(connection, c =>
        {
            var entity = c.Get<T>(primaryKey);
            RelationWalker.GetChildren(c, entity!, recursive);
            return entity;
        });

    public static Task<List<T>> GetAllWithChildrenAsync<T>(this SQLiteAsyncConnection connection,
        Expression<Func<T, bool>>? filter = null, bool recursive = false) where T : new() =>
        RunAsync(connection, c =>
        {
            var table = c.Table<T>();
            var entities = (filter is null ? table : table.Where(filter)).ToList();
            entities.ForEach(entity => RelationWalker.GetChildren(c, entity!, recursive));
            return entities;
        });

    public static Task GetChildrenAsync<T>(this SQLiteAsyncConnection connection, T element, bool recursive = false) =>
        RunAsync(connection, c => { RelationWalker.GetChildren(c, element!, recursive); return true; });
}
