namespace PasswordServer.Client.Api.Data.SApi;

/// <summary>
/// The entry's detail, or the server's message when its password could not be read.
/// </summary>
public class CredentialDetailOrError
{
    public bool HasPasswordError { get; set; }
    public string? ErrorMessage { get; set; }
    public CredentialDetail CredentialDetail { get; set; } = new();
}
