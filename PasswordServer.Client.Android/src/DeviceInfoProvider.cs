using Android.Content;
using Android.Net.Wifi;
using Microsoft.Maui.Devices;
using PasswordServer.Client.Providers.Interfaces;

namespace PasswordServer.Client.Android;

public class DeviceInfoProvider : IDeviceInfoProvider
{
    /// <summary>
    /// Returns the Android ID as the device identifier: Build.Serial reads "unknown" from Android 8
    /// on.
    /// </summary>
    public Task<string> GetDeviceId()
    {
        return Task.FromResult(AndroidId);
    }

    private static string AndroidId => global::Android.Provider.Settings.Secure.GetString(
        global::Android.App.Application.Context.ContentResolver, global::Android.Provider.Settings.Secure.AndroidId)!;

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
    /// The Android ID, which is kept per app signing key, user and device: the Wi-Fi MAC address
    /// reads 02:00:00:00:00:00 from Android 6 on.
    /// </summary>
    public string? GetVendorIdentifier()
    {
        return AndroidId;
    }
}
