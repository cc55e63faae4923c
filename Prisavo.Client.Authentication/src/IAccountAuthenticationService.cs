/*
 * Declares the account session contract that the authenticated handler relies on: getting,
 * refreshing, clearing and revoking the access token, signing in and out, and reporting login and
 * refresh state.
 */
namespace Prisavo.Client.Authentication;

public interface IAccountAuthenticationService
{
    Task<string?> GetCurrentUserAsync();
    Task<string?> GetUserPasswordAsync();
    string? AccessToken { get; }

    bool RefreshExists { get; }

    bool CanRefreshToken { get; }

    Task<string?> GetOrRefreshAccessToken();
    Task SetRefreshTokenAsync(string? value);
    Task<string?> AuthenticateAsync(string url, string? username = null, string? password = null);
    Task LogoutAsync();
    Task RevokeAccessToken();
    Task ClearAccessToken();
    Task<bool> CanReauthenticateAsync();
    bool IsLoggedIn { get; }
    event EventHandler ExternalAuthAgentStarted;
}
