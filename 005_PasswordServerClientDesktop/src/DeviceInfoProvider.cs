using System.Runtime.InteropServices;
using PasswordServer.Client.Providers.Interfaces;

namespace PasswordServer.Client.Desktop;

public class DeviceInfoProvider : IDeviceInfoProvider
{
    /// <summary>
    /// The machine id the system keeps; where there is none, one made on first use and kept in the
    /// user's application data folder.
    /// </summary>
    public async Task<string> GetDeviceId()
    {
        if (File.Exists("/etc/machine-id"))
        {
            return (await File.ReadAllTextAsync("/etc/machine-id")).Trim();
        }

        var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Prisavo Password Server");
        var file = Path.Combine(folder, "device-id");
        if (!File.Exists(file))
        {
            Directory.CreateDirectory(folder);
            await File.WriteAllTextAsync(file, Guid.NewGuid().ToString("N"));
        }

        return (await File.ReadAllTextAsync(file)).Trim();
    }

    public string GetVendorIdentifier() => string.Empty;

    public Task<string> GetDeviceName() => Task.FromResult(Environment.MachineName);

    public Task<string> GetDeviceModel() =>
        Task.FromResult($"{RuntimeInformation.OSDescription}, {RuntimeInformation.OSArchitecture}");
}
