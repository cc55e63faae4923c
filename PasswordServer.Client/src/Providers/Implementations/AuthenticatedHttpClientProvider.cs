/*
 * Holds one shared HttpClient; registering another disposes the previous one, so earlier
 * references must not be used afterwards.
 */
using System.Net.Http;
using PasswordServer.Client.Providers.Interfaces;

namespace PasswordServer.Client.Providers.Implementations;

public class AuthenticatedHttpClientProvider : IAuthenticatedHttpClientProvider
{
    public HttpClient? HttpClient { get; private set; }

    public void RegisterHttpClient(HttpClient httpClient)
    {
        HttpClient?.Dispose();

        HttpClient = httpClient;
    }
}
