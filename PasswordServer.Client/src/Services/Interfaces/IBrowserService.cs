/*
 * Opens a URL asynchronously through a browser.
 */
namespace PasswordServer.Client.Services.Interfaces
{
    public interface IBrowserService
    {
        Task OpenAsync(string url);
    }
}
