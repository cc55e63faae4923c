/*
 * Declares credential storage: nullable favourites list and single credential, separate nullable
 * password and TOTP fetches, add returning a new Guid, update, delete and an add-entry permission
 * check. Password retrieval and deletion take an optional usage comment that defaults to null, so
 * callers only supply one when they have it.
 */
using PasswordServer.Client.Api.Data;
using PasswordServer.Client.Api.Data.SApi;

namespace PasswordServer.Client.DataAccess.Interfaces;

public interface ICredentialDataAccess
{
    Task<List<Credential>?> GetUserFavourites(CancellationToken token = default);
    Task<Credential?> GetCredential(Guid id, CancellationToken token = default);
    Task<string?> GetCredentialPassword(Guid id, string? usageComment = null, CancellationToken token = default);
    Task UpdateCredential(Credential credential, CancellationToken token = default);
    Task<Guid> AddCredential(Credential credential, CancellationToken token = default);
    Task DeleteCredential(Guid id, string? usageComment = null, CancellationToken token = default);
    Task<bool> CanUserAddEntry(Guid id, CancellationToken token = default);
    Task<Totp?> GetCredentialTotp(Guid id, CancellationToken token = default);
}
