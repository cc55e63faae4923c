using System.Threading.Tasks;
using PasswordServer.Client.Api.Data;
using Refit;

namespace PasswordServer.Client.Api.Interfaces;

/// <summary>
///     Interface for information about the server
/// </summary>
// ReSharper disable once CheckNamespace
public interface IServerInfoApi
{
    /// <summary>
    ///     Gets the information about the server
    /// </summary>
    /// <remarks>
    ///     the server version and server urls
    /// </remarks>
    /// <returns>information about the server</returns>
    [Get("/api/server")]
    Task<AboutServer> ServerInfo();
}
