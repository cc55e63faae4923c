/*
 * Maps attachment metadata between the API Attachment model and a row of the Attachments table,
 * which is tied to its credential row through CredentialObjectId. The row has no column for the
 * file bytes.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;
using Prisavo.Client.SQLite;
using PasswordServer.Client.Api.Data;

namespace PasswordServer.Client.DataAccess.DataModel;

[Table("Attachments")]
public class AttachmentData : DataModelBase
{
    [ForeignKey(typeof(CredentialData))]
    public Guid CredentialObjectId { get; set; }
    public string FileName { get; set; } = string.Empty;
    public long FileSize { get; set; }

    public static AttachmentData FromApiModel(Api.Data.Attachment model)
    {
        return new AttachmentData()
        {
            Id = model.AttachmentId,
            CredentialObjectId = model.CredentialObjectId,
            FileName = model.FileName,
            FileSize = model.FileSize,
        };
    }

    /// <summary>
    /// fileData defaults to null, so callers such as CredentialData.ToApiModel get only the
    /// metadata unless they pass the bytes in.
    /// </summary>
    public Api.Data.Attachment ToApiModel(byte[]? fileData = null)
    {
        return new Api.Data.Attachment
        {
            AttachmentId = Id,
            CredentialObjectId = CredentialObjectId,
            FileName = FileName,
            FileData = fileData,
            FileSize = FileSize
        };
    }
}
