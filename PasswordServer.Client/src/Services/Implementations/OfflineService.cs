/*
 * Manages offline access to synced credentials. The offline password is held in memory as
 * OfflineEncryptionKey and used to encrypt and decrypt passwords, TOTP secrets and attachment
 * files kept on the device. At sync time a key check value derived from that password is stored
 * per server and user, and WorkOfflineAsync compares against it before unlocking. The offline flag
 * persists in secure storage but the key lives only in this instance. A new instance may therefore
 * see the flag set while every getter throws until WorkOfflineAsync or a sync supplies the
 * password again.
 */
using PasswordServer.Client.DataAccess.Interfaces;
using PasswordServer.Client.Exceptions;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Resources;
using PasswordServer.Client.Services.Interfaces;
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace PasswordServer.Client.Services.Implementations;

public class OfflineService : IOfflineService
{
    /// <summary>
    /// Null means locked; every get and save method below throws OfflineAccessException while it is
    /// null.
    /// </summary>
    private string? OfflineEncryptionKey { get; set; }
    private IOfflineSyncDataAccess OfflineSyncDataAccess { get; }
    private ISettingsProvider Settings { get; }
    private ISecureStorage Storage { get; }
    private IEncryptionService EncryptionService { get; }
    /// <summary>
    /// Storage key for the offline flag, which holds the string "true" or is absent.
    /// </summary>
    private const string IsOfflineKey = "092FA9AC-607A-4AB7-B572-DC33D25D1F77";
    /// <summary>
    /// Suffix appended to the server URL and lowercased username to form the storage key for the
    /// key check value.
    /// </summary>
    private const string KcvKey = "29C1C32D-19CC-429D-BB69-4B76C7E718FA";

    public OfflineService(IOfflineSyncDataAccess offlineSyncDataAccess, ISettingsProvider settings,
        ISecureStorage storage, IEncryptionService encryptionService)
    {
        OfflineSyncDataAccess = offlineSyncDataAccess;
        Settings = settings;
        Storage = storage;
        EncryptionService = encryptionService;
    }

    public async Task<OfflineAvailability> GetOfflineAvailableAsync()
    {
        return await OfflineSyncDataAccess.IsOfflineAvailableAsync();
    }

    public async Task<bool> IsOfflineAsync()
    {
        // Any stored value other than exactly "true", including a missing entry, counts as online.
        return await Storage.GetAsync(IsOfflineKey) == "true";
    }

    public async Task SyncOfflinePackageAsync(string offlinePassword)
    {
        try
        {
            // Set before the package is saved and cleared in the catch on any failure, including a
            // null package, so a failed sync leaves no key in memory. The exception is rethrown
            // unchanged.
            OfflineEncryptionKey = offlinePassword;
            var package = await OfflineSyncDataAccess.SaveOfflinePackage(offlinePassword, null,
                await Settings.SyncOfflineAttachmentsAsync());

            if (package == null)
            {
                throw new Exception(LocalizableStrings.OfflineSync_ErrorMessage);
            }

            var kcv = EncryptionService.GenerateKcv(offlinePassword);
            // For example: the server URL from settings, then "user1" for username "User1", then
            // KcvKey. IsValidOfflineKeyAsync must build the same string to find this value.
            var accountKey = (await Settings.GetServerUrlAsync()) + package.Username.ToLower() + KcvKey;
            await Storage.SetAsync(accountKey, kcv);
        }
        catch (Exception)
        {
            OfflineEncryptionKey = null;
            throw;
        }
    }

    public async Task WorkOfflineAsync(string server, string username, string offlinePassword)
    {
        // The && short-circuits, so with no offline credentials on the device the stored check
        // value is never read. Both failures raise the same exception.
        var credentialsOk = HasOfflineCredentialsOnDevice() && await IsValidOfflineKeyAsync(server, username, offlinePassword);
        if (credentialsOk == false)
        {
            throw new OfflineAccessException("Offline password validation failed");
        }

        OfflineEncryptionKey = offlinePassword;
        await Storage.SetAsync(IsOfflineKey, "true");
    }

    public async Task WorkOnlineAsync()
    {
        // Clears the key and deletes the flag, after which all offline getters throw.
        OfflineEncryptionKey = null;
        await Storage.DeleteAsync(IsOfflineKey);
    }

    public async Task<string> GetOfflinePasswordAsync(Guid credentialId)
    {
        if (OfflineEncryptionKey == null)
        {
            throw new OfflineAccessException();
        }

        // The stored value is Base64 of Encrypt's IV-plus-ciphertext layout; a missing entry
        // throws OfflineAccessException.
        return Encoding.UTF8.GetString(EncryptionService.Decrypt(
            Convert.FromBase64String(await Storage.GetAsync(credentialId.ToString() + ISecureStorage.PasswordAttributeSuffix) ?? throw new OfflineAccessException()),
            OfflineEncryptionKey));
    }

    public async Task SaveOfflinePasswordAsync(Guid credentialId, string password)
    {
        if (OfflineEncryptionKey == null)
        {
            throw new OfflineAccessException();
        }
        
        // A null password is stored as the encryption of an empty string, so it reads back as ""
        // rather than null.
        var encryptedPassword = EncryptionService.Encrypt(Encoding.UTF8.GetBytes(password ?? string.Empty), OfflineEncryptionKey);
        await Storage.SetAsync(credentialId.ToString() + ISecureStorage.PasswordAttributeSuffix, Convert.ToBase64String(encryptedPassword));
    }

    public async Task<string> GetOfflineTotpSecretAsync(Guid credentialId)
    {
        if (OfflineEncryptionKey == null)
        {
            throw new OfflineAccessException();
        }
        
        // Uses the same layout and missing-entry handling as passwords, under the TOTP suffix.
        return Encoding.UTF8.GetString(EncryptionService.Decrypt(
            Convert.FromBase64String(await Storage.GetAsync(credentialId.ToString() + ISecureStorage.TotpSecretAttributeSuffix) ?? throw new OfflineAccessException()),
            OfflineEncryptionKey));
    }

    public async Task SaveOfflineTotpSecretAsync(Guid credentialId, string secret)
    {
        if (OfflineEncryptionKey == null)
        {
            throw new OfflineAccessException();
        }
        
        var encrypted = EncryptionService.Encrypt(Encoding.UTF8.GetBytes(secret ?? string.Empty), OfflineEncryptionKey);
        await Storage.SetAsync(credentialId.ToString() + ISecureStorage.TotpSecretAttributeSuffix, Convert.ToBase64String(encrypted));
    }

    public async Task<byte[]> GetOfflineAttachmentData(Guid attachmentId)
    {
        if (OfflineEncryptionKey == null)
        {
            throw new OfflineAccessException();
        }
        
        // Attachments are files named by the attachment id inside the offline package folder. They
        // hold IV plus ciphertext directly, not Base64.
        var encryptedData = await File.ReadAllBytesAsync(Path.Combine(await OfflineSyncDataAccess.GetOfflinePackagePathAsync(), attachmentId.ToString()));
        return EncryptionService.Decrypt(encryptedData, OfflineEncryptionKey);
    }

    public bool HasOfflineCredentialsOnDevice()
    {
        return OfflineSyncDataAccess.HasOfflineCredentialsOnDevice();
    }

    public async Task<bool> IsValidOfflineKeyAsync(string server, string username, string password)
    {
        // The username is lowercased as at sync time. GetServerUrl(server) must yield the same
        // string GetServerUrlAsync gave then, or the lookup misses and validation fails.
        var accountKey = Settings.GetServerUrl(server) + username.ToLower() + KcvKey;
        var storedKcv = await Storage.GetAsync(accountKey);
        var kcv = EncryptionService.GenerateKcv(password);
        // A missing entry gives null, which never equals the generated Base64 string, so an
        // account never synced on this device fails.
        return storedKcv == kcv;
    }
}
