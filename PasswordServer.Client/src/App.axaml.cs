/*
 * Builds the dependency-injection host and starts the Avalonia UI. BuildHost returns an unbuilt
 * host builder that logs only through LoggerProvider, and hands back a callback that stores the
 * built host in Host. RegisterCommonDependencies fills a service collection with view models, the
 * router, providers, data access and UI services. OnFrameworkInitializationCompleted reads
 * everything from Host, so the host must be built and the callback run before Avalonia finishes
 * initialising. It then prepares error reporting, secure storage, settings, announcements and
 * server cutoffs, and attaches the main view model to a desktop window or a single view.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Embedding;
using Avalonia.Markup.Xaml;
using Avalonia.VisualTree;
using System;
using System.IO;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Configuration;
using PasswordServer.Client.Logging;
using PasswordServer.Client.Providers;
using PasswordServer.Client.Providers.Implementations;
using Prisavo.Client.SQLite;
using Microsoft.Maui.Storage;
using PasswordServer.Client.Api;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Router;
using PasswordServer.Client.Services;
using PasswordServer.Client.Services.Implementations;
using PasswordServer.Client.Services.Interfaces;
using PasswordServer.Client.ViewModels;
using PasswordServer.Client.ViewModels.Dialogs;
using PasswordServer.Client.Views;
using System.Reflection;
using PasswordServer.Client.Resources;

namespace PasswordServer.Client;

public class App : Application
{
    /// <summary>
    /// Root visual set during startup: a MainWindow on desktop or a MainView on single-view
    /// platforms. It stays null if neither lifetime matches.
    /// </summary>
    private Visual? _mainViewOrWindow;
    private TopLevel? _topLevel;
    private MainView? _mainView;

    /// <summary>
    /// Hides Application.Current with a cast, so it throws InvalidCastException if the running
    /// application is not an App.
    /// </summary>
    new public static App Current => (App)Application.Current!;

    /// <summary>
    /// Assigned only by the callback from BuildHost, and null until that callback runs.
    /// </summary>
    public IHost Host { get; private set; }

    /// <summary>
    /// The ??= caches only a non-null result, so while no top level is found the lookup runs again
    /// on each access.
    /// </summary>
    public TopLevel? TopLevel => _topLevel ??= TopLevel.GetTopLevel(_mainViewOrWindow);

    /// <summary>
    /// The default arm returns _mainView, which is still null there, so an unknown top level yields
    /// null and is retried on the next access.
    /// </summary>
    public MainView? MainView => _mainView ??= Current.TopLevel switch
    {
        MainWindow window => window.FindDescendantOfType<MainView>(),
        EmbeddableControlRoot layout => layout.FindDescendantOfType<MainView>(),
        _ => _mainView
    };

    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);
    }

    /// <summary>
    /// Registers one announcement with localized title and message. Its predicate ignores its
    /// argument and returns true only while ApiSettings.ApiVersion is below 7.
    /// </summary>
    private void RegisterAnnouncements()
    {
        // The ! suppresses the null check, so a missing registration fails at the call below
        // rather than here.
        var announcementService = Host.Services.GetService<IAnnouncementService>()!;

        announcementService.CreateAnnouncement(
            new Guid("1F0B51F2-292A-40BD-A757-B9F333ED87A1"),
            new DateOnly(2024, 9, 19),
            LocalizableStrings.Announcement_NewServerVersion_Title,
            LocalizableStrings.Announcement_NewServerVersion_Message,
            Services.Implementations.Announcement.Priority.High,
            Services.Implementations.Announcement.Platform.All,
            _ => ApiSettings.ApiVersion < 7);
    }

    /// <summary>
    /// Registers five version entries, each with two optional timestamps and an optional predicate.
    /// </summary>
    private void RegisterServerCutoffs()
    {
        var serverCutOffService = Host.Services.GetService<IServerVersionCutoffService>()!;
        // The static predicate captures nothing and is true only on Windows, macOS or Linux.
        serverCutOffService.RegisterServerVersionCutoff(
            "9.0.2",
            null,
            null,
            static () => OperatingSystem.IsWindows() || OperatingSystem.IsMacOS() || OperatingSystem.IsLinux());
        serverCutOffService.RegisterServerVersionCutoff(
            "7.10.10",
            null,
            null,
            null);
        // Parsing with an exact format and InvariantCulture keeps the result independent of the
        // device's culture. A format mismatch throws FormatException, which the catch in
        // OnFrameworkInitializationCompleted would log.
        serverCutOffService.RegisterServerVersionCutoff(
            "8.0.0",
            DateTime.ParseExact("2024-06-30 00:00", "yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture),
            null,
            null);
        // For this entry and the next, the second timestamp is earlier than the first.
        serverCutOffService.RegisterServerVersionCutoff(
            "8.1.7",
            DateTime.ParseExact("2024-09-01 00:00", "yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture),
            DateTime.ParseExact("2024-07-18 00:00", "yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture),
            null);
        serverCutOffService.RegisterServerVersionCutoff(
            "8.1.8",
            DateTime.ParseExact("2024-10-12 00:00", "yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture),
            DateTime.ParseExact("2024-09-01 00:00", "yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture),
            null);
    }

    /// <summary>
    /// Avalonia does not await this async void override, so the framework continues at the first
    /// await. Every exception is caught below, because an escaping one could not be observed by a
    /// caller.
    /// </summary>
    public override async void OnFrameworkInitializationCompleted()
    {
        try
        {
            // Initialised first, so that failures in the later steps happen after reporting is set
            // up.
            var errorReportingService = Host.Services.GetService<IErrorReportingService>()!;

            errorReportingService.Initialize();

            var secureStorage = Host.Services.GetService<ISecureStorage>()!;
            var deviceInfoProvider = Host.Services.GetService<IDeviceInfoProvider>()!;
            // The storage identifier is the device id joined to this assembly's name, e.g.
            // "<deviceId>.<assembly name>", which ties it to this device and this app.
            secureStorage.Initialize($"{await deviceInfoProvider.GetDeviceId()}.{GetType().Assembly.GetName().Name}");

            Host.Services.GetRequiredService<ILogger<App>>().LogInformation("App starting");

            var settingsProvider = Host.Services.GetRequiredService<ISettingsProvider>();
            var biometricsService = Host.Services.GetRequiredService<IBiometricsService>();
        
            // Biometric availability is awaited first, so the first-run defaults can depend on it.
            settingsProvider.EnsureFirstRunDefaults(await biometricsService.IsAvailableAsync());

            // Both registrations resolve services from Host, so they must run after the host is
            // set.
            RegisterAnnouncements();
            RegisterServerCutoffs();

            // MainViewModel is a singleton, so this is the same instance other services receive.
            var mainView = Host.Services.GetService<MainViewModel>()!;

            if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            {
                desktop.MainWindow = new MainWindow
                {
                    DataContext = mainView,
                };

                _mainViewOrWindow = desktop.MainWindow;
                // Only the desktop lifetime raises Exit here, so the host is disposed on exit only
                // on desktop.
                desktop.Exit += OnExit;
            }
            else if (ApplicationLifetime is ISingleViewApplicationLifetime singleViewPlatform)
            {
                singleViewPlatform.MainView = new MainView
                {
                    DataContext = mainView
                };

                _mainViewOrWindow = singleViewPlatform.MainView;
            }

            // Reached only when every earlier step succeeded.
            base.OnFrameworkInitializationCompleted();
        }
        catch (Exception ex)
        {
            // If logging itself throws, the original exception, not the logging failure, is
            // written to the console.
            try
            {
                await ex.LogErrorAsync<App>();
            }
            catch (Exception)
            {
                Console.WriteLine(ex.ToString());
            }
        }
    }

    private void OnExit(object? sender, ControlledApplicationLifetimeExitEventArgs e)
    {
        Host?.Dispose();
    }

    /// <summary>
    /// The caller builds the host and then invokes onSetupComplete with it. Host stays null until
    /// it does.
    /// </summary>
    public IHostBuilder BuildHost(out Action<IHost>? onSetupComplete)
    {
        var builder = Microsoft.Extensions.Hosting.Host.CreateDefaultBuilder();
        builder.ConfigureLogging(loggingBuilder =>
        {
            // Removes the providers added by CreateDefaultBuilder, so LoggerProvider is the only
            // log sink.
            loggingBuilder.ClearProviders();

            loggingBuilder.AddConfiguration();
            // TryAddEnumerable skips the registration if this implementation is already
            // registered, which avoids duplicate log entries.
            loggingBuilder.Services.TryAddEnumerable(ServiceDescriptor.Singleton<ILoggerProvider, LoggerProvider>());
            // Lets LogConfiguration be bound from the logging configuration section for
            // LoggerProvider.
            LoggerProviderOptions.RegisterProviderOptions<LogConfiguration, LoggerProvider>(loggingBuilder.Services);

            // Configure actions run in registration order, so this one runs after configuration
            // binding and its FilePath wins over any configured value.
            loggingBuilder.Services.Configure<LogConfiguration>(logConfiguration =>
            {
                // Puts logs.db in an app-named subfolder of the user's application data folder.
                logConfiguration.FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Prisavo Password Server", "logs.db");
            });
        });

        onSetupComplete = host =>
        {
            Host = host;
        };

        return builder;
    }

    public IServiceCollection RegisterCommonDependencies(IServiceCollection services)
    {
        // The cast throws InvalidCastException if the logger created by the registered
        // ILoggerProvider does not implement ILogShareProvider.
        services.AddSingleton<ILogShareProvider>(provider => (ILogShareProvider)provider.GetRequiredService<ILoggerProvider>().CreateLogger("App"));

        // Singleton view models keep their state across navigation, while each transient one is
        // created anew on every resolve.
        services.AddSingleton<MainViewModel>();
        services.AddSingleton<SignInViewModel>();
        services.AddTransient<CredentialEditViewModel>();
        services.AddTransient<CredentialViewModel>();
        services.AddTransient<FolderEditViewModel>();
        services.AddTransient<FolderViewModel>();
        services.AddTransient<GeneratorViewModel>();
        services.AddTransient<SettingsViewModel>();
        services.AddTransient<SetPasswordViewModel>();
        services.AddTransient<SearchViewModel>();
        services.AddTransient<FeedbackViewModel>();
        services.AddTransient<AboutViewModel>();
        services.AddTransient<AnnouncementsViewModel>();

        // For dialog viewmodels, a transient lifetime was chosen as they tend to store state and so need instantiated each time
        services.AddTransient<PrisavoDialogViewModel>();
        services.AddTransient<AttachmentListDialogViewModel>();
        services.AddTransient<MessageBoxViewModel>();
        services.AddTransient<OfflineConfirmationDialogViewModel>();
        services.AddTransient<PasswordPromptDialogViewModel>();
        services.AddTransient<OfflineSignInDialogViewModel>();
        services.AddTransient<CustomFieldDialogViewModel>();
        services.AddTransient<PasswordGeneratorDialogViewModel>();
        services.AddTransient<DeleteFolderDialogViewModel>();
        services.AddTransient<SetupWorkspaceDialogViewModel>();
        services.AddTransient<UnlockWorkspaceDialogViewModel>();
        services.AddTransient<UntrustedCertificateDialogViewModel>();
        services.AddTransient<ErrorReportingDialogViewModel>();

        //register Router
        services.AddSingleton(provider => new HistoryRouterStack<ViewModelBase>(4, t =>
        {
            // Resolves each routed view model by type from the container, so transient types yield
            // a fresh instance per navigation. An unregistered type gives null despite the !, and
            // a type not deriving from ViewModelBase fails the cast.
            return (ViewModelBase)provider.GetService(t)!;
        }));

        //register Providers
        services.AddSingleton<ISettingsProvider, SettingsProvider>();
        services.AddTransient<IApplicationDataProvider, ApplicationDataProvider>();

        //register services
        services.AddTransient<IEncryptionService, EncryptionService>();
        services.AddSingleton<IAutoLockTimeoutMonitor, AutoLockTimeoutMonitor>();
        services.AddSingleton<IUserContextProvider, UserContextProvider>();

        // register data access sources
        services.AddTransient<Client.DataAccess.Interfaces.IAttachmentsDataAccess, Client.DataAccess.Implementations.AttachmentsDataAccess>();
        services.AddTransient<Client.DataAccess.Interfaces.ICredentialDataAccess, Client.DataAccess.Implementations.CredentialDataAccess>();
        services.AddTransient<Client.DataAccess.Interfaces.ICredentialGroupDataAccess, Client.DataAccess.Implementations.CredentialGroupDataAccess>();
        services.AddTransient<Client.DataAccess.Interfaces.ICommentsDataAccess, Client.DataAccess.Implementations.CommentsDataAccess>();
        services.AddTransient<Client.DataAccess.Interfaces.IFeedbackDataAccess, Client.DataAccess.Implementations.FeedbackDataAccess>();
        services.AddTransient<Client.DataAccess.Interfaces.IOfflineSyncDataAccess, Client.DataAccess.Implementations.OfflineSyncDataAccess>();
        services.AddTransient<Client.DataAccess.Interfaces.ISearchDataAccess, Client.DataAccess.Implementations.SearchDataAccess>();
        services.AddTransient<Client.DataAccess.Interfaces.IServerInfoDataAccess, Client.DataAccess.Implementations.ServerInfoDataAccess>();
        // The database provider and database are singletons, so one instance is shared by all the
        // transient data-access classes above.
        services.AddSingleton<IDatabaseProvider, PasswordServerDatabaseProvider>();
        services.AddSingleton<IDatabase, SqliteDatabase>();
        services.AddSingleton<IAnnouncementService, AnnouncementService>();
        services.AddSingleton<IOfflineService, OfflineService>();
        services.AddTransient<IBiometricsService, BiometricsService>();

        // register ui services
        services.AddSingleton<IDialogService, DialogService>();
        services.AddSingleton<IWorkspaceLifecycleService, WorkspaceLifecycleService>();
        services.AddSingleton<IToastService, ToastService>();
        services.AddSingleton<IErrorReportingService, ErrorReportingService>();
        services.AddSingleton<IServerVersionCutoffService, ServerVersionCutoffService>();

        // ILanguageService is served by ConfirmedLanguageService.
        services.AddSingleton<ILanguageService, ConfirmedLanguageService>();

        services.AddSingleton<IAuthenticatedHttpClientProvider, AuthenticatedHttpClientProvider>();

        return services;
    }
}
