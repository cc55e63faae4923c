/*
 * Starts the desktop app: Main builds the Avalonia app and runs it with the classic desktop
 * lifetime, and once setup is done a callback builds the dependency host. App supplies a host
 * builder and a delegate. The common registrations go in first and the desktop implementations
 * after them. The built host then goes back to App through that delegate.
 */
using Avalonia;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using PasswordServer.Client.Api;
using PasswordServer.Client.Api.Authentication;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Services.Interfaces;

namespace PasswordServer.Client.Desktop;

public static class Program
{
    [STAThread]
    public static void Main(string[] args) => BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);

    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<App>()
            .UsePlatformDetect()
            .WithInterFont()
            .AfterSetup(RegisterPlatformDependencies);

    /// <summary>
    /// Builds the host as the Android head does: the common registrations, then the desktop ones.
    /// </summary>
    public static void RegisterPlatformDependencies(AppBuilder builder)
    {
        var host = App.Current.BuildHost(out var assignServiceProvider)
            .ConfigureServices((_, collection) =>
            {
                // Microsoft DI resolves a single service to its last registration, so desktop
                // entries placed after the common ones take precedence for any interface both
                // register.
                App.Current.RegisterCommonDependencies(collection);
                collection.AddTransient<IDeviceInfoProvider, DeviceInfoProvider>();
                collection.AddTransient<IAppInfoProvider, AppInfoProvider>();
                collection.AddTransient<IBrowserService, BrowserService>();
                collection.AddTransient<IWebAuthenticator, WebAuthenticator>();
                // These two are singletons, one instance shared by every consumer; SecureStorage
                // keeps its file path from Initialize and its lock in that one instance, so
                // separate instances would share neither.
                collection.AddSingleton<Prisavo.Client.Authentication.IOfflineAccountAuthenticationService, AuthCodeAccountAuthenticationService>();
                collection.AddSingleton<ISecureStorage, SecureStorage>();
                // Picks the settings once, at registration: Windows, then macOS, and any other
                // system gets the Linux settings.
                collection.AddSingleton<IApiSettings>(OperatingSystem.IsWindows() ? new DesktopWindowsApiSettings()
                    : OperatingSystem.IsMacOS() ? new DesktopMacApiSettings() : new DesktopLinuxApiSettings());
            })
            .Build();
        // Without this call App never receives the built host and its services.
        assignServiceProvider!(host);
    }
}
