/*
 * Declares credential group storage rooted at a nullable root group: fetch, add returning a Guid,
 * update, delete with optional usage comment, and an add-group permission check. GetPathInfo
 * builds a Breadcrumb list for an id, optionally hiding the last caret, and unlike the rest takes
 * no cancellation token.
 */
using PasswordServer.Client.Api.Data;
using PasswordServer.Client.Helpers;

namespace PasswordServer.Client.DataAccess.Interfaces;

public interface ICredentialGroupDataAccess
{
    Task<CredentialGroup?> GetRootCredentialGroup(CancellationToken token = default);
    Task<CredentialGroup?> GetCredentialGroup(Guid id, CancellationToken token = default);
    Task<Guid> AddCredentialGroup(CredentialGroup newGroup, CancellationToken token = default);
    Task UpdateCredentialGroup(CredentialGroup group, CancellationToken token = default);
    Task DeleteCredentialGroup(Guid id, string? usageComment = null, CancellationToken token = default);
    Task<bool> CanUserAddGroup(Guid id, CancellationToken token = default);
    Task<IList<Breadcrumb>> GetPathInfo(Guid id, bool hideLastCarat = false);
}
