/*
 * Reads and changes credential attachments, choosing between server and local copies and between
 * server API versions. Online reads pick the call by ApiSettings.ApiVersion: below 5 gives
 * nothing, 5 returns the attachment directly, and 6 and later download a zip that holds a manifest
 * entry and the file bytes. Offline, a single attachment is rebuilt from its database row and the
 * bytes kept by the offline service, while the list comes back empty. Add and delete go to the
 * server with no offline check.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using PasswordServer.Client.Api;
using PasswordServer.Client.Api.Data;
using PasswordServer.Client.Api.Interfaces;
using PasswordServer.Client.DataAccess.DataModel;
using PasswordServer.Client.DataAccess.Interfaces;
using PasswordServer.Client.Exceptions;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Services.Interfaces;
using Prisavo.Client.SQLite;

namespace PasswordServer.Client.DataAccess.Implementations;

using System;

public class AttachmentsDataAccess : DataAccessBase, IAttachmentsDataAccess
{
	private IOfflineService OfflineService { get; }

	public AttachmentsDataAccess(ISettingsProvider settings, IDatabase database, ISecureStorage storage, IOfflineService offlineService) : base(settings, database, storage)
	{
		OfflineService = offlineService;
	}

	public async Task<Attachment> GetAttachment(Guid credentialId, Guid attachmentId, CancellationToken token = default)
	{
		if (await UseApiAsync())
		{
			if (ApiSettings.ApiVersion < 5)
			{
				return null;
			}
			if (ApiSettings.ApiVersion == 5)
			{
				return await ApiFor<IRestApiV5>().GetAttachment(credentialId, attachmentId, token);
			}

			using var response = await ApiFor<IRestApiV6>().GetAttachment(credentialId, attachmentId, token);
			using var responseStream = await response.Content.ReadAsStreamAsync(token);
			using var archive = new ZipArchive(responseStream);
			Attachment attachment = null;
			byte[] attachmentContent = null;
			// The manifest entry name is the first value of the Manifest-Name response header, or
			// "manifest.json" when that header is absent.
			var manifestName = (response.Headers.TryGetValues("Manifest-Name", out var manifestNames) ? manifestNames.FirstOrDefault() : null) ?? "manifest.json";
			// Every entry that is not the manifest overwrites attachmentContent, so with several
			// file entries the last one read wins.
			foreach (var entry in archive.Entries)
			{
				if (entry.Name == manifestName)
				{
					await using var entryStream = entry.Open();
					// The manifest's JSON supplies the attachment metadata; the file bytes are
					// attached to it after the loop.
					attachment = JsonSerializer.Deserialize<Attachment>(entryStream);
				}
				else
				{
					await using var ms = new MemoryStream();
					await using var entryStream = entry.Open();
					await entryStream.CopyToAsync(ms, token);
					attachmentContent = ms.ToArray();
				}
			}

			attachment.FileData = attachmentContent;
			return attachment;
		}

        var attachmentData = await Database.ReadAsync<AttachmentData>(attachmentId);
        var data = await OfflineService.GetOfflineAttachmentData(attachmentId);
        return attachmentData.ToApiModel(data);
	}

	public async Task<Guid> AddAttachment(Guid credentialId, Attachment attachment, CancellationToken token = default)
	{
		// Versions below 5 return Guid.Empty instead of an id; 5 and later all go through the V6
		// interface.
		if (ApiSettings.ApiVersion < 5)
		{
			return Guid.Empty;
		}
		return await ApiFor<IRestApiV6>().AddAttachment(credentialId, attachment, token);
	}

	public async Task DeleteAttachment(Guid attachmentId, CancellationToken token = default)
	{
		// Versions below 5 return without calling the server at all.
		if (ApiSettings.ApiVersion < 5)
		{
            return;
		}
		await ApiFor<IRestApiV6>().DeleteAttachment(attachmentId, token);
	}

	public async Task<List<Attachment>> GetAttachments(Guid id, CancellationToken token = default)
	{
		if (!await UseApiAsync())
		{
			return new List<Attachment>();
		}

		// Version 7 and up fetch the combined attachment info and convert each item; older
		// versions load the whole credential and take its Attachments list.
		if (ApiSettings.ApiVersion >= 7)
		{
			var response = await ApiFor<IRestApiV7>().GetAttachmentCombinedInfo(id, token);
			return response.Attachments.Select(Attachment.FromSAppModel).ToList();
		}
        var apiResponse = await ApiFor<IRestApiV6>().GetCredential(id, token);
        return apiResponse.Attachments;
	}
}
