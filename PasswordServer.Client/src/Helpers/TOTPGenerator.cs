using OtpNet;

namespace PasswordServer.Client.Helpers;

public static class TOTPGenerator
{
    /// <summary>
    /// Computes the current code for a Base32 secret (RFC 6238) and returns the local time at which it
    /// expires.
    /// </summary>
    public static DateTime GenerateTOTPCode(string secret, int digits, int period, out string code)
    {
        var totp = new Totp(Base32Encoding.ToBytes(secret), period, OtpHashMode.Sha1, digits);
        var now = DateTime.UtcNow;
        code = totp.ComputeTotp(now);
        return now.AddSeconds(totp.RemainingSeconds(now)).ToLocalTime();
    }
}
