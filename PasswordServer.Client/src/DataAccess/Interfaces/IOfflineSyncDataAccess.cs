/*
 * Declares offline package access: the package path, server-side availability as
 * OfflineAvailability, nullable package metadata, and saving a package protected by a password.
 * Saving takes an optional usage comment and excludes attachments unless asked. The on-device
 * credential check is synchronous, unlike the other members.
 */
using PasswordServer.Client.Api.Data;
using PasswordServer.Client.DataAccess.DataModel;
using PasswordServer.Client.Services.Interfaces;

namespace PasswordServer.Client.DataAccess.Interfaces;

public interface IOfflineSyncDataAccess
{
    Task<string> GetOfflinePackagePathAsync();
    Task<OfflineAvailability> IsOfflineAvailableAsync(CancellationToken token = default);
    Task<OfflinePackageMetadata?> GetOfflinePackageMetaData(CancellationToken token = default);
    Task<OfflinePackageData?> SaveOfflinePackage(string password, string? usageComment = null,
        bool shouldIncludeAttachments = false, CancellationToken token = default);
    bool HasOfflineCredentialsOnDevice();
    Task<OfflinePasswordPolicy> GetOfflinePasswordPolicyAsync(CancellationToken token = default);
}
