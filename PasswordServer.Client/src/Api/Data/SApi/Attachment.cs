/*
 * Describes one file attached to an entry: its id, name, size and owning entry.
 */
namespace PasswordServer.Client.Api.Data.SApi;

public class Attachment
{
    public Guid Id { get; set; }
    public string FileName { get; set; } = string.Empty;
    public long FileSize { get; set; }
    public Guid CredentialObjectId { get; set; }
}
