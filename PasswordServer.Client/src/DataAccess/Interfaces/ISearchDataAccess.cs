/*
 * Runs one asynchronous text search that returns nullable SearchResults.
 */
using PasswordServer.Client.Api.Data;

namespace PasswordServer.Client.DataAccess.Interfaces;

public interface ISearchDataAccess
{
    Task<SearchResults?> Search(string search, CancellationToken token = default);
}
