using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using PasswordServer.Client.Api.Data;
using Refit;

namespace PasswordServer.Client.Api.Interfaces;

/// <summary>
///     Generic Rest API interface. Implemented across multiple versions. Every call carries the
///     bearer token (the versioned interfaces derive from this one).
/// </summary>
[Headers("Authorization: Bearer")]
public interface IRestApiCommon
{
    /// <param name="identifier">The client id</param>
    /// <returns>
    ///     Will return a single item with all the configuration the client should apply.
    ///     Data will be Dictionary of the client configuration
    /// </returns>
    [Get("/api/client/{identifier}")]
    Task<HttpResponseMessage> GetClientConfiguration(string identifier, CancellationToken cancellationToken);

    /// <summary>
    ///     Gets the root credential folder id
    /// </summary>
    /// <returns>
    ///     Will return the root folder id, use to do other operations upon.
    /// </returns>
    [Get("/api/credentialGroup/root")]
    Task<Guid> GetRootCredentialGroupId(CancellationToken cancellationToken);

    /// <summary>
    ///     Gets the CredentialGroup at the specified id
    /// </summary>
    /// <param name="id">The id of the credential group. Must not be null</param>
    /// <returns>
    ///     Will return the CredentialGroup at specified id.
    ///     Data will be a `CredentialGroup`
    /// </returns>
    [Get("/api/credentialGroup/{id}")]
    Task<CredentialGroup> GetCredentialGroup(Guid id, CancellationToken cancellationToken);

    /// <summary>
    ///     Gets the users credentials that have been favourited
    /// </summary>
    /// <returns>a list of credentials that the user has favourited.</returns>
    [Get("/api/credential/favourites")]
    Task<List<Credential>> GetUserFavourites(CancellationToken cancellationToken);


    /// <summary>
    ///     Gets the CredentialGroup that is available when a user is offline - Offline does not return password. Returns the
    ///     folder and credential details.
    /// </summary>
    /// <returns>
    ///     Will return the CredentialGroup.
    ///     Data will be a `CredentialGroup`
    /// </returns>
    [Get("/api/credentialGroup/offline")]
    Task<CredentialGroup> GetCredentialGroupOffline(CancellationToken cancellationToken);

    /// <summary>
    ///     Gets a value indicating if the the add or delete operation for a group requires a usage comment
    /// </summary>
    /// <param name="id">The id of the credential group. Must not be null</param>
    /// <param name="action">What action you want to check the comment requirement for</param>
    /// <returns>
    ///     Will return a single value indicating if comment is required.
    ///     Data will be a boolean
    /// </returns>
    [Get("/api/credentialGroup/{id}/commentRequired")]
    Task<bool> IsCommentRequired(Guid id, CommentAction action, CancellationToken cancellationToken);

    /// <summary>
    ///     Creates a new credential group at the specified id
    /// </summary>
    /// <param name="credentialGroup">The credential group. Must not be null</param>
    /// <returns>
    ///     Will return the created. id, only the id is populated.
    /// </returns>
    [Post("/api/credentialGroup")]
    Task<Guid> AddCredentialGroup([Body] CredentialGroup credentialGroup, CancellationToken cancellationToken);

    /// <summary>
    ///     Deletes the CredentialGroup at the specified id
    /// </summary>
    /// <param name="id">The id of the credential group. Must not be null</param>
    [Delete("/api/credentialGroup/{id}")]
    Task DeleteCredentialGroup(Guid id, [Body] UsageComment comment, CancellationToken cancellationToken);

    /// <summary>
    ///     Gets the Credential at the specified id
    /// </summary>
    /// <param name="id">The id of the credential. Must not be null</param>
    /// <returns>
    ///     Will return the Credential at specified id.
    ///     Data will be the `Credential` data.
    /// </returns>
    [Get("/api/credential/{id}")]
    Task<Credential> GetCredential(Guid id, CancellationToken cancellationToken);

    /// <summary>
    ///     Creates a new credential at the specified id
    ///     Password sent via plain text in this request - no way around that
    /// </summary>
    /// <param name="credential">The credential</param>
    /// <returns>
    ///     the created id
    /// </returns>
    [Post("/api/credential")]
    Task<Guid> AddCredential([Body()] Credential credential, CancellationToken cancellationToken);

    /// <summary>
    ///     Deletes the Credential at the specified id
    /// </summary>
    /// <param name="id">The id of the credential. Must not be null</param>
    [Delete("/api/credential/{id}")]
    Task DeleteCredential(Guid id, [Body] UsageComment usageComment, CancellationToken cancellationToken);

    /// <summary>
    ///     Searches matching credentials by parent id
    /// </summary>
    /// <param name="search">The search arguments matching SearchArguments class</param>
    /// <returns>List of non-root referenced detail, Credential and CredentialGroup at the specified id</returns>
    [Post("/api/search")]
    Task<SearchResults> Search([Body] SearchArguments search, CancellationToken cancellationToken);

    /// <summary>
    ///     Gets the information about the user, such as roles.
    /// </summary>
    /// <remarks>
    ///     Use to determine what the user can do.
    /// </remarks>
    /// <returns>account information</returns>
    [Get("/api/account")]
    Task<AccountInfo> GetAccountInfo(CancellationToken cancellationToken);

    /// <summary>
    ///     Gets a value indicating if the current user has the rights to add credentials to this folder
    /// </summary>
    /// <param name="id">The id of the credential group. Must not be null</param>
    /// <returns>
    ///     Will return a single value indicating if user has rights to add.
    ///     Data will be a boolean
    /// </returns>
    [Get("/api/credentialGroup/{id}/canUserAddEntry")]
    Task<bool> CanUserAddEntry(Guid id, CancellationToken cancellationToken);

    /// <summary>
    ///     Gets a value indicating if the current user has the rights to add folders to this folder
    /// </summary>
    /// <param name="id">The id of the credential group. Must not be null</param>
    /// <returns>
    ///     Will return a single value indicating if user has rights to add groups.
    ///     Data will be a boolean
    /// </returns>
    [Get("/api/credentialGroup/{id}/canUserAddGroup")]
    Task<bool> CanUserAddGroup(Guid id, CancellationToken cancellationToken);
}
