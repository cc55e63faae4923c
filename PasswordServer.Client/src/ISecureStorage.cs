namespace PasswordServer.Client;

/// <summary>
/// Per-user storage of small secrets that each platform keeps safe; GetAsync gives null for a key
/// that isn't there.
/// </summary>
public interface ISecureStorage
{
    /// <summary>
    /// Appended to an entry's id to key its offline password.
    /// </summary>
    public const string PasswordAttributeSuffix = "_pwd";

    /// <summary>
    /// Appended to an entry's id to key its offline TOTP secret.
    /// </summary>
    public const string TotpSecretAttributeSuffix = "_totp";

    void Initialize(string serviceId);
    Task<string?> GetAsync(string key);
    Task SetAsync(string key, string value);
    Task DeleteAsync(string key);
}
