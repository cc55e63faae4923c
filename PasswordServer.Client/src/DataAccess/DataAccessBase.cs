/*
 * Gives data-access classes shared plumbing: the settings, local database and secure storage
 * passed in by the subclass, and a Refit client for any API interface built over the app's
 * authenticated HTTP client. It also provides an offline check that subclasses use to choose
 * between server and local data, plus helpers for API errors and JSON streams. The client is
 * looked up in the app's service container on each access, so the app host must be running and the
 * provider registered before any subclass calls the server.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using PasswordServer.Client.Api;
using PasswordServer.Client.Api.Interfaces;
using PasswordServer.Client.DataAccess.Implementations;
using PasswordServer.Client.Exceptions;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Services.Interfaces;
using Refit;
using Prisavo.Client.Authentication;
using Prisavo.Client.SQLite;

namespace PasswordServer.Client.DataAccess;

public abstract class DataAccessBase
{
    /// <summary>
    /// Resolved from the service container and cast on every access, so ApiFor fetches it once for
    /// the null check and again when building the Refit client.
    /// </summary>
    private AuthenticatedHttpClient Client => (AuthenticatedHttpClient)App.Current.Host.Services.GetRequiredService<IAuthenticatedHttpClientProvider>().HttpClient;

    protected ISettingsProvider Settings { get; }
    protected IDatabase Database { get;  }
    protected ISecureStorage Storage { get; }

    protected DataAccessBase(ISettingsProvider settings, IDatabase database, ISecureStorage storage)
    {
        Settings = settings;
        Database = database;
        Storage = storage;
    }

    protected T ApiFor<T>()
    {
        // Throws InvalidOperationException when the provider hands back no client, before any
        // Refit proxy is created.
        if (Client == null)
        {
            throw new InvalidOperationException($"{nameof(HttpClient)} must be registered");
        }

        var nonCamelCasingOptions = new JsonSerializerOptions() { PropertyNamingPolicy = null };

        return RestService.For<T>(Client,
            new RefitSettings(new SystemTextJsonContentSerializer(nonCamelCasingOptions))
            {
                Buffered = true,
                // The handler's own exceptions (re-authentication required, untrusted certificate, unknown host) reach the callers unwrapped.
                TransportExceptionFactory = (_, exception, _) => exception,
                ContentSerializer = new SystemTextJsonContentSerializer(new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = false,
                    PropertyNamingPolicy = new JsonDefaultCaseNamingPolicy()
                })
            });
    }

    /// <summary>
    /// True when the offline service reports the app as online; most subclass methods call this
    /// first to pick the server or the local database.
    /// </summary>
    protected async Task<bool> UseApiAsync() => !(await App.Current.Host.Services.GetService<IOfflineService>().IsOfflineAsync());

    /// <summary>
    /// Turns an ApiException into UntrustedCertificateException only when its inner exception is an
    /// IOException that has its own inner exception and whose message contains "authentication";
    /// every other ApiException is thrown again.
    /// </summary>
    public static void HandleApiException(ApiException ex)
    {
        if (ex.InnerException != null && ex.InnerException is IOException &&
            ex.InnerException.InnerException != null &&
            ex.InnerException.Message.Contains("authentication"))
        {
            throw new UntrustedCertificateException("Received invalid certificate from server.");
        }
        throw ex;
    }

    /// <summary>
    /// Writes data as JSON into a new MemoryStream and rewinds it to position 0 so the caller reads
    /// from the start; the caller owns the stream and must dispose it.
    /// </summary>
    public async Task<Stream> Serialize<T>(T data)
    {
        var stream = new MemoryStream();
        await JsonSerializer.SerializeAsync(stream, data);
        stream.Position = 0;

        return stream;
    }
}
