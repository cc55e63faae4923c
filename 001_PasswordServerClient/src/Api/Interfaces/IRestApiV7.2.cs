using Microsoft.Extensions.Logging;
using PasswordServer.Client.Api.Data;
using PasswordServer.Client.Api.Data.SApi;
using Refit;

namespace PasswordServer.Client.Api.Interfaces;

/// <summary>
/// Refit reads the bearer token for every method here from the client's authorization header value
/// getter, so no method takes a token parameter.
/// </summary>
[Headers("Authorization: Bearer")]
public interface IRestApiV7 : IRestApiCommon
{
    /// <summary>
    /// A POST is used because the usage comment travels in the body along with the password
    /// request.
    /// </summary>
    [Post("/credential/{id}/password")]
    Task<string> GetCredentialPassword(Guid id, [Body] Data.UsageComment usageComment, CancellationToken cancellationToken = default);

    [Post("/credential/sync")]
    Task<Dictionary<Guid, string>> SyncOffline([Body] Data.UsageComment usageComment, CancellationToken cancellationToken = default);

    [Get("/getdaystillofflineexpiry")]
    Task<int> GetDaysTillOfflineExpiry(CancellationToken cancellationToken = default);

    [Get("/isofflineavailable")]
    Task<bool> IsOfflineAvailable(CancellationToken cancellationToken = default);

    /// <summary>
    /// Returns the raw response so the caller can stream the package; includeAttachments is sent as
    /// a query parameter since it is not the body.
    /// </summary>
    [Post("/offlinepackage")]
    Task<HttpResponseMessage> GetOfflinePackage([Body] Data.UsageComment usageComment, bool includeAttachments, CancellationToken cancellationToken = default);

    /// <summary>
    /// The route value comes from the Id property of the body object, so the group must carry its
    /// Id before the call.
    /// </summary>
    [Patch("/credentialgroup/{credentialGroup.Id}")]
    Task UpdateCredentialGroup([Body]CredentialGroup credentialGroup, CancellationToken cancellationToken = default);

    /// <summary>
    /// As with groups, the credential's own Id fills the route, so it must be set.
    /// </summary>
    [Patch("/credential/{credential.Id}")]
    Task UpdateCredential([Body] Credential credential, CancellationToken cancellationToken = default);

    [Get("/credentials/{credentialId}/attachments/{attachmentId}")]
    Task<HttpResponseMessage> GetAttachment(Guid credentialId, Guid attachmentId, CancellationToken cancellationToken = default);

    [Post("/credentials/{credentialId}/attachments")]
    Task<Guid> AddAttachment(Guid credentialId, [Body] Attachment attachment, CancellationToken cancellationToken = default);

    /// <summary>
    /// The attachment id is sent as a query parameter, not in the path.
    /// </summary>
    [Delete("/attachments")]
    Task DeleteAttachment(Guid id, CancellationToken cancellationToken = default);

    [Get("/about")]
    Task<AboutServer> GetServerInfo(CancellationToken cancellationToken = default);

    [Get("/offlinepackagemetadata")]
    Task<OfflinePackageMetadata> GetOfflinePackageMetadata(CancellationToken cancellationToken = default);

    [Get("/getpathinfo")]
    Task<List<PathInfoPart>> GetPathInfo(Guid id, CancellationToken cancellationToken = default);

    [Get("/getpathinfoforcredential")]
    Task<PathInfoPart> GetPathInfoForCredential(Guid id, CancellationToken cancellationToken = default);

    [Get("/getcombinedinfo")]
    Task<CombinedInfo> GetCombinedInfo(Guid id, CancellationToken cancellationToken = default);

    [Get("/getcombinedinfoforroot")]
    Task<CombinedInfo> GetCombinedInfoForRoot(CancellationToken cancellationToken = default);

    [Get("/getcredentialtotp")]
    Task<Totp> GetCredentialTotp(Guid id, CancellationToken cancellationToken = default);

    [Get("/getattachmentcombinedinfo")]
    Task<AttachmentCombinedInfo> GetAttachmentCombinedInfo(Guid id, CancellationToken cancellationToken = default);

    [Get("/getcredentialdetail")]
    Task<CredentialDetailOrError> GetCredentialDetail(Guid id, CancellationToken cancellationToken = default);

    [Get("/getreadonlycredentialdetail")]
    Task<CredentialDetail> GetReadOnlyCredentialDetail(Guid id, CancellationToken cancellationToken = default);

    /// <summary>
    /// A body on a GET is sent only because the Body attribute forces it; some servers and proxies
    /// drop such bodies.
    /// </summary>
    [Get("/getcredentialdetailwithusagecomment")]
    Task<CredentialDetailOrError> GetCredentialDetailWithUsageComment(Guid id, [Body] Data.SApi.UsageComment comment, CancellationToken cancellationToken = default);

    [Get("/getreadonlycredentialdetailwithusagecomment")]
    Task<CredentialDetail> GetReadOnlyCredentialDetailWithUsageComment(Guid id, [Body] Data.SApi.UsageComment comment, CancellationToken cancellationToken = default);

    [Get("/getnewcredentialdetail")]
    Task<CredentialDetail> GetNewCredentialDetail(Guid id, CancellationToken cancellationToken = default);
}
