using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Avalonia;
using Avalonia.Android;
using Microsoft.Extensions.DependencyInjection;
using Plugin.Fingerprint;
using PasswordServer.Client.Api;
using PasswordServer.Client.Api.Authentication;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Router;
using PasswordServer.Client.Services.Interfaces;
using PasswordServer.Client.ViewModels;

namespace PasswordServer.Client.Android;

/// <summary>
/// The application class, which sets up Avalonia and the app once per process; MainActivity only
/// hosts its view.
/// </summary>
[Application]
public class MainApplication : AvaloniaAndroidApplication<App>
{
    public MainApplication(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    {
    }

    protected override AppBuilder CustomizeAppBuilder(AppBuilder builder)
    {
        // Fingerprint prompts resolve the activity lazily, so they always attach to whichever
        // activity is currently active.
        CrossFingerprint.SetCurrentActivityResolver(() => Microsoft.Maui.ApplicationModel.Platform.CurrentActivity!);
        return base.CustomizeAppBuilder(builder)
            .WithInterFont()
            .AfterSetup(RegisterPlatformDependencies);
    }

    private void RegisterPlatformDependencies(AppBuilder builder)
    {
        // Common registrations come first, so the Android implementations added afterwards take
        // precedence for single-service resolution.
        var host = App.Current.BuildHost(out var assignServiceProvider)
            .ConfigureServices((context, collection) =>
            {
                App.Current.RegisterCommonDependencies(collection);
                collection.AddTransient<IDeviceInfoProvider, DeviceInfoProvider>();
                collection.AddTransient<IAppInfoProvider, AppInfoProvider>();
                collection.AddTransient<IBrowserService, BrowserService>();
                collection.AddTransient<IWebAuthenticator, MauiWebAuthenticatorWrapper>();
                collection.AddTransient<IWebAuthenticatorResult, MauiWebAuthenticatorResult>();
                collection.AddSingleton<Prisavo.Client.Authentication.IOfflineAccountAuthenticationService, AuthCodeAccountAuthenticationService>();
                collection.AddSingleton<ISecureStorage, SecureStorage>();
                collection.AddSingleton<IApiSettings, MobileAndroidApiSettings>();
            })
            .Build();
        // The service provider is only available to App after this call, so resolving services
        // earlier yields nothing.
        assignServiceProvider(host);
    }
}

[Activity(Label = "Prisavo Password Server Client"
    , Theme = "@style/MyTheme.NoActionBar"
    , Icon = "@drawable/Icon"
    , MainLauncher = true
    , ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenSize
)]
public class MainActivity : AvaloniaMainActivity
{
    private long? _ticksBack;

    /// <summary>
    /// MAUI Essentials must be initialised before Avalonia starts, because services such as
    /// SecureStorage and Browser depend on the current activity.
    /// </summary>
    protected override void OnCreate(Bundle? savedInstanceState)
    {
        Microsoft.Maui.ApplicationModel.Platform.Init(this, savedInstanceState);
        base.OnCreate(savedInstanceState);
        BackRequested += (_, args) => args.Handled = StepBack();
    }

    /// <summary>
    /// The base handler is never called, so the back button steps back through the screen history
    /// and does nothing on the first screen. From Android 13 the press arrives as BackRequested
    /// instead, which takes the same step and is handled where it stepped back.
    /// </summary>
    public override void OnBackPressed() => StepBack();

    private bool StepBack()
    {
        var router = App.Current.Host?.Services.GetService<HistoryRouterStack<ViewModelBase>>();
        if (router?.HasPrevious == true)
        {
            router.Back(false);
            return true;
        }
        return false;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The host is disposed after the activity is torn down for good, which releases its
        // singletons; not when it is only destroyed to be recreated (a changed locale or window
        // size), as the application keeps the same host for the new activity.
        if (IsFinishing)
        {
            App.Current.Host?.Dispose();
        }
    }
}
