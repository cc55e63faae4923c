using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using PasswordServer.Client.Api.Data;
using PasswordServer.Client.Api.Data.SApi;
using Refit;

namespace PasswordServer.Client.Api.Interfaces;

/// <summary>
///     Interface for API version 7. Every method carries the bearer token, and the cancellation tokens are optional.
/// </summary>
[Headers("Authorization: Bearer")]
public interface IRestApiV7 : IRestApiCommon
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
    Task<string> GetCredentialPassword(Guid id, Data.UsageComment usageComment, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Gets a list of passwords that should be cached locally for offline usage.
    /// </summary>
    /// <returns>
    ///     Key value pair of ids and passwords
    /// </returns>
    [Post("/api/credential/syncoffline")]
    Task<Dictionary<Guid, string>> SyncOffline([Body] Data.UsageComment usageComment,
        CancellationToken cancellationToken = default);

    /// <summary>
    ///     Gets the number of days the client can stay offline before they are required to login again to sync new cache.
    /// </summary>
    /// <returns>
    ///     The number of days. If it should be disabled -1 is returned.
    /// </returns>
    [Get("/api/credential/daysTillOfflineExpiry")]
    Task<int> GetDaysTillOfflineExpiry(CancellationToken cancellationToken = default);

    /// <summary>
    ///     Returns if the server supports offline availability
    /// </summary>
    /// <returns>True for supported, else false</returns>
    [Get("/api/credential/isOfflineAvailable")]
    Task<bool> IsOfflineAvailable(CancellationToken cancellationToken = default);

    /// <summary>
    ///     Returns a package with all credentials that should be cached locally for offline usage.
    /// </summary>
    /// <returns>
    ///     The response holding the offline package
    /// </returns>
    [Get("/api/credential/offlinepackage/{includeAttachments}/")]
    Task<HttpResponseMessage> GetOfflinePackage(Data.UsageComment usageComment, bool includeAttachments,
        CancellationToken cancellationToken = default);

    /// <summary>
    ///     Updates the CredentialGroup at the specified id
    /// </summary>
    /// <param name="credentialGroup">The data. Must not be null.</param>
    [Put("/api/credentialGroup/{credentialGroup.Id}")]
    Task UpdateCredentialGroup([Body] CredentialGroup credentialGroup, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Updates the Credential at the specified id
    /// </summary>
    /// <param name="credential">The data. Must not be null.</param>
    [Put("/api/credential/{credential.Id}")]
    Task UpdateCredential([Body] Credential credential, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Gets the attachment
    /// </summary>
    /// <param name="credentialId">The id of the credential. Must not be null</param>
    /// <param name="attachmentId">The id of the attachment. Must not be null</param>
    /// <param name="cancellationToken"></param>
    /// <returns>The response holding the attachment</returns>
    [Get("/api/credential/{credentialId}/attachment/{attachmentId}")]
    Task<HttpResponseMessage> GetAttachment(Guid credentialId, Guid attachmentId,
        CancellationToken cancellationToken = default);

    /// <summary>
    ///     Adds an attachment to a credential
    /// </summary>
    /// <param name="credentialId">The credential id</param>
    /// <param name="attachment">The attachment</param>
    /// <param name="cancellationToken"></param>
    /// <returns>The attachment id</returns>
    [Post("/api/credential/{credentialId}/attachment")]
    Task<Guid> AddAttachment(Guid credentialId, [Body(BodySerializationMethod.Serialized)] Data.Attachment attachment,
        CancellationToken cancellationToken = default);

    /// <summary>
    ///     Removes an attachment from a credential
    /// </summary>
    /// <param name="id">The attachment id to delete</param>
    /// <param name="cancellationToken"></param>
    [Delete("/api/attachment/{id}")]
    Task DeleteAttachment(Guid id, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Gets a list of information about the server
    /// </summary>
    /// <returns>
    ///     Key value pair of fields and values
    /// </returns>
    [Get("/api/server")]
    Task<AboutServer> GetServerInfo(CancellationToken cancellationToken = default);

    /// <summary>
    ///     Gets the metadata of the offline package
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns>The offline package metadata</returns>
    [Post("/api/offlineServices/offlinePackageMetadata")]
    Task<OfflinePackageMetadata> GetOfflinePackageMetadata(CancellationToken cancellationToken = default);

    /// <summary>
    ///     Gets the path info part for credential cached to local storage. Used to match the folder for collections.
    /// </summary>
    /// <param name="id">The credential id</param>
    /// <returns>The path info if allowed by storage policies</returns>
    [Post("/sapi/credential/{id}/pathinfocache")]
    Task<List<PathInfoPart>> GetPathInfo(Guid id, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Gets the path info part for credential cached to local storage. Used to match the folder for collections.
    /// </summary>
    /// <param name="id">The credential id</param>
    /// <returns>The path info if allowed by storage policies</returns>
    [Get("/sapi/credential/{id}/pathinfocache")]
    Task<PathInfoPart> GetPathInfoForCredential(Guid id, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Gets the combined traversal info for a folder
    /// </summary>
    /// <param name="id">The credential group id</param>
    /// <returns>The combined traversal info</returns>
    [Get("/sapi/credentialGroup/{id}/traversal/")]
    Task<CombinedInfo> GetCombinedInfo(Guid id, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Gets the combined traversal info for the root folder
    /// </summary>
    /// <returns>The combined traversal info</returns>
    [Get("/sapi/credentialGroup/traversal/root")]
    Task<CombinedInfo> GetCombinedInfoForRoot(CancellationToken cancellationToken = default);

    /// <summary>
    ///     Gets the TOTP from the server
    /// </summary>
    /// <param name="id">The credential id</param>
    /// <param name="cancellationToken"></param>
    /// <returns>Totp data</returns>
    [Get("/sapi/credential/{id}/totp")]
    Task<Totp> GetCredentialTotp(Guid id, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Gets the combined traversal info for an attachment
    /// </summary>
    /// <param name="id">The attachment id</param>
    /// <returns>The combined traversal info</returns>
    [Get("/sapi/attachment/{id}/traversal/")]
    Task<AttachmentCombinedInfo> GetAttachmentCombinedInfo(Guid id, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Gets the combined credential detail for a credential
    /// </summary>
    /// <param name="id">The credential id</param>
    /// <returns>The credential detail</returns>
    [Get("/sapi/credential/{id}")]
    Task<CredentialDetailOrError> GetCredentialDetail(Guid id, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Gets the combined credential detail for a credential
    /// </summary>
    /// <param name="id">The credential id</param>
    /// <returns>The credential detail</returns>
    [Get("/sapi/credential/{id}/readonly")]
    Task<CredentialDetail> GetReadOnlyCredentialDetail(Guid id, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Gets the combined credential detail for a credential
    /// </summary>
    /// <param name="id">The credential id</param>
    /// <param name="comment">the comment to log with this request</param>
    /// <returns>The credential detail</returns>
    [Post("/sapi/credential/{id}/usagecomment/")]
    Task<CredentialDetailOrError> GetCredentialDetailWithUsageComment(Guid id,
        [Body] Data.UsageComment comment, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Gets the combined credential detail for a credential
    /// </summary>
    /// <param name="id">The credential id</param>
    /// <param name="comment">the comment to log with this request</param>
    /// <returns>The credential detail</returns>
    [Post("/sapi/credential/{id}/usagecommentreadonly/")]
    Task<CredentialDetail> GetReadOnlyCredentialDetailWithUsageComment(Guid id,
        [Body] Data.UsageComment comment, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Gets a new credential detail. Should not be reused.
    /// </summary>
    /// <param name="id">The credential group id</param>
    /// <param name="cancellationToken"></param>
    /// <returns>The credential detail</returns>
    [Get("/sapi/credentialGroup/{id}/newCredential")]
    Task<CredentialDetail> GetNewCredentialDetail(Guid id, CancellationToken cancellationToken = default);
}
