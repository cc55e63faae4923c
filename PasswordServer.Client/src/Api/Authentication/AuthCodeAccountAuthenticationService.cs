/*
 * Signs the user in with the OAuth authorization-code flow and PKCE through a web authenticator.
 * It keeps the access token in memory and the refresh token both in memory and in secure storage.
 * AuthenticateAsync builds the authorize URL, with the client id chosen by server version, an S256
 * challenge, device details and a random state. It then checks the returned state, exchanges the
 * code and verifier for tokens, registers the API client and stores the user name.
 * GetOrRefreshAccessToken runs one caller at a time and returns the cached token until it expires,
 * then trades the refresh token for a new one. AuthenticateOfflineAsync checks the credentials
 * stored for offline use and clears the tokens when the user changes.
 */
using System;
using System.Buffers.Text;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Refit;
using Microsoft.Maui.Storage;
using PasswordServer.Client.Api.Data;
using PasswordServer.Client.Api.Interfaces;
using PasswordServer.Client.Exceptions;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Resources;
using PasswordServer.Client.Services.Interfaces;
using Prisavo.Client.Authentication;
using System.Text;

namespace PasswordServer.Client.Api.Authentication;

public class AuthCodeAccountAuthenticationService : AccountAuthenticationServiceBase, IOfflineAccountAuthenticationService
{
    public AuthCodeAccountAuthenticationService(IDeviceInfoProvider deviceInfoProvider, ISecureStorage secureStorage,
        IBiometricsService biometricsService, ISettingsProvider settingsProvider, IAuthenticatedHttpClientProvider httpClientProvider,
        ILoggerProvider logger, IWebAuthenticator webAuthenticator, IApiSettings apiSettings,
        IBrowserService browserService, IDialogService dialogService)
        : base(secureStorage, httpClientProvider, logger, apiSettings, settingsProvider)
    {
        DeviceInfoProvider = deviceInfoProvider;
        BiometricsService = biometricsService;
        WebAuthenticator = webAuthenticator;
        BrowserService = browserService;
        DialogService = dialogService;
    }

    private IDeviceInfoProvider DeviceInfoProvider { get; }
    private IBiometricsService BiometricsService { get; }
    private IWebAuthenticator WebAuthenticator { get; }
    private IBrowserService BrowserService { get; }
    private IDialogService DialogService { get; }
    /// <summary>
    /// Initial count 1, so only one refresh runs at a time; callers that wait then find the fresh
    /// cached token and return early.
    /// </summary>
    private readonly SemaphoreSlim _authSemaphore = new(1);

    private const string RefreshTokenKey = "B94367F6-9F03-49CC-8686-3AF3E595C450";

    /// <summary>
    /// Static, written while the authorize request is built and read back after the callback, so a
    /// second sign-in started in between overwrites the first one's verifier and state.
    /// </summary>
    private static string? codeVerifier;
    private static string? authState;

    private string? _refreshToken;
    private readonly string? _userPassword;

    /// <summary>
    /// Makes a 64-byte random verifier (128 hex characters) and returns its SHA-256 hash in
    /// base64url without padding, as the S256 method asks.
    /// </summary>
    private string CreateCodeChallenge()
    {
        codeVerifier = ToRequestString(RandomNumberGenerator.GetBytes(64));
        // Hashes the UTF-8 bytes of the hex verifier text, not the raw random bytes; the server
        // repeats this with the code_verifier sent in the token exchange.
        return Base64Url.EncodeToString(SHA256.HashData(Encoding.UTF8.GetBytes(codeVerifier)));
    }

    private string CreateAuthState()
    {
        // Format "N" gives 32 hex digits with no hyphens, which keeps the state value
        // URL-friendly.
        authState = Guid.NewGuid().ToString("N");
        return authState;
    }

    /// <summary>
    /// BitConverter gives "0A-FF", so removing hyphens leaves two uppercase hex digits per byte:
    /// {0x0A, 0xFF} becomes "0AFF".
    /// </summary>
    private string ToRequestString(byte[] array) => BitConverter.ToString(array).Replace("-", "");

    /// <summary>
    /// Each call makes a new verifier and state as a side effect, so only the most recently built
    /// URL can complete the exchange.
    /// </summary>
    private async Task<string> CreateAuthenticationRequest(string url, string redirectUrl)
    {
        if (string.IsNullOrEmpty(url))
            throw new ArgumentNullException(nameof(url));

        var parameters = new Dictionary<string, string>();

        var serverVersion = await SettingsProvider.GetServerVersion();

        if (serverVersion.Contains('-'))
            serverVersion = serverVersion.Split('-')[0];

        if (Version.Parse(serverVersion) < Version.Parse("9.0.1"))
            parameters.Add("client_id", "{YOUR-LEGACY-CLIENT-ID}");
        else
            parameters.Add("client_id", AppApiSettings.AppIdentifier);

        parameters.Add("response_type", "code");
        parameters.Add("redirect_uri", redirectUrl);
        parameters.Add("code_challenge", CreateCodeChallenge());
        parameters.Add("code_challenge_method", "S256");
        // Missing device details are replaced with fixed text, so both parameters are always sent.
        parameters.Add("device_id", await DeviceInfoProvider.GetDeviceId() ?? "Unknown Device");
        parameters.Add("device_name", await DeviceInfoProvider.GetDeviceName() ?? "Unknown Device Name");
        parameters.Add("state", CreateAuthState());

        // Only values are URL-encoded and keys are written as they are, giving for example
        // "response_type=code&redirect_uri=app%3A%2F%2Fcb".
        var query = string.Join("&", parameters.Select(kvp => $"{kvp.Key}={WebUtility.UrlEncode(kvp.Value)}"));

        return $"{url}?{query}";
    }

    public Task<string> GetUserPasswordAsync() => Task.FromResult(_userPassword);

    private DateTime? _accessTokenExpiry;
    private string? _accessToken;

    /// <summary>
    /// Gets the currently stored token
    /// </summary>
    public string? AccessToken
    {
        // Returns null once the expiry has passed, or when the expiry is null, because a
        // comparison with a null DateTime? is false. IsLoggedIn reads the raw field instead, so it
        // can stay true after expiry.
        get => _accessTokenExpiry > DateTime.Now ? _accessToken : null;
        private set => _accessToken = value;
    }

    public bool IsLoggedIn => !string.IsNullOrEmpty(_accessToken);

    /// <summary>
    /// Gets the stored refresh token
    /// </summary>
    /// <returns></returns>
    public async Task<string?> GetRefreshTokenAsync() => _refreshToken ?? await Storage.GetAsync(RefreshTokenKey);

    /// <summary>
    /// Checks only the in-memory field, which GetRefreshTokenAsync never fills, so this stays false
    /// after a restart until SetRefreshTokenAsync is called.
    /// </summary>
    public bool RefreshExists => _refreshToken != null;
    public bool CanRefreshToken => _refreshToken != null && HttpClientProvider.HttpClient != null;

    /// <summary>
    /// Set the stored refresh token
    /// </summary>
    public async Task SetRefreshTokenAsync(string? value)
    {
        _refreshToken = value;

        // A null or empty value deletes the stored key; LogoutAsync relies on this to forget the
        // token.
        if (!string.IsNullOrEmpty(value))
            await Storage.SetAsync(RefreshTokenKey, value);
        else
            await Storage.DeleteAsync(RefreshTokenKey);
    }

    /// <summary>
    /// Gets or refreshes the access token
    /// </summary>
    public async Task<string?> GetOrRefreshAccessToken()
    {
        // The early return and any exception still pass through finally, so the semaphore is
        // always released after the wait.
        try
        {
            await _authSemaphore.WaitAsync();

            // return the current access token if it hasn't expired yet
            if (_accessTokenExpiry > DateTime.Now && AccessToken != null)
                return AccessToken;

            var serverUrl = await SettingsProvider.GetServerUrlAsync();

            // A server URL that is not absolute throws UriFormatException before any request is
            // made.
            if (Uri.TryCreate(serverUrl, UriKind.Absolute, out var url))
            {
                // Created only when it is missing. AuthenticateAsync is what replaces it when the
                // server address changes.
                if (AuthClient == null)
                    AuthClient = new AuthenticatedHttpClient(url.ToString(), new ApiRequestHandler(this, Logger, AppApiSettings));
            }
            else
                throw new UriFormatException(serverUrl);

            // With no refresh token in memory or storage, AuthenticationException is thrown while
            // this dictionary is built, before any network call.
            var data = new Dictionary<string, string>
            {
                {"client_id", AppApiSettings.AppIdentifier},
                { "grant_type", "refresh_token" },
                { "refresh_token", await GetRefreshTokenAsync() ?? throw new AuthenticationException() },
                { "redirect_uri", AppApiSettings.RedirectUri }
            };

            var serverVersion = await SettingsProvider.GetServerVersion();
            
            if (serverVersion.Contains('-'))
                serverVersion = serverVersion.Split('-')[0];

            if (Version.Parse(serverVersion) < Version.Parse("9.0.1"))
                data["client_id"] = "{YOUR-LEGACY-CLIENT-ID}";
                
            // request a new access token and store the new token for later
            try
            {
                var result = await RestService.For<IAuthenticationApi>(AuthClient).Authenticate(data, CancellationToken.None);
                AccessToken = result.AccessToken;
                // The expiry is measured on the local clock: an ExpiresIn of 3600 means one hour
                // from now.
                _accessTokenExpiry = DateTime.Now.AddSeconds(result.ExpiresIn);

                // The returned refresh token replaces the old one; if the response has none, the
                // stored token is deleted.
                await SetRefreshTokenAsync(result.RefreshToken);

                // Registers the versioned API client only if none exists yet, as after a restart
                // when only the refresh token survived.
                if (HttpClientProvider.HttpClient == null)
                    await RegisterApiClient(url.ToString());

                return result.AccessToken;
            }
            catch (ApiException e) when (e.StatusCode == HttpStatusCode.BadRequest)
            {
                // A 400 response means the refresh token was rejected, so the caller must sign in
                // again; other failures propagate unchanged.
                throw new ReAuthenticationRequiredException(null, e);
            }
        }
        finally
        {
            _authSemaphore.Release();
        }
    }

    public event EventHandler? ExternalAuthAgentStarted;

    public async Task<string?> AuthenticateAsync(string url,
        string? username = null, string? password = null)
    {
        // An unexpired token returns at once, without opening the browser.
        if (IsLoggedIn && !string.IsNullOrEmpty(AccessToken) && DateTime.Now < _accessTokenExpiry)
            return AccessToken;

        if (Uri.TryCreate(url, UriKind.Absolute, out var uri))
        {
            if (AuthClient == null)
                AuthClient = new AuthenticatedHttpClient(url, new ApiRequestHandler(this, Logger, AppApiSettings));

            // Rebuilds the shared client when it points at a different server than the url passed
            // in.
            if (AuthClient.BaseAddress != uri)
                AuthClient = new AuthenticatedHttpClient(url, new ApiRequestHandler(this, Logger, AppApiSettings));
        }
        else
            throw new UriFormatException(url);

        IWebAuthenticatorResult? result = null;
      
        var serverVersion = await SettingsProvider.GetServerVersion();
            
        if (serverVersion.Contains('-'))
            serverVersion = serverVersion.Split('-')[0];

        // Picks one of three authorize URL forms. Below 9.0.1 it goes straight to url +
        // "//oauth2/authorize". From 9.0.1 up to, but not including, 9.1.2 it goes through
        // QuerySignoutEmbedded with returnUrl "oauth2/authorize?..." From 9.1.2 on it uses
        // "/oauth2/authorize?..." instead. For example, 9.1.0 takes the second branch.
        if (Version.Parse(serverVersion) < Version.Parse("9.0.1"))
        {
            result = await WebAuthenticator.AuthenticateAsync(
                async (redirectUrl) => new Uri(await CreateAuthenticationRequest($"{url}//oauth2/authorize", redirectUrl)),
                new Uri(AppApiSettings.RedirectUri),
                () => ExternalAuthAgentStarted?.Invoke(this, EventArgs.Empty));
        }
        else if (Version.Parse(serverVersion) < Version.Parse("9.1.2"))
        {
            result = await WebAuthenticator.AuthenticateAsync(
                async (redirectUrl) => new Uri($"{url}Account/QuerySignoutEmbedded?returnUrl={HttpUtility.UrlEncode(await CreateAuthenticationRequest("oauth2/authorize", redirectUrl))}"),
                new Uri(AppApiSettings.RedirectUri),
                () => ExternalAuthAgentStarted?.Invoke(this, EventArgs.Empty));
        }
        else
        {
            result = await WebAuthenticator.AuthenticateAsync(
                async (redirectUrl) =>
                    new Uri($"{url}Account/QuerySignoutEmbedded?returnUrl={HttpUtility.UrlEncode(await CreateAuthenticationRequest("/oauth2/authorize", redirectUrl))}"),
                new Uri(AppApiSettings.RedirectUri),
                () => ExternalAuthAgentStarted?.Invoke(this, EventArgs.Empty));
        }

        // unauthorized_client maps to AppRestrictedException; any other error becomes an
        // AuthenticationException that carries the description and URI.
        if (result.Properties.ContainsKey("error"))
        {
            var error = result.Properties["error"];

            if (error == "unauthorized_client")
                throw new AppRestrictedException();

            throw new AuthenticationException($"error:{error} error_description:{result.Properties.GetValueOrDefault("error_description")} error_uri:{result.Properties.GetValueOrDefault("error_uri")}");
        }

        // The callback must return the state made for this request; a mismatch rejects it before
        // the code is used.
        if (!authState.Equals(result.Properties["state"]))
        {
            throw new AuthenticationException(LocalizableStrings.Authentication_AuthorizationFailedError);
        }

        var code = result.Properties["code"];

        // code_verifier is the hex text whose hash went out as code_challenge, which lets the
        // server tie this exchange to that request.
        var data = new Dictionary<string, string>
        {
            { "client_id", AppApiSettings.AppIdentifier },
            {"grant_type", "authorization_code" },
            {"code", code },
            {"redirect_uri", AppApiSettings.RedirectUri },
            { "code_verifier", codeVerifier }
        };

        if (Version.Parse(serverVersion) < Version.Parse("9.0.1"))
            data["client_id"] = "{YOUR-LEGACY-CLIENT-ID}";

        var response = await RestService.For<IAuthenticationApi>(AuthClient).Authenticate(data, CancellationToken.None);

        AccessToken = response.AccessToken;
        _accessTokenExpiry = DateTime.Now.AddSeconds(response.ExpiresIn);

        await SetRefreshTokenAsync(response.RefreshToken);

        // Must run before the next line, because GetAccountInfo uses the client that this call
        // registers with HttpClientProvider.
        await RegisterApiClient(url);

        var accountInfo = await RestService.For<IRestApiV6>(HttpClientProvider.HttpClient).GetAccountInfo(CancellationToken.None);

        // Stores the name the server reports, not any name the caller passed in.
        await SetCurrentUserAsync(accountInfo.Username);

        return AccessToken;
    }

    /// <summary>
    /// Clears the token, its expiry and the refresh token in memory and in storage; the stored
    /// current user is kept.
    /// </summary>
    public async Task LogoutAsync()
    {
        AccessToken = null;
        _accessTokenExpiry = null;

        await SetRefreshTokenAsync(null);
    }

    /// <summary>
    /// Also looks in storage, so it can be true when RefreshExists is false.
    /// </summary>
    public async Task<bool> CanReauthenticateAsync()
    {
        var refreshToken = await GetRefreshTokenAsync();

        return !string.IsNullOrEmpty(refreshToken);
    }

    /// <summary>
    /// Keeps the expiry and the refresh token, so GetOrRefreshAccessToken can still fetch a new
    /// access token.
    /// </summary>
    public Task ClearAccessToken()
    {
        AccessToken = null;
        _accessToken = null;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Also clears the expiry and, like ClearAccessToken, leaves the refresh token alone.
    /// </summary>
    public Task RevokeAccessToken()
    {
        AccessToken = null;
        _accessTokenExpiry = null;
        return Task.CompletedTask;
    }

    public async Task AuthenticateOfflineAsync(string server, string username, string password)
    {
        var offLineService = App.Current.Host.Services.GetService<IOfflineService>();
        
        // Fails if no offline credentials are stored on the device, or if the server, user name
        // and password do not match them.
        if (!offLineService.HasOfflineCredentialsOnDevice()
            || !await offLineService.IsValidOfflineKeyAsync(server, username, password))
        {
            throw new OfflineAccessException();
        }

        var oldUser = await GetCurrentUserAsync();

        // if another user either no longer has access / is no longer logged in,
        // invalidate all app tokens so no offline access can be granted
        if (oldUser != username)
        {
            await RevokeAccessToken();
            await SetRefreshTokenAsync(null);
        }

        // Runs even when the user is unchanged, so the name is always stored after a successful
        // offline check.
        await SetCurrentUserAsync(username);
    }
}
