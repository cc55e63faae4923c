/*
 * Refit create, list, read, update and delete calls on one resource, with single items addressed
 * by key in the path.
 */
using Refit;

namespace Prisavo.Client.Authentication;

public interface ICrudRestService<T, in TKey> where T : class
{
    [Post("")]
    Task<T> Create([Body] T payload);

    [Get("")]
    Task<List<T>> GetList();

    [Get("/{key}")]
    Task<T> Get(TKey key);

    [Put("/{key}")]
    Task Update(TKey key, [Body] T payload);

    [Delete("/{key}")]
    Task Delete(TKey key);
}
