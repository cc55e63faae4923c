/*
 * Wraps a list of attachments, which is empty unless filled.
 */
namespace PasswordServer.Client.Api.Data.SApi;

public class AttachmentCombinedInfo
{
    public List<Attachment> Attachments { get; set; } = [];
}
