/*
 * Holds a TOTP secret, digit count and period; FromCredential copies the three from an entry.
 */
namespace PasswordServer.Client.Api.Data.SApi;

public class Totp
{
    public string? Secret { get; set; }
    public int Digits { get; set; }
    public int Period { get; set; }

    public static Totp FromCredential(Credential credential) => new()
    {
        Secret = credential.TOTPSecret, Digits = credential.TOTPDigits, Period = credential.TOTPPeriod
    };
}
