/*
 * Provides the shared base for account authentication services. It keeps the secure storage, HTTP
 * client provider, logger, API settings and settings provider that subclasses use. It stores the
 * current user name in secure storage under a fixed key. RegisterApiClient probes a server for a
 * REST API version that answers, starting at the current API version and counting down, and
 * registers the first working client with the provider. Subclasses must also implement
 * IAccountAuthenticationService, because RegisterApiClient casts this to that interface when it
 * builds the request handler.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Storage;
using PasswordServer.Client.Providers.Interfaces;
using Prisavo.Client.Authentication;
using Refit;
using PasswordServer.Client.Api.Data;
using PasswordServer.Client.Api.Interfaces;
using PasswordServer.Client.Exceptions;
using PasswordServer.Client.Resources;
using PasswordServer.Client.Extensions;

namespace PasswordServer.Client.Api.Authentication;

public abstract class AccountAuthenticationServiceBase
{
    protected AccountAuthenticationServiceBase(ISecureStorage storage, IAuthenticatedHttpClientProvider httpClientProvider, ILoggerProvider logger, IApiSettings apiSettings, ISettingsProvider settingsProvider)
    {
        this.Storage = storage;
        HttpClientProvider = httpClientProvider;
        Logger = logger;
        AppApiSettings = apiSettings;
        SettingsProvider = settingsProvider;
    }

    protected IApiSettings AppApiSettings { get; }

    /// <summary>
    /// Retrieve the current logged in user
    /// </summary>
    /// <returns></returns>
    public async Task<string?> GetCurrentUserAsync() => await Storage.GetAsync(CurrentUserKey);

    /// <summary>
    /// Set the current user
    /// </summary>
    /// <returns></returns>
    protected async Task SetCurrentUserAsync(string value) => await Storage.SetAsync(CurrentUserKey, value ?? throw new ArgumentNullException());

    protected ISecureStorage Storage { get; }

    /// <summary>
    /// Static, so every instance and subclass shares one token-endpoint client; subclasses create
    /// and replace it.
    /// </summary>
    protected static HttpClient? AuthClient { get; set; }

    protected IAuthenticatedHttpClientProvider HttpClientProvider { get; }

    protected ILoggerProvider Logger { get; }

    // ReSharper disable once InconsistentNaming
    private const string CurrentUserKey = "75C40A47-40DB-41D1-A07C-BAC170D4334F";
    protected ISettingsProvider SettingsProvider { get; }

    /// <summary>
    /// Test for a valid link for this address and api version
    /// </summary>
    /// <param name="baseUrl">Base URL</param>
    protected async Task RegisterApiClient(string baseUrl)
    {
        var apiFound = false;
        // Tries versions from newest down to 3 and stops at the first success; with
        // CurrentApiVersion 8 it tries v8, v7, and so on down to v3.
        for (var version = AppApiSettings.CurrentApiVersion; version >= 3; version--)
        {
            // The version is appended straight to baseUrl, so baseUrl must end with a slash:
            // "host/" becomes "host/api/v7/rest". Each request may take up to five minutes.
            var client = new AuthenticatedHttpClient($"{baseUrl}api/v{version}/rest", new ApiRequestHandler((IAccountAuthenticationService)this, Logger, AppApiSettings))
            {
                Timeout = new TimeSpan(0,5,0)
            };

            HttpResponseMessage clientConfigurationResponse = null;
            // The server version comes from the settings provider resolved from the app host, not
            // from the injected SettingsProvider.
            var host = App.Current.Host?.Services.GetService<ISettingsProvider>();
            var serverVersion = await host.GetServerVersion();
            
            // Drops any pre-release suffix so Version.Parse accepts the value, e.g. "9.1.0-beta"
            // becomes "9.1.0".
            if (serverVersion.Contains('-'))
                serverVersion = serverVersion.Split('-')[0];
            
            // Servers older than 9.0.1 are sent a fixed legacy client id; newer servers get
            // AppIdentifier.
            if (Version.Parse(serverVersion) < Version.Parse("9.0.1"))
                clientConfigurationResponse = await RestService.For<IRestApiV6>(client).GetClientConfiguration("{YOUR-LEGACY-CLIENT-ID}", CancellationToken.None);
            else
                clientConfigurationResponse = await RestService.For<IRestApiV6>(client).GetClientConfiguration(AppApiSettings.AppIdentifier, CancellationToken.None);

            if (clientConfigurationResponse.IsSuccessStatusCode)
            {
                // Records the version that answered so later code can branch on it, for example in
                // the breadcrumbs check below.
                ApiSettings.ApiVersion = version;

                HttpClientProvider.RegisterHttpClient(client);

                apiFound = true;

                break;
            }
        }

        // Turns breadcrumbs on once, only for API v7 or later: the pending flag is cleared before
        // the feature is enabled.
        if (apiFound && ApiSettings.ApiVersion >= 7 
                     && await SettingsProvider.IsEnableBreadcrumbsInFutureAsync())
        {
            await SettingsProvider.SetEnableBreadcrumbsInFutureAsync(false);
            await SettingsProvider.EnableBreadcrumbsFeatureAsync();
        }

        // Reached when no version from the current one down to 3 returned a success status.
        if (!apiFound)
            throw new ServerIncompatibleException("no_suitable_api_found");
    }
}
