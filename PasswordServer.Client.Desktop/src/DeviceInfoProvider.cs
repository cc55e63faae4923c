using System.Runtime.InteropServices;
using PasswordServer.Client.Providers.Interfaces;

namespace PasswordServer.Client.Desktop;

public class DeviceInfoProvider : IDeviceInfoProvider
{
    /// <summary>
    /// The machine id the system keeps; where there is none, one made on first use and kept in the
    /// user's application data folder. Read at once, so start-up goes on without waiting.
    /// </summary>
    public Task<string> GetDeviceId()
    {
        if (File.Exists("/etc/machine-id"))
        {
            return Task.FromResult(File.ReadAllText("/etc/machine-id").Trim());
        }

        var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Prisavo Password Server");
        var file = Path.Combine(folder, "device-id");
        if (!File.Exists(file))
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(file, Guid.NewGuid().ToString("N"));
        }

        return Task.FromResult(File.ReadAllText(file).Trim());
    }

    public string GetVendorIdentifier() => string.Empty;

    public Task<string> GetDeviceName() => Task.FromResult(Environment.MachineName);

    public Task<string> GetDeviceModel() =>
        Task.FromResult($"{RuntimeInformation.OSDescription}, {RuntimeInformation.OSArchitecture}");
}
