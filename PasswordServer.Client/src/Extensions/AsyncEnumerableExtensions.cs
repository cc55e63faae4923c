/*
 * Drains an async sequence into a list, honouring the cancellation token; ConfigureAwait(false)
 * lets the loop resume off the caller's synchronization context.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PasswordServer.Client.Extensions
{
    public static class AsyncEnumerableExtensions
    {
        public static async Task<List<T>> ToListAsync<T>(this IAsyncEnumerable<T> items, CancellationToken token = default)
        {
            var result = new List<T>();
            await foreach (var item in items.WithCancellation(token).ConfigureAwait(false))
                result.Add(item);
            return result;
        }
    }
}
