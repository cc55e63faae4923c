using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using PasswordServer.Client.Api.Data;
using Refit;

namespace PasswordServer.Client.Api.Interfaces;

/// <summary>
///     Interface for API version 5
/// </summary>
// ReSharper disable once CheckNamespace
public interface IRestApiV5 : IRestApiCommon
{
    /// <summary>
    ///     Gets the Credential password at the specified id
    /// </summary>
    /// <param name="id">The credential id. Must not be null</param>
    /// <returns>
    ///     Will return the Credential just at specified id.
    ///     Data will be the password as a string.
    /// </returns>
    [Get("/api/credential/{id}/password")]
    Task<string> GetCredentialPassword(Guid id, UsageComment usageComment, CancellationToken cancellationToken);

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

    /// <summary>
    ///     Returns a package with all credentials that should be cached locally for offline usage.
    /// </summary>
    /// <returns>
    ///     The response holding the offline package
    /// </returns>
    [Get("/api/credential/offlinepackage/{includeAttachments}/")]
    Task<HttpResponseMessage> GetOfflinePackage(UsageComment usageComment, bool includeAttachments,
        CancellationToken cancellationToken);

    /// <summary>
    ///     Updates the CredentialGroup at the specified id
    /// </summary>
    /// <param name="id">The id of the group. Must not be null</param>
    /// <param name="credentialGroup">The data. Must not be null. Id must be the same.</param>
    [Put("/api/credentialGroup/{id}")]
    Task<HttpResponseMessage> UpdateCredentialGroup(Guid id, [Body] CredentialGroup credentialGroup,
        CancellationToken cancellationToken);

    /// <summary>
    ///     Updates the Credential at the specified id
    /// </summary>
    /// <param name="id">The id of the credential. Must not be null</param>
    /// <param name="credentialGroup">The data. Must not be null. Id must be the same.</param>
    [Put("/api/credential/{id}")]
    Task<HttpResponseMessage> UpdateCredential(Guid id, [Body] Credential credentialGroup,
        CancellationToken cancellationToken);

    /// <summary>
    ///     Gets the actual attachment object
    /// </summary>
    /// <param name="credentialId">The id of the credential. Must not be null</param>
    /// <param name="attachmentId">The id of the attachment. Must not be null</param>
    /// <param name="cancellationToken"></param>
    /// <returns>The attachment</returns>
    [Get("/api/credential/{credentialId}/attachment/{attachmentId}")]
    Task<Attachment> GetAttachment(Guid credentialId, Guid attachmentId, CancellationToken cancellationToken);

    /// <summary>
    ///     Adds an attachment to a credential
    /// </summary>
    /// <param name="credentialId">The credential id</param>
    /// <param name="attachment">The attachment</param>
    /// <param name="cancellationToken"></param>
    /// <returns>The attachment id</returns>
    [Post("/api/credential/{credentialId}/attachment")]
    Task<Guid> AddAttachment(Guid credentialId, [Body(BodySerializationMethod.Serialized)] Attachment attachment,
        CancellationToken cancellationToken);

    /// <summary>
    ///     Removes an attachment from a credential
    /// </summary>
    /// <param name="id">The attachment id to delete</param>
    /// <param name="cancellationToken"></param>
    [Delete("/api/attachment/{id}")]
    Task DeleteAttachment(Guid id, CancellationToken cancellationToken);

    /// <summary>
    ///     Gets a list of information about the server
    /// </summary>
    /// <returns>
    ///     Key value pair of fields and values
    /// </returns>
    [Get("/api/server")]
    Task<AboutServer> GetServerInfo(CancellationToken cancellationToken);

    /// <summary>
    ///     Gets the password policy for the offline storage
    /// </summary>
    /// <returns>The policy</returns>
    [Get("/api/serverSettings/offlinepolicy")]
    Task<OfflinePasswordPolicy> GetOfflinePasswordPolicy(CancellationToken cancellationToken);
}
