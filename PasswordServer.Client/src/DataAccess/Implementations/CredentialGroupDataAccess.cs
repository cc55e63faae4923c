/*
 * Reads and changes credential groups (folders) either through the server's REST API or, when
 * UseApiAsync reports false, through the local SQLite offline copy. Online, the API version
 * chooses the interface: version 7 and up fetch a group's combined info in one call, and older
 * servers use the V6, V4 or common endpoints. Offline writes change the local rows and then insert
 * a SavedActionData record naming the group id, its data type and the action (Insert, Update or
 * Delete). Secrets that model conversion collects into dictionaries are handed to the offline
 * service. Path breadcrumbs exist only online.
 */
using PasswordServer.Client.Api;
using PasswordServer.Client.Api.Data;
using PasswordServer.Client.DataAccess.DataModel;
using PasswordServer.Client.DataAccess.Interfaces;
using Prisavo.Client.SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using PasswordServer.Client.Api.Data.SApi;
using PasswordServer.Client.Api.Interfaces;
using PasswordServer.Client.Exceptions;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Helpers;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Services.Interfaces;

namespace PasswordServer.Client.DataAccess.Implementations
{
    public class CredentialGroupDataAccess : DataAccessBase, ICredentialGroupDataAccess
    {
        private IOfflineService OfflineService { get; }
        /// <summary>
        /// Supplies the current user's name, which selects that user's offline package when the
        /// root is looked up offline.
        /// </summary>
        private Prisavo.Client.Authentication.IOfflineAccountAuthenticationService AccountAuthenticationService { get; }

        public CredentialGroupDataAccess(ISettingsProvider settings, IDatabase database, ISecureStorage storage, IOfflineService offlineService, Prisavo.Client.Authentication.IOfflineAccountAuthenticationService accountAuthenticationService) : base(settings, database, storage)
        {
            OfflineService = offlineService;
            AccountAuthenticationService = accountAuthenticationService;
        }

        public async Task<CredentialGroup> GetRootCredentialGroup(CancellationToken token = default)
        {
            if (await UseApiAsync())
            {
                // Version 7 servers return the root with its combined info in one request, which
                // FromSApiModel converts.
                if (ApiSettings.ApiVersion >= 7)
                {
                    return CredentialGroup.FromSApiModel(await ApiFor<IRestApiV7>().GetCombinedInfoForRoot(token));
                }
                
                // Older servers return only the root's id, so a second request through
                // GetCredentialGroup fetches the group itself.
                var rootCredentialGroup = await ApiFor<IRestApiV6>().GetRootCredentialGroupId(token);
                return await GetCredentialGroup(rootCredentialGroup, token);
            }
            
            // Offline, the root is the group linked to the current user's offline package; with no
            // package for that user a NoCachedDataException is thrown instead of returning null.
            // It is read with its children, as any other folder is.
            var root = (await Database.QueryAsync<CredentialGroupData>(
                    @"SELECT cg.*
                    FROM CredentialGroups cg 
                    INNER JOIN OfflinePackage op on cg.OfflinePackageId = op.Id
                    WHERE op.Username = ?", await AccountAuthenticationService.GetCurrentUserAsync()))
                .FirstOrDefault()
                ?? throw new NoCachedDataException();
            return await GetCredentialGroup(root.Id, token);
        }

        public async Task<CredentialGroup> GetCredentialGroup(Guid id, CancellationToken token = default)
        {
            if (await UseApiAsync())
            {
                if (ApiSettings.ApiVersion >= 7)
                {
                    return CredentialGroup.FromSApiModel(await ApiFor<IRestApiV7>().GetCombinedInfo(id, token));
                }
                return await ApiFor<IRestApiCommon>().GetCredentialGroup(id, token);
            }
            // Offline, the row is read with its child rows and converted with the offline
            // service's help. If the conversion yields null, the group is treated as not cached
            // and NoCachedDataException is thrown.
            var credentialGroup = await Database.ReadWithChildrenAsync<CredentialGroupData>(id);

            return await credentialGroup.ToApiModelAsync(OfflineService) 
                ?? throw new NoCachedDataException();
        }

        public async Task<Guid> AddCredentialGroup(CredentialGroup newGroup, CancellationToken token = default)
        {
            if (await UseApiAsync())
            {
                // Creation goes to the V6 interface for every online server version, and the
                // server returns the new id.
                return await ApiFor<IRestApiV6>().AddCredentialGroup(newGroup,token);
            }
            
            // The conversion gets fresh, empty secret dictionaries that are not read afterwards,
            // so, unlike in UpdateCredentialGroup, nothing is passed to the offline service here.
            // The id returned is the one on the inserted row.
            var data = await Database.InsertAsync(CredentialGroupData.FromApiModel(newGroup, new Dictionary<Guid, string>(), new Dictionary<Guid, string>()));
            // The Insert action is recorded only after the row exists, using the id the insert
            // produced.
            await Database.InsertAsync(new SavedActionData(data.Id, typeof(CredentialGroupData), ActionType.Insert));

            return data.Id;
        }

        public async Task UpdateCredentialGroup(CredentialGroup group, CancellationToken token = default)
        {
            if (await UseApiAsync())
            {
                // Servers at version 5 and up use the V6 update endpoint, and anything lower uses
                // the V4 one.
                if (ApiSettings.ApiVersion >= 5)
                {
                    await ApiFor<IRestApiV6>().UpdateCredentialGroup(group.Id, group, token);
                }
                else
                {
                    await ApiFor<IRestApiV4>().UpdateCredentialGroup(group.Id, group, token);
                }
            }
            else
            {
                // FromApiModel fills these two maps with secrets keyed by id while it converts the
                // group. After the row update they are saved through the offline service, one call
                // per entry.
                var passwordStore = new Dictionary<Guid, string>();
                var totpSecretStore = new Dictionary<Guid, string>();
                await Database.UpdateAsync(CredentialGroupData.FromApiModel(@group, passwordStore, totpSecretStore));

                foreach (var saveOfflinePasswordAsync in passwordStore)
                {
                    await OfflineService.SaveOfflinePasswordAsync(saveOfflinePasswordAsync.Key, saveOfflinePasswordAsync.Value);
                }
                
                foreach (var saveOfflinePasswordAsync in totpSecretStore)
                {
                    await OfflineService.SaveOfflineTotpSecretAsync(saveOfflinePasswordAsync.Key, saveOfflinePasswordAsync.Value);
                }

                // The Update action is recorded last, after the row and all secrets have been
                // written.
                await Database.InsertAsync(new SavedActionData(group.Id, typeof(CredentialGroupData), ActionType.Update));
            }
        }

        public async Task DeleteCredentialGroup(Guid id, string? usageComment = null, CancellationToken token = default)
        {
            if (await UseApiAsync())
            {
                // The optional usage comment travels wrapped in a UsageComment body, and null is
                // sent as it is.
                await ApiFor<IRestApiV6>().DeleteCredentialGroup(id, new UsageComment { Comment = usageComment }, token);
            }
            else
            {
                // The group is read with its children before the row is deleted, because
                // Storage.DeleteAllInGroupAsync needs that tree to clear the group's items from
                // secure storage. The Delete action keeps the usage comment.
                var group = await Database.ReadWithChildrenAsync<CredentialGroupData>(id);
                await Database.DeleteByIdAsync<CredentialGroupData>(id);
                await Storage.DeleteAllInGroupAsync(group);
                await Database.InsertAsync(new SavedActionData(group.Id, typeof(CredentialGroupData), ActionType.Delete) { Comment = usageComment });
            }
        }

        public async Task<bool> CanUserAddGroup(Guid id, CancellationToken token = default)
        {
            // Offline this is false without any server call, because && stops at the first false
            // operand.
            return await UseApiAsync() && await ApiFor<IRestApiV6>().CanUserAddGroup(id, token);
        }

        /// <summary>
        /// Builds the breadcrumbs from the given group up to the root, with each group preceded by
        /// a "&gt;" separator. For C inside B inside A the result is [&gt;, C, &gt;, B, &gt;, A],
        /// and hideLastCarat drops the leading "&gt;". Offline it returns an empty array.
        /// </summary>
        public async Task<IList<Breadcrumb>> GetPathInfo(Guid id, bool hideLastCarat = false)
        {
            if (await UseApiAsync())
            {
                var result = new List<Breadcrumb>();

                if (ApiSettings.ApiVersion >= 7)
                {
                    var pathInfo = (await ApiFor<IRestApiV7>().GetPathInfo(id)).Select(x => new Breadcrumb(x.Name, x.Id)).ToList();
                    // The server sends the path root first. Each name is paired with a ">"
                    // separator and the whole list is reversed, so for path [A, B, C] the result
                    // is [>, C, >, B, >, A], the order the walk below builds: the root last.
                    result.AddRange(pathInfo.Zip(Enumerable.Range(0, pathInfo.Count).Select(x => new Breadcrumb(">")), (f, s) => new[] { f, s }).SelectMany(f => f).Reverse());
                    
                    // RemoveAt(0) removes only the first separator: [>, C, >, B, >, A] becomes [C,
                    // >, B, >, A].
                    if (hideLastCarat)
                    {
                        result.RemoveAt(0);
                    }
                    
                    return result;
                }

                // Before version 7 there is no path call, so the chain is walked with one
                // GetCredentialGroup request per level, until a group whose ParentId is
                // Guid.Empty.
                var credentialGroup = await GetCredentialGroup(id);


                if (!hideLastCarat)
                {
                    result.Add(new Breadcrumb(">"));
                }

                result.Add(new Breadcrumb(credentialGroup.Name, credentialGroup.Id));
                if (credentialGroup.ParentId != Guid.Empty)
                {
                    // The recursive call leaves hideLastCarat false, so every parent keeps its
                    // separator; only the separator in front of the starting group can be hidden.
                    result.AddRange(await GetPathInfo(credentialGroup.ParentId));
                }

                return result;
            }

            // Offline there is no path information, so callers get an empty list.
            return Array.Empty<Breadcrumb>();
        }
    }
}
