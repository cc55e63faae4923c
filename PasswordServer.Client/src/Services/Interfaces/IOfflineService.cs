/*
 * Declares offline mode control: availability, a current-mode check, syncing the package, and
 * switching offline for a server and user or back online. Offline passwords and TOTP secrets are
 * saved and read per credential id with nullable reads; attachment data is read by attachment id.
 * An offline key is validated against server, username and password.
 */
namespace PasswordServer.Client.Services.Interfaces
{
    /// <summary>
    /// Offline states, from none, through read-only, to fully available;
    /// IOfflineSyncDataAccess.IsOfflineAvailableAsync also returns this type.
    /// </summary>
    public enum OfflineAvailability
    {
        Unavailable,
        ReadOnly,
        Available,
    }

    public interface IOfflineService
    {
        Task<OfflineAvailability> GetOfflineAvailableAsync();
        Task<bool> IsOfflineAsync();
        Task SyncOfflinePackageAsync(string offlinePassword);
        Task WorkOfflineAsync(string server, string username, string offlinePassword);
        Task WorkOnlineAsync();
        Task<string?> GetOfflinePasswordAsync(Guid credentialId);
        Task SaveOfflinePasswordAsync(Guid credentialId, string password);
        Task<string?> GetOfflineTotpSecretAsync(Guid credentialId);
        Task SaveOfflineTotpSecretAsync(Guid credentialId, string secret);
        Task<byte[]> GetOfflineAttachmentData(Guid attachmentId);
        bool HasOfflineCredentialsOnDevice();
        Task<bool> IsValidOfflineKeyAsync(string server, string username, string password);
    }
}
