/*
 * Declares attachment storage for credentials: fetch one attachment by credential and attachment
 * id (nullable result), add one returning its new Guid, delete by attachment id alone, and list
 * attachments for an id.
 */
using PasswordServer.Client.Api.Data;

namespace PasswordServer.Client.DataAccess.Interfaces;

public interface IAttachmentsDataAccess
{
    Task<Attachment?> GetAttachment(Guid credentialId, Guid attachmentId, CancellationToken token = default);
    Task<Guid> AddAttachment(Guid credentialId, Attachment attachment, CancellationToken token = default);
    Task DeleteAttachment(Guid attachmentId, CancellationToken token = default);
    Task<List<Attachment>> GetAttachments(Guid id, CancellationToken token = default);
}
