/*
 * Exposes an HttpClient together with a method for registering one from outside.
 */
namespace PasswordServer.Client.Providers.Interfaces;

public interface IAuthenticatedHttpClientProvider
{
    HttpClient HttpClient { get; }
    void RegisterHttpClient(HttpClient httpClient);
}
