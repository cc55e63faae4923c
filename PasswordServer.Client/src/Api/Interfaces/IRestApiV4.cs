using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using PasswordServer.Client.Api.Data;
using Refit;

namespace PasswordServer.Client.Api.Interfaces;

/// <summary>
///     Interface for API version 4
/// </summary>
public interface IRestApiV4 : IRestApiCommon
{
    /// <summary>
    ///     Updates the CredentialGroup at the specified id
    /// </summary>
    /// <param name="credentialGroup">The data. Must not be null. Id must be the same.</param>
    [Put("/api/credentialGroup/{id}")]
    Task<HttpResponseMessage> UpdateCredentialGroup(Guid id, [Body] CredentialGroup credentialGroup,
        CancellationToken cancellationToken);

    /// <summary>
    ///     Updates the Credential at the specified id
    /// </summary>
    /// <param name="credential">The data. Must not be null. Id must be the same.</param>
    [Put("/api/credential/{credential.Id}")]
    Task UpdateCredential([Body] Credential credential, CancellationToken cancellationToken);


    /// <summary>
    ///     Gets the Credential password at the specified id
    /// </summary>
    /// <param name="id">The id of the credential. Must not be null</param>
    /// <param name="usageComment">The comment to log with this request</param>
    /// <returns>
    ///     Will return the Credential just at specified id.
    ///     Data will be the password as a string.
    /// </returns>
    [Post("/api/credential/{id}/password")]
    Task<string> GetCredentialPassword(Guid id, [Body] UsageComment usageComment, CancellationToken cancellationToken);


    /// <summary>
    ///     Gets a list of passwords that should be cached locally for offline usage.
    /// </summary>
    /// <returns>
    ///     Key value pair of ids and passwords
    /// </returns>
    [Post("/api/credential/syncoffline")]
    Task<Dictionary<Guid, string>> SyncOffline([Body] UsageComment usageComment, CancellationToken cancellationToken);

    /// <summary>
    ///     Gets the number of days the client can stay offline before they are required to login again to sync new cache.
    /// </summary>
    /// <returns>
    ///     The number of days. If it should be disabled -1 is returned.
    /// </returns>
    [Get("/api/credential/daysTillOfflineExpiry")]
    Task<int> GetDaysTillOfflineExpiry(CancellationToken cancellationToken);

    /// <summary>
    ///     Returns if the server supports offline availability
    /// </summary>
    /// <returns>True for supported, else false</returns>
    [Get("/api/credential/isOfflineAvailable")]
    Task<bool> IsOfflineAvailable(CancellationToken cancellationToken);
}
