/*
 * Reads and writes credentials on the server when online, and in the local database plus the
 * offline service when offline. Online calls pick an API interface from ApiSettings.ApiVersion,
 * with versions 4 and 7 as the break points. Offline, the credential row goes into the database
 * while its password and TOTP secret are kept through the offline service. Each offline change
 * also inserts a SavedActionData record holding the credential id, type and action, queuing it for
 * the server.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using PasswordServer.Client.Api;
using PasswordServer.Client.Api.Data;
using PasswordServer.Client.Api.Data.SApi;
using PasswordServer.Client.Api.Interfaces;
using PasswordServer.Client.DataAccess.DataModel;
using PasswordServer.Client.DataAccess.Interfaces;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Services.Interfaces;
using Prisavo.Client.SQLite;

namespace PasswordServer.Client.DataAccess.Implementations;

using System;

public class CredentialDataAccess : DataAccessBase, ICredentialDataAccess
{
	private IOfflineService OfflineService { get; }

	public CredentialDataAccess(ISettingsProvider settings, IDatabase database, ISecureStorage storage, IOfflineService offlineService) : base(settings, database, storage)
	{
		OfflineService = offlineService;
	}

	public async Task<List<Credential>> GetUserFavourites(CancellationToken token = default)
	{
		if (await UseApiAsync())
		{
			return await ApiFor<IRestApiCommon>().GetUserFavourites(token);
		}

		var result = new List<Credential>();
		// Offline favourites are the rows with IsFavourite set, read with their children; each one
		// costs two more offline-service lookups, for password and TOTP secret.
		var items = await Database.ReadAllWithChildrenAsync<CredentialData>(data => data.IsFavourite);

		foreach (var data in items)
		{
			result.Add(data.ToApiModel(
				password: await OfflineService.GetOfflinePasswordAsync(data.Id),
				secret: await OfflineService.GetOfflineTotpSecretAsync(data.Id)));
		}

		return result;
	}

	public async Task<Credential> GetCredential(Guid id, CancellationToken token = default)
	{
		if (await UseApiAsync())
		{
			if (ApiSettings.ApiVersion >= 7)
			{
				var response = await ApiFor<IRestApiV7>().GetCredentialDetail(id, token);
				return Credential.FromSApiModel(response);
			}

			return await ApiFor<IRestApiV6>().GetCredential(id, token);
		}

		// The row is read with its children, and the password and TOTP secret are looked up
		// separately by the same id.
		var data = await Database.ReadWithChildrenAsync<CredentialData>(id);
		return data.ToApiModel(
			password: await OfflineService.GetOfflinePasswordAsync(id),
			secret: await OfflineService.GetOfflineTotpSecretAsync(id));
	}

	/// <summary>
	/// This is a special call because the password needs to be returned.
	/// </summary>
	public async Task<string> GetCredentialPassword(Guid id, string usageComment = null, CancellationToken token = default)
	{
		if (await UseApiAsync())
		{
			string apiResponse;
			// So we need to distinguish the Api methods used depending on the API version
			if (ApiSettings.ApiVersion < 4)
			{
				apiResponse = await ApiFor<IRestApiLegacy>().GetCredentialPassword(id, new UsageComment { Comment = usageComment }, token);
			}
			else
			{
				apiResponse = await ApiFor<IRestApiV4>().GetCredentialPassword(id, new UsageComment { Comment = usageComment }, token);
			}

			// The server returns the password as a JSON-encoded string, so it is deserialized to
			// remove the quotes and escapes; a null or empty response is passed back unchanged.
			return string.IsNullOrEmpty(apiResponse) ? apiResponse : JsonSerializer.Deserialize<string>(apiResponse);
		}

        // Offline, the usage comment is not used and the password comes straight from the offline
        // service.
        return await OfflineService.GetOfflinePasswordAsync(id);
	}

	public async Task UpdateCredential(Credential credential, CancellationToken token = default)
	{
		if (await UseApiAsync())
		{
			// Api changed significantly on v4
			if (ApiSettings.ApiVersion >= 4)
			{
				// Version 4 and up send the id separately from the body; older versions send the
				// credential alone.
				await ApiFor<IRestApiV6>().UpdateCredential(credential.Id, credential, token);
			}
			else
			{
				await ApiFor<IRestApiLegacy>().UpdateCredential(credential, token);
			}
		}
		else
		{
			// FromApiModel splits the password and TOTP secret out of the row, so they are saved
			// through the offline service rather than the database.
			var data = CredentialData.FromApiModel(credential, out var password, out var totpSecret);
			await Database.UpdateAsync(data);

			await OfflineService.SaveOfflinePasswordAsync(credential.Id, password);
			await OfflineService.SaveOfflineTotpSecretAsync(credential.Id, totpSecret);

			await Database.InsertAsync(new SavedActionData(
				id: credential.Id,
				type: typeof(CredentialData),
				actionType: ActionType.Update));
		}
	}

	public async Task<Guid> AddCredential(Credential credential, CancellationToken token = default)
	{
		if (await UseApiAsync())
		{
			return await ApiFor<IRestApiV6>().AddCredential(credential, token);
		}

		// The id comes from the row InsertAsync returns, and that same id keys the password, the
		// secret and the Insert record.
		var data = await Database.InsertAsync(CredentialData.FromApiModel(credential, out var password, out var totpSecret));
		await OfflineService.SaveOfflinePasswordAsync(data.Id, password);
		await OfflineService.SaveOfflineTotpSecretAsync(data.Id, totpSecret);

		await Database.InsertAsync(new SavedActionData(
			id: data.Id,
			type: typeof(CredentialData),
			actionType: ActionType.Insert));

		return data.Id;
	}

	public async Task DeleteCredential(Guid id, string usageComment = null, CancellationToken token = default)
	{
		// After a server delete the local copy is also removed; a Delete action is recorded only
		// offline, to be sent to the server later.
		var online = await UseApiAsync();
		if (online)
		{
			await ApiFor<IRestApiV6>().DeleteCredential(id, new UsageComment { Comment = usageComment }, token);
		}

		// If the server call above throws, none of this local cleanup runs; otherwise the row,
		// password and TOTP secret are removed through the secure-storage key helpers in both
		// modes.
		await Database.DeleteByIdAsync<CredentialData>(id);
		await Storage.DeletePasswordAsync(id);
		await Storage.DeleteTotpSecretAsync(id);

		if (online)
		{
			return;
		}

		// The usage comment is kept on the Delete record along with the id.
		await Database.InsertAsync(new SavedActionData(
			id: id,
			type: typeof(CredentialData),
			actionType: ActionType.Delete)
		{
			Comment = usageComment
		});
	}

	public async Task<bool> CanUserAddEntry(Guid id, CancellationToken token = default)
	{
		// Offline always yields false, and the short-circuit means no server call is made then.
		return await UseApiAsync() && await ApiFor<IRestApiV6>().CanUserAddEntry(id, token);
	}

	public async Task<Totp> GetCredentialTotp(Guid id, CancellationToken token = default)
	{
		if (await UseApiAsync())
		{
			if (ApiSettings.ApiVersion >= 7)
			{
				return await ApiFor<IRestApiV7>().GetCredentialTotp(id, token);
			}

			// Before version 7 the whole credential is fetched and Totp.FromCredential builds the
			// result from it.
			var credential = await ApiFor<IRestApiV6>().GetCredential(id, token);
			return Totp.FromCredential(credential);
		}

		// Offline returns null.
		return null;
	}
}
