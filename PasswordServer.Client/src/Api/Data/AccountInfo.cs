/*
 * Carries the account's username, defaulting to empty rather than null.
 */
namespace PasswordServer.Client.Api.Data;

public class AccountInfo
{
    public string Username { get; set; } = String.Empty;
}
