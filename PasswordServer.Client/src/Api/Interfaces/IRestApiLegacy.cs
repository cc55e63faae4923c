using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using PasswordServer.Client.Api.Data;
using Refit;

namespace PasswordServer.Client.Api.Interfaces;

/// <summary>
///     Interface for API version 2
/// </summary>
public interface IRestApiLegacy : IRestApiCommon
{
    /// <summary>
    ///     Gets the Credential password at the specified id
    /// </summary>
    /// <param name="id">The id of the credential. Must not be null</param>
    /// <returns>
    ///     Will return the Credential just at specified id.
    ///     Data will be the password as a string.
    /// </returns>
    [Get("/api/credential/{id}/password")]
    Task<string> GetCredentialPassword(Guid id, UsageComment usageComment, CancellationToken cancellationToken);

    /// <summary>
    ///     Updates the CredentialGroup at the specified id
    /// </summary>
    /// <param name="id">The id of the group. Must not be null</param>
    /// <param name="credentialGroup">The data. Must not be null. Id must be the same.</param>
    [Put("/api/credentialGroup/{id}")]
    Task<HttpResponseMessage> UpdateCredentialGroup(Guid id, [Body] CredentialGroup credentialGroup,
        CancellationToken cancellationToken);

    /// <summary>
    ///     Updates the Credential
    /// </summary>
    /// <param name="credential">The data. Must not be null. Id must be the same.</param>
    [Put("/api/credential")]
    Task<HttpResponseMessage> UpdateCredential([Body] Credential credential, CancellationToken cancellationToken);
}
