/*
 * Declares two asynchronous data-access contracts: IDatabase for inserting, saving, updating,
 * deleting and querying entities, optionally with their child records, and IDatabaseProvider for
 * the database file, its connections and table creation. CreateTables receives an IDataConnection
 * as a parameter, so a connection from CreateConnection can be handed to it.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Prisavo.Client.SQLite;

public interface IDatabase
{
    Task CloseConnectionAsync();
    Task VacuumAsync();
    Task<T> InsertAsync<T>(T entity, bool includeChildren = true);
    /// <summary>
    /// SaveAllAsync is the only member whose T must derive from DataModelBase.
    /// </summary>
    Task SaveAllAsync<T>(IEnumerable<T> entities) where T : DataModelBase;
    Task<bool> UpdateAsync<T>(T entity, bool includeChildren = true);
    Task SaveAsync<T>(T entity, bool includeChildren = true);
    Task DeleteAsync<T>(T entity);
    Task DeleteByIdAsync<T>(object id);
    Task DeleteAllAsync<T>(IEnumerable<T> entities);
    Task TruncateAsync<T>() where T : new();
    /// <summary>
    /// The new() constraint on reads requires entity types to have a public parameterless
    /// constructor.
    /// </summary>
    Task<IEnumerable<T>> ReadAsync<T>() where T : new();
    Task<IEnumerable<T>> ReadAsync<T>(Expression<Func<T, bool>> filter) where T : new();
    Task<T> FirstOrDefaultAsync<T>() where T : new();
    Task<T> FirstOrDefaultAsync<T>(Expression<Func<T, bool>> filter) where T : new();
    Task<IEnumerable<T>> ReadAsync<T>(string query, params object[] args) where T : new();
    /// <summary>
    /// Looks up by Guid, unlike ReadAsync(object id), which also requires a class type.
    /// </summary>
    Task<T> ReadWithChildrenAsync<T>(Guid id) where T : new();
    Task<IEnumerable<T>> ReadAllWithChildrenAsync<T>(Expression<Func<T, bool>> filter = null) where T : new();
    Task<T> GetChildren<T>(T entity);
    Task<IEnumerable<T>> GetAllChildren<T>(IEnumerable<T> entities);
    Task<TModel> ReadAsync<TModel>(object id) where TModel : class, new();
    Task<IEnumerable<TModel>> QueryAsync<TModel>(string query, params object[] args) where TModel : new();
    /// <summary>
    /// Unlike QueryAsync, T here has no new() constraint.
    /// </summary>
    Task<IEnumerable<T>> QueryScalarsAsync<T>(string query, params object[] args);
}

public interface IDatabaseProvider
{
    string DbFile { get; }
    IDataConnection CreateConnection();
    void CreateTables(IDataConnection connection);
}
