/*
 * Holds one entry's full detail, including password and TOTP settings. Strings and dictionaries
 * start empty, so fields the data omits read as blank rather than null.
 */
namespace PasswordServer.Client.Api.Data.SApi;

public class CredentialDetail
{
    public Guid Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
    public string Notes { get; set; } = string.Empty;
    public string Username { get; set; } = string.Empty;
    public string Url { get; set; } = string.Empty;

    /// <summary>
    /// The tags' names separated by commas.
    /// </summary>
    public string Tags { get; set; } = string.Empty;
    public Dictionary<string, string> CustomUserFields { get; set; } = [];
    public Dictionary<string, string> CustomApplicationFields { get; set; } = [];
    public bool HasModifyEntriesAccess { get; set; }
    public string TOTPIssuer { get; set; } = string.Empty;
    public string TOTPSecret { get; set; } = string.Empty;
    /// <summary>
    /// Codes default to 6 digits and a 30-second period when the data omits them.
    /// </summary>
    public int TOTPDigits { get; set; } = 6;
    public int TOTPPeriod { get; set; } = 30;
    public Guid CredentialGroupId { get; set; }
    public DateTime? Expires { get; set; }
}
