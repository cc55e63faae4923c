/*
 * Serializes all of a service's keys as one JSON object. Every read reloads the file and every set
 * or delete rewrites it whole. A semaphore lets one call in at a time per instance. Initialize
 * must run before any write.
 */
using System.Text.Json;

namespace PasswordServer.Client.Desktop;

/// <summary>
/// Keeps the values in one file per service id under the user's application data folder, readable
/// and writable by the user only.
/// </summary>
public class SecureStorage : ISecureStorage
{
    private readonly SemaphoreSlim _lock = new(1);
    /// <summary>
    /// Null until Initialize; reads then return nothing and writes throw.
    /// </summary>
    private string? _file;

    public void Initialize(string serviceId)
    {
        var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Prisavo Password Server");
        Directory.CreateDirectory(folder);
        _file = Path.Combine(folder, $"{serviceId}.secure.json");
    }

    public async Task<string?> GetAsync(string key) => (await ReadAsync()).GetValueOrDefault(key);

    public Task SetAsync(string key, string value) => ChangeAsync(values => values[key] = value);

    public Task DeleteAsync(string key) => ChangeAsync(values => values.Remove(key));

    private async Task<Dictionary<string, string>> ReadAsync()
    {
        await _lock.WaitAsync();
        try
        {
            return Load();
        }
        finally
        {
            _lock.Release();
        }
    }

    private async Task ChangeAsync(Action<Dictionary<string, string>> change)
    {
        await _lock.WaitAsync();
        try
        {
            var values = Load();
            change(values);
            // The change was applied to a fresh copy, so throwing here leaves nothing saved.
            var file = _file ?? throw new InvalidOperationException("SecureStorage is not initialized.");
            await File.WriteAllTextAsync(file, JsonSerializer.Serialize(values));
            if (!OperatingSystem.IsWindows())
            {
                // Applied after every write, including the one that first creates the file;
                // Windows is skipped as it has no Unix file modes.
                File.SetUnixFileMode(file, UnixFileMode.UserRead | UnixFileMode.UserWrite);
            }
        }
        finally
        {
            _lock.Release();
        }
    }

    /// <summary>
    /// A missing file, or one holding JSON null, yields an empty dictionary.
    /// </summary>
    private Dictionary<string, string> Load() =>
        _file is not null && File.Exists(_file)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(_file)) ?? []
            : [];
}
