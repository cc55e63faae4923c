using PasswordServer.Client.Api.Data;
using Refit;

namespace PasswordServer.Client.Api.Interfaces;

/// <summary>
/// Unauthorized Api to get basic server information
/// </summary>
public interface IServerInfoApi
{
    /// <summary>
    ///     Asks the server for meta info
    /// </summary>
    /// <returns>Server Meta info</returns>
    [Get("/api/query/rest/serverinfo")]
    Task<ServerInfo> ServerInfo();
}
