using Android.Content;
using Android.Net.Wifi;
using Microsoft.Maui.Devices;
using PasswordServer.Client.Providers.Interfaces;

namespace PasswordServer.Client.Android;

public class DeviceInfoProvider : IDeviceInfoProvider
{
    /// <summary>
    /// Returns the Build.Serial value as the device identifier.
    /// </summary>
    public Task<string> GetDeviceId()
    {
        return Task.FromResult(global::Android.OS.Build.Serial);
    }

    public Task<string> GetDeviceName()
    {
        return Task.FromResult(DeviceInfo.Current.Name);
    }

    /// <summary>
    /// Builds a string like "Google Pixel 7, Android 14" from manufacturer, model, platform and OS
    /// version.
    /// </summary>
    public Task<string> GetDeviceModel()
    {
        var info = DeviceInfo.Current;
        return Task.FromResult(
            $"{info.Manufacturer} {info.Model}, {info.Platform} {info.VersionString}");
    }

    /// <summary>
    /// Returns null when there is no current activity, Wi-Fi manager or connection info.
    /// </summary>
    public string? GetVendorIdentifier()
    {
        // Get internal android device identifier:
        // https://stackoverflow.com/a/5050484/3186129
        var manager = (WifiManager?) Microsoft
            .Maui
            .ApplicationModel
            .Platform
            .CurrentActivity?
            .GetSystemService(Context.WifiService);
        return manager?.ConnectionInfo?.MacAddress;
    }
}
