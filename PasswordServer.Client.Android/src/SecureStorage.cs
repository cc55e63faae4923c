/*
 * Passes string values by key straight to MAUI's platform secure storage.
 */
namespace PasswordServer.Client.Android;

public class SecureStorage : ISecureStorage
{
    /// <summary>
    /// The service id is ignored, so this needs no call before use.
    /// </summary>
    public void Initialize(string serviceId)
    {
    }

    public async Task<string?> GetAsync(string key)
    {
        return await Microsoft.Maui.Storage.SecureStorage.GetAsync(key);
    }

    public async Task SetAsync(string key, string value)
    {
        await Microsoft.Maui.Storage.SecureStorage.SetAsync(key, value);
    }

    public Task DeleteAsync(string key)
    {
        // Remove is synchronous, so a completed task is returned.
        Microsoft.Maui.Storage.SecureStorage.Remove(key);
        return Task.CompletedTask;
    }
}
