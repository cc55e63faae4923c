/*
 * Downloads, stores and describes the current user's offline package. Feature checks follow the
 * API version: below 4 offline is unavailable, below 5 there is no package and the password policy
 * is built in, and below 6 there is no metadata. SaveOfflinePackage reads the package (plain JSON
 * at version 5, a zip with a manifest entry above it) and writes the attachment files, encrypted
 * with the given password, under OfflineData/<username>. It then hands the extracted secrets to
 * the offline service, replaces the user's package row and marks or adds the user's favourites.
 */
using PasswordServer.Client.Api;
using Microsoft.Extensions.DependencyInjection;
using PasswordServer.Client.Api.Data;
using PasswordServer.Client.DataAccess.DataModel;
using PasswordServer.Client.DataAccess.Interfaces;
using PasswordServer.Client.Providers.Interfaces;
using Prisavo.Client.Authentication;
using Prisavo.Client.SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using PasswordServer.Client.Api.Interfaces;
using PasswordServer.Client.Services.Interfaces;

namespace PasswordServer.Client.DataAccess.Implementations
{
    public class OfflineSyncDataAccess : DataAccessBase, IOfflineSyncDataAccess
    {
        private IApplicationDataProvider ApplicationDataProvider { get; }
        private IOfflineAccountAuthenticationService AccountAuthenticationService { get; }
        private IEncryptionService EncryptionService { get; }

        public OfflineSyncDataAccess(ISettingsProvider settings, IDatabase database, ISecureStorage storage, IApplicationDataProvider applicationDataProvider, IOfflineAccountAuthenticationService accountAuthenticationService, IEncryptionService encryptionService) : base(settings, database, storage)
        {
            ApplicationDataProvider = applicationDataProvider;
            AccountAuthenticationService = accountAuthenticationService;
            EncryptionService = encryptionService;
        }

        /// <summary>
        /// The folder is named after the current user, so each user's files sit in their own
        /// OfflineData subfolder. WriteFileAsync takes this relative form.
        /// </summary>
        private async Task<string> GetOfflinePackageRelativePathAsync()
        {
            var username = await AccountAuthenticationService.GetCurrentUserAsync();
            return Path.Combine("OfflineData", username);
        }

        /// <summary>
        /// The absolute form of the same folder, used for the Directory existence checks, deletes
        /// and creation.
        /// </summary>
        public async Task<string> GetOfflinePackagePathAsync()
        {
            return Path.Combine(ApplicationDataProvider.ApplicationDataFolder, await GetOfflinePackageRelativePathAsync());
        }

        public async Task<OfflineAvailability> IsOfflineAvailableAsync(CancellationToken token = default)
        {
            // Servers below version 4 have no offline endpoint, so no request is made.
            if (ApiSettings.ApiVersion < 4)
            {
                return OfflineAvailability.Unavailable;
            }
            
            return await ApiFor<IRestApiV6>().IsOfflineAvailable(token) ? OfflineAvailability.Available : OfflineAvailability.Unavailable;
        }

        public async Task<OfflinePackageMetadata?> GetOfflinePackageMetaData(CancellationToken token = default)
        {
            // Metadata needs version 6, and null tells the caller that it cannot be requested.
            if (ApiSettings.ApiVersion < 6)
            {
                return null;
            }
            return await ApiFor<IRestApiV6>().GetOfflinePackageMetadata(token);
        }

        /// <summary>
        /// Returns null when the server is below version 5, when the response is not a success, or
        /// when the version 5 body deserializes to null. The password is used only to encrypt the
        /// files written to disk.
        /// </summary>
        public async Task<OfflinePackageData?> SaveOfflinePackage(string password, string? usageComment = null, bool shouldIncludeAttachments = false, CancellationToken token = default)
        {
            if (ApiSettings.ApiVersion < 5)
            {
                return null;
            }

            // The offline service is resolved from the app's service container at call time, not
            // injected through the constructor.
            var offlineService = App.Current.Host.Services.GetService<IOfflineService>();
            
            // Version 5 delivers the package as one JSON body with the attachments inline, while
            // higher versions deliver a zip archive.
            if (ApiSettings.ApiVersion == 5)
            {
                var response = await ApiFor<IRestApiV5>().GetOfflinePackage(new UsageComment
                {
                    Comment = usageComment
                }, shouldIncludeAttachments, token);

                if (response.IsSuccessStatusCode)
                {
                    // Earlier files for this user are removed only after a successful response and
                    // before new ones are written, so no stale attachment remains.
                    if (Directory.Exists(await GetOfflinePackagePathAsync()))
                    {
                        Directory.Delete(await GetOfflinePackagePathAsync(), true);
                    }
                    
                    var stream = await response.Content.ReadAsStreamAsync(token);
                    var offlinePackage = JsonSerializer.Deserialize<OfflinePackage>(stream);

                    if (offlinePackage == null)
                    {
                        return null;
                    }

                    if (offlinePackage.Attachments != null)
                    {
                        foreach (var attachment in offlinePackage.Attachments)
                        {
                            // Each attachment is stored encrypted, with its AttachmentId as the
                            // file name.
                            await ApplicationDataProvider.WriteFileAsync(Path.Combine(await GetOfflinePackageRelativePathAsync(), attachment.AttachmentId.ToString()),
                                                                         EncryptionService.Encrypt(attachment.FileData, password));
                        }
                    }
                    
                    var username = await AccountAuthenticationService.GetCurrentUserAsync();

                    // Besides the row tree, FromApiModel returns the passwords and TOTP secrets it
                    // collected, keyed by id, through the out dictionaries.
                    var packageData = OfflinePackageData.FromApiModel(username, offlinePackage, out var passwordStore, out var totpSecretStore);
                    
                    // Favourites are converted with the same secret dictionaries. Select is
                    // deferred, so the conversion runs only when SaveFavourites enumerates the
                    // sequence.
                    var favourites = (await ApiFor<IRestApiCommon>().GetUserFavourites(token))
                                     .Select(credential => CredentialData.FromApiModel(credential, passwordStore, totpSecretStore));

                    foreach (var saveOfflinePasswordAsync in passwordStore)
                    {
                        await offlineService.SaveOfflinePasswordAsync(saveOfflinePasswordAsync.Key, saveOfflinePasswordAsync.Value);
                    }

                    foreach (var saveOfflinePasswordAsync in totpSecretStore)
                    {
                        await offlineService.SaveOfflineTotpSecretAsync(saveOfflinePasswordAsync.Key, saveOfflinePasswordAsync.Value);
                    }
                    
                    // Only one package row is kept per user: the old one is deleted before the new
                    // one is inserted.
                    // Read with its tree, so deleting it also removes the old folders, entries and fields.
                    var databaseOfflinePackage = (await Database.ReadAllWithChildrenAsync<OfflinePackageData>()).FirstOrDefault(existingPackage => existingPackage.Username == packageData.Username);
                    if (databaseOfflinePackage != null)
                    {
                        await Database.DeleteAsync(databaseOfflinePackage);
                    }
                    await Database.InsertAsync(packageData);
                    
                    // Favourites are saved after the new package rows, so a favourite that the
                    // package already holds is found and flagged instead of inserted a second
                    // time.
                    await SaveFavourites(favourites);

                    return packageData;
                }
            }
            else
            {
                var response = await ApiFor<IRestApiV6>().GetOfflinePackage(new UsageComment
                {
                    Comment = usageComment
                }, shouldIncludeAttachments, token);

                if (response.IsSuccessStatusCode)
                {
                    if (Directory.Exists(await GetOfflinePackagePathAsync()))
                    {
                        Directory.Delete(await GetOfflinePackagePathAsync(), true);
                    }

                    // The manifest's entry name comes from the Manifest-Name header when the
                    // server sends one, otherwise manifest.json. Every other entry is treated as
                    // an attachment file.
                    var manifestName = (response.Headers.TryGetValues("Manifest-Name", out var manifestNames) ? manifestNames.FirstOrDefault() : null) ?? "manifest.json";
                    
                    OfflinePackage? offlinePackage = null;

                    var stream = await response.Content.ReadAsStreamAsync();
                    using (var archive = new ZipArchive(stream))
                    {
                        // The folder is recreated before extraction, because it was removed just
                        // above if it existed.
                        Directory.CreateDirectory(await GetOfflinePackagePathAsync());
                        foreach (var entry in archive.Entries)
                        {
                            // Each non-manifest entry is buffered whole in memory, encrypted and
                            // written under entry.Name, which is the file name without any folder
                            // path inside the archive.
                            if (entry.Name != manifestName)
                            {
                                await using var ms = new MemoryStream();
                                await using var entryStream = entry.Open();
                                await entryStream.CopyToAsync(ms);
                                await ApplicationDataProvider.WriteFileAsync(Path.Combine(await GetOfflinePackageRelativePathAsync(), entry.Name),
                                                                             EncryptionService.Encrypt(ms.ToArray(), password));
                            }
                            else
                            {
                                await using var entryStream = entry.Open();
                                // offlinePackage stays null if no entry carries the manifest name.
                                offlinePackage = JsonSerializer.Deserialize<OfflinePackage>(entryStream);
                            }
                        }
                    }
                    
                    var username = await AccountAuthenticationService.GetCurrentUserAsync();

                    var packageData = OfflinePackageData.FromApiModel(username, offlinePackage, out var passwordStore, out var totpSecretStore);
                    
                    var favourites = (await ApiFor<IRestApiCommon>().GetUserFavourites(token))
                                     .Select(credential => CredentialData.FromApiModel(credential, passwordStore, totpSecretStore));

                    foreach (var saveOfflinePasswordAsync in passwordStore)
                    {
                        await offlineService.SaveOfflinePasswordAsync(saveOfflinePasswordAsync.Key, saveOfflinePasswordAsync.Value);
                    }

                    foreach (var saveOfflinePasswordAsync in totpSecretStore)
                    {
                        await offlineService.SaveOfflineTotpSecretAsync(saveOfflinePasswordAsync.Key, saveOfflinePasswordAsync.Value);
                    }

                    // Read with its tree, so deleting it also removes the old folders, entries and fields.
                    var databaseOfflinePackage = (await Database.ReadAllWithChildrenAsync<OfflinePackageData>()).FirstOrDefault(existingPackage => existingPackage.Username == packageData.Username);
                    if (databaseOfflinePackage != null)
                    {
                        await Database.DeleteAsync(databaseOfflinePackage);
                    }
                    await Database.InsertAsync(packageData);

                    await SaveFavourites(favourites);

                    return packageData;
                }
            }

            return null;
        }

        /// <summary>
        /// When a credential with the same id is already stored, only its IsFavourite flag is set
        /// and the row updated, so its stored fields are kept. Otherwise the converted favourite is
        /// inserted whole.
        /// </summary>
        private async Task SaveFavourites(IEnumerable<CredentialData> favourites)
        {
            foreach (var credential in favourites)
            {
                var existingCredential = await Database.ReadAsync<CredentialData>(credential.Id);

                if (existingCredential != null)
                {
                    existingCredential.IsFavourite = true;
                    await Database.UpdateAsync(existingCredential);
                }
                else
                {
                    await Database.InsertAsync(credential);
                }
            }
        }

        /// <summary>
        /// If the application data folder is missing, it is created and false is returned.
        /// Otherwise the result is true when any *.db file sits directly in that folder; subfolders
        /// are not searched.
        /// </summary>
        public bool HasOfflineCredentialsOnDevice()
        {
            var path = ApplicationDataProvider.ApplicationDataFolder;

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
                return false;
            }

            var files = Directory.EnumerateFiles(path, "*.db");

            return files.Any();
        }

        public async Task<OfflinePasswordPolicy> GetOfflinePasswordPolicyAsync(CancellationToken token = default)
        {
            // The fallback policy, used for servers below version 5 and offline when no policy has
            // been cached.
            var defaultPasswordPolicy = new OfflinePasswordPolicy
            {
                PasswordMinLength = 8,
                PasswordMaxLength = 255,
                PasswordMinLower = 1,
                PasswordMinUpper = 1,
                PasswordMinDigits = 1,
                PasswordMinSpecial = 0,
                PasswordMinVariety = 3,
            };

            if (ApiSettings.ApiVersion < 5)
            {
                return defaultPasswordPolicy;
            }
            
            // Online, the fetched policy replaces the cached copy. The table is truncated first so
            // that it holds a single row, which FirstOrDefault reads back when offline.
            if (await UseApiAsync())
            {
                var policy = await ApiFor<IRestApiV5>().GetOfflinePasswordPolicy(token);

                await Database.TruncateAsync<OfflinePasswordPolicyData>();
                await Database.SaveAsync(OfflinePasswordPolicyData.FromApiModel(policy));

                return policy;
            }
            
            return (await Database.FirstOrDefaultAsync<OfflinePasswordPolicyData>())?.ToApiModel()
                   ?? defaultPasswordPolicy;
        }
    }
}
