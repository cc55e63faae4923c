namespace PasswordServer.Client.Api.Data;

/// <summary>
/// The manifest of an offline package: the whole tree, with passwords and TOTP secrets, and its expiry.
/// </summary>
public class OfflinePackage
{
    public CredentialGroup Root { get; set; } = new();
    public DateTimeOffset Expiry { get; set; }
    public List<Attachment>? Attachments { get; set; }
}
