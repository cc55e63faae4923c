namespace PasswordServer.Client.Api.Data;

/// <summary>
/// The server's rules for an offline password. Null PasswordMaxLength means no maximum.
/// </summary>
public class OfflinePasswordPolicy
{
    public int PasswordMinLength { get; set; }
    public int? PasswordMaxLength { get; set; }
    public int PasswordMinLower { get; set; }
    public int PasswordMinUpper { get; set; }
    public int PasswordMinDigits { get; set; }
    public int PasswordMinSpecial { get; set; }
    public int PasswordMinVariety { get; set; }
}
