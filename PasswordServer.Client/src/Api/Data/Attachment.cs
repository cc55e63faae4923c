/*
 * Holds an attachment's identity, size and optional file bytes for a credential.
 */
namespace PasswordServer.Client.Api.Data;

public class Attachment
{
    public Guid CredentialObjectId { get; set; }
    public Guid AttachmentId { get; set; }
    public string FileName { get; set; } = String.Empty;
    public long FileSize { get; set; }
    public byte[] FileData { get; set; } = [];


    /// <summary>
    /// Copies only metadata, so FileData stays an empty array until filled separately.
    /// </summary>
    public static Attachment FromSAppModel(SApi.Attachment model)
    {
        return new Attachment
        {
            AttachmentId = model.Id,
            FileName = model.FileName,
            FileSize = model.FileSize,
            CredentialObjectId = model.CredentialObjectId
        };
    }
}
