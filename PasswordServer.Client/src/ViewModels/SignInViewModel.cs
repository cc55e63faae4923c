/*
 * Drives the sign-in screen for online, offline and workspace-unlock sign-in, then opens the first
 * views once the user is in. InitializeAsync stores an optional success callback and starts
 * OnLoad, which loads the stored server and username, may log out after a device-security timeout
 * and unlocks a locked workspace straight away. SignIn runs the URL-scheme, reachability and
 * server-version checks in that order and stops at the first one that fails, then authenticates
 * and stores the server. Every successful path ends in SignInCompleteNavigateAsync, which runs the
 * stored callback or builds a fresh router stack. That callback is cleared, with a reset to root,
 * whenever unlock fails or the server or user changes, so it never runs for a different account.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.Logging;
using PasswordServer.Client.Api;
using PasswordServer.Client.Api.Interfaces;
using PasswordServer.Client.Exceptions;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Helpers;
using PasswordServer.Client.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.DependencyInjection;
using PasswordServer.Client.Providers;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Resources;
using PasswordServer.Client.Router;
using PasswordServer.Client.Services.Interfaces;
using PasswordServer.Client.ViewModels.Dialogs;
using Refit;
using Avalonia.Threading;
using Avalonia.Platform.Storage;
using Avalonia.Controls.ApplicationLifetimes;
using System.ComponentModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Prisavo.Client.Authentication;

namespace PasswordServer.Client.ViewModels
{
    public partial class SignInViewModel : ViewModelBase, IViewModel<Action>
    {
        /// <summary>
        /// Server as typed or loaded. SettingsProvider.GetServerUrl turns it into the address that
        /// is actually called, and an 8-digit number passes VerifyValidUrlScheme as it stands.
        /// </summary>
        [ObservableProperty]
        private string _server = string.Empty;

        [ObservableProperty] 
        private string _username = string.Empty;

        [ObservableProperty] 
        private string _password = string.Empty;

        /// <summary>
        /// Set in OnLoad when offline mode is already active or offline credentials are stored on
        /// the device.
        /// </summary>
        [ObservableProperty] 
        private bool _isOfflineAvailable;

        /// <summary>
        /// Kept equal to "Server is not empty" by SetFields and by OnPropertyChanged.
        /// </summary>
        [ObservableProperty]
        private bool _isConnectButtonEnabled;

        private IWorkspaceLifecycleService WorkspaceLifecycleService { get; }

        private ISecureStorage Storage { get; }
        private ISettingsProvider SettingsProvider { get; }
        private IOfflineService OfflineService { get; }
        private ILoggerProvider LoggerProviderService { get; }
        private IApiSettings ApiSettings { get; }
        private IUserContextProvider UserContextProvider { get; }
        private IBiometricsService BiometricsService { get; }
        private IErrorReportingService ErrorReportingService { get; }
        private IAnnouncementService AnnouncementService { get; }
        private IServerVersionCutoffService ServerVersionCutoffService { get; }
        private IAppInfoProvider AppInfoProvider { get; }

        /// <summary>
        /// When set, a successful sign-in calls this instead of rebuilding the router stack. It is
        /// cleared together with a reset to root when unlock fails, when Server or Username is
        /// edited, or when offline sign-in picks a different server or user.
        /// </summary>
        private Action? OnLoginSuccessAction { get; set; }

        /// <summary>
        /// Returns at once because OnLoad is async void, so loading goes on in the background and
        /// OnLoad's finally lowers IsBusy.
        /// </summary>
        public Task InitializeAsync(Action onLoginSuccess)
        {
            IsBusy = true;
            OnLoginSuccessAction = onLoginSuccess;
            OnLoad(false);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Only stores dependencies; the router, account service and toast service go to the base
        /// class. No I/O runs until OnLoad.
        /// </summary>
        public SignInViewModel(HistoryRouterStack<ViewModelBase> router,
            IOfflineAccountAuthenticationService accountAuthenticationService, ISecureStorage storage,
            IDialogService dialogService,
            ISettingsProvider settingsProvider, IOfflineService offlineService,
            ILoggerProvider loggingProviderService,
            IApiSettings apiSettings,
            IWorkspaceLifecycleService workspaceLifecycleService,
            ILogShareProvider logShareProvider,
            IToastService toastService,
            IUserContextProvider userContextProvider,
            IBiometricsService biometricsService,
            IErrorReportingService errorReportingService,
            IAnnouncementService announcementService,
            IServerVersionCutoffService serverVersionCutoffService,
            IAppInfoProvider appInfoProvider) : base(router, accountAuthenticationService, toastService)
        {
            Title = LocalizableStrings.SignInView_Title;
            HasNavigation = false;
            Storage = storage;
            DialogService = dialogService;
            SettingsProvider = settingsProvider;
            OfflineService = offlineService;
            LoggerProviderService = loggingProviderService;
            ApiSettings = apiSettings;
            WorkspaceLifecycleService = workspaceLifecycleService;
            LogShareProvider = logShareProvider;
            UserContextProvider = userContextProvider;
            BiometricsService = biometricsService;
            ErrorReportingService = errorReportingService;
            AnnouncementService = announcementService;
            ServerVersionCutoffService = serverVersionCutoffService;
            AppInfoProvider = appInfoProvider;
        }

        private ILogShareProvider LogShareProvider { get; }

        public override bool SaveHistory => false;
        /// <summary>
        /// App version read in SetFields and written to the log by LogVersionInfo at each SignIn.
        /// </summary>
        private string VersionRaw { get; set; } = string.Empty;


        private IDialogService DialogService { get; }

        /// <summary>
        /// If unlocking fails, the callback is dropped and the router returns to root. Offline mode
        /// goes to the offline dialog. Otherwise navigation needs three things: the server answers,
        /// its version is accepted, and a non-empty access token is returned. If any of them fails,
        /// the view stays here.
        /// </summary>
        public async Task UnlockWorkspace()
        {
            var unlockResult = await WorkspaceLifecycleService.UnlockWorkspaceAsync();

            if (unlockResult)
            {
                if (IsOffline)
                {
                    await SignInOffline();
                    return;
                }
                var verifyServerExists = await VerifyServerExists();
                // The version check runs only after the server has answered, so an unreachable
                // server shows only one error.
                if (verifyServerExists) verifyServerExists = await VerifyServerVersionInfo();
                if (verifyServerExists && !string.IsNullOrEmpty(
                        await AccountAuthenticationService.GetOrRefreshAccessToken()))
                {
                    await UserContextProvider.ReloadUserContextAsync();
                    await SignInCompleteNavigateAsync();
                }
            }
            else
            {
                OnLoginSuccessAction = null;
                Router.ResetToRoot(); // Go back to the main view.
            }
        }


        /// <summary>
        /// Exceptions are caught here because a caller cannot observe errors from an async void
        /// method.
        /// </summary>
        public override async void OnLoad(bool reload)
        {
            try
            {
                IsBusy = true;

                // Fields are filled while PropertyChanged is unsubscribed (this view model lives for
                // the app and loads again on each lock), so loading the stored server and username
                // does not trigger the reset to root in OnPropertyChanged.
                PropertyChanged -= OnPropertyChanged;
                await SetFields();
                PropertyChanged += OnPropertyChanged;
                var biometricsAvailable = await BiometricsService.IsAvailableAsync();
                var biometricsEnabled =
                    await SettingsProvider.GetWorkspaceSecuritySettingAsync(biometricsAvailable);
                // The auto-lock timeout applies only with device security. Example: timeout 15,
                // last run 10:00 and now 10:20 gives 10:15 < 10:20, so the user is logged out; a
                // timeout of 0 never logs out.
                if (biometricsEnabled ==
                    WorkspaceSecurityOption.DeviceSecurity)
                {
                    var workspaceTimeout = await SettingsProvider.GetAutoLockTimeoutAsync();
                    var lastRunningTime = await SettingsProvider.GetLastRunningTime();
                    if (workspaceTimeout != 0 && lastRunningTime.AddMinutes(workspaceTimeout) < DateTimeOffset.Now)
                        await AccountAuthenticationService.LogoutAsync();
                }

                IsOfflineAvailable = await OfflineService.IsOfflineAsync()
                                     || OfflineService.HasOfflineCredentialsOnDevice();
                // A locked workspace is unlocked at load time without waiting for the user to
                // press connect.
                if (await WorkspaceLifecycleService.IsWorkspaceLockedAsync()) await UnlockWorkspace();
            }
            catch (UntrustedCertificateException ex)
            {
                // If the user accepts the certificate, the full SignIn flow is retried; otherwise
                // the error is reported.
                if (await CertificateHelper.HandleUntrustedCertificate(SettingsProvider, DialogService))
                    await SignIn();
                else await ex.LogAndReportErrorAsync<UntrustedCertificateException>();
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<SignInViewModel>();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Only hears edits made after SetFields, because OnLoad detaches this handler while the
        /// stored values are loaded.
        /// </summary>
        private void OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Server))
                IsConnectButtonEnabled = !string.IsNullOrEmpty(Server);
            // The stored callback must not run for a different server or user, so editing either
            // one drops it and returns to root. The pattern "is A or B" is tested first, then
            // "&&".
            if (e.PropertyName is nameof(Server) or nameof(Username) && OnLoginSuccessAction != null)
            {
                OnLoginSuccessAction = null;
                Router.ResetToRoot(); // Go back to the main view.
            }
        }

        public void SetServer(string server)
        {
            Server = server;
        }

        /// <summary>
        /// A null stored user or server becomes an empty string. The button state is set here
        /// directly because OnPropertyChanged is detached while this runs.
        /// </summary>
        public async Task SetFields()
        {
            var userName = await AccountAuthenticationService.GetCurrentUserAsync();
            Username = userName ?? string.Empty;
            var server = await SettingsProvider.GetServerRawAsync();
            Server = server ?? string.Empty;

            VersionRaw = AppInfoProvider.GetAppVersion();

            IsConnectButtonEnabled = !string.IsNullOrEmpty(Server);
        }

        /// <summary>
        /// </summary>
        /// <returns> true if the server is an 8-digit number or an absolute http or https address</returns>
        public async Task<bool> VerifyValidUrlScheme()
        {
            // The length test uses the trimmed text and int.TryParse accepts surrounding
            // whitespace, so " 12345678" passes. It returns without any dialog, and GetServerUrl
            // maps it later.
            if (Server != null && Server.Trim().Length == 8 && int.TryParse(Server, out _))
                return true;

            if (Uri.TryCreate(Server, UriKind.Absolute, out var validServer))
            {
                if (validServer.Scheme is not ("http" or "https"))
                {
                    // The dialog's result is ignored; both paths return false after showing it.
                    await DialogService.ShowMessageBox(LocalizableStrings.SignInView_InvalidUrlMessage,
                        LocalizableStrings.SignInView_InvalidUrlTitle,
                        LocalizableStrings.MessageBox_Ok, LocalizableStrings.MessageBox_Cancel);
                    return false;
                }
                return true;
            }

            await DialogService.ShowMessageBox(LocalizableStrings.SignInView_InvalidUrlMessage,
                LocalizableStrings.SignInView_InvalidUrlTitle,
                LocalizableStrings.MessageBox_Ok, LocalizableStrings.MessageBox_Cancel);
            return false;
        }

        /// <summary>
        /// </summary>
        /// <returns> true if there is a server responded with status code 200 in the expected destination</returns>
        public async Task<bool> VerifyServerExists()
        {
            try
            {
                // A new Refit client is built for each call against GetServerUrl(Server), with
                // requests going through ApiRequestHandler.
                var client = RestService.For<IPrisavoApi>(
                    new LoggingHttpClient(SettingsProvider.GetServerUrl(Server),
                            new ApiRequestHandler(AccountAuthenticationService, LoggerProviderService, ApiSettings)),
                    // The handler's own exceptions (untrusted certificate, unknown host) reach the catches below unwrapped.
                    new RefitSettings { TransportExceptionFactory = (_, exception, _) => exception });
                // Any response that Refit does not raise as an ApiException counts as reachable.
                // Exceptions other than the two caught below, such as an untrusted certificate, go
                // on to the caller, where SignIn and OnLoad catch them.
                await client.GetServerVersion();
                // StatusCode = 200, so the server is reachable
                return true;
            }
            catch (ServerHostNotFoundException ex)
            {
                await ex.LogAndReportErrorAsync<ServerHostNotFoundException>(LocalizableStrings.SignInView_ServerNotFoundError, LocalizableStrings.SignInView_ServerNotFoundErrorTitle);
                return false;
            }
            catch (ApiException ex)
            {
                // A non-success status is reported with the same "server not found" text as an
                // unknown host.
                await ex.LogAndReportErrorAsync<ServerHostNotFoundException>(LocalizableStrings.SignInView_ServerNotFoundError, LocalizableStrings.SignInView_ServerNotFoundErrorTitle);
                return false;
            }
        }


        /// <summary>
        /// Asks for the version again, then parses and saves it before the cutoff check, so the
        /// value is stored even when the cutoff rejects it.
        /// </summary>
        public async Task<bool> VerifyServerVersionInfo()
        {
            try
            {
                var client = RestService.For<IPrisavoApi>(
                    new LoggingHttpClient(SettingsProvider.GetServerUrl(Server),
                            new ApiRequestHandler(AccountAuthenticationService, LoggerProviderService, ApiSettings)),
                    // The handler's own exceptions (untrusted certificate, unknown host) reach the catches below unwrapped.
                    new RefitSettings { TransportExceptionFactory = (_, exception, _) => exception });
                var serverVersionInfo = await client.GetServerVersion();
                var serverVersion = serverVersionInfo.ParseServerVersion();
                await SettingsProvider.SetServerVersion(serverVersion);
                
                // The cutoff service alone decides whether this version may be used.
                return await ServerVersionCutoffService.CheckServerVersion(serverVersion);
            }
            catch (ApiException)
            {
                // Old server
                if (OperatingSystem.IsAndroid() || OperatingSystem.IsIOS()) return true;
                // Android and iOS return above, treating an ApiException as an older server they
                // accept. Other platforms show the unsupported-version message and stop sign-in.
                await DialogService.ShowMessageBox(LocalizableStrings.SignInView_ServerVersionNotSupportedError,
                    LocalizableStrings.SignInView_ServerVersionNotSupportedErrorTitle,
                    LocalizableStrings.MessageBox_Ok, LocalizableStrings.MessageBox_Cancel, false);
                return false;
            }
        }

        /// <summary>
        /// Resolves a MainViewModel logger from the app-wide service provider. Any failure is
        /// swallowed so that logging cannot stop sign-in.
        /// </summary>
        private void LogVersionInfo()
        {

            try
            {
                var mainLogger = App.Current.Host.Services.GetService<ILogger<MainViewModel>>();
                mainLogger.Log(LogLevel.Information, "Connecting version {0}",
                    VersionRaw);
            }
            catch (Exception)
            {
                //ignore
            }
        }

        /// <summary>
        /// Order matters: a locked workspace is unlocked instead, the three checks gate
        /// authentication, and the server is saved only after a token is returned. Each check shows
        /// its own message, so a false result just returns.
        /// </summary>
        public async Task SignIn()
        {
            try
            {
                IsBusy = true;
                LogVersionInfo();

                if (await WorkspaceLifecycleService.IsWorkspaceLockedAsync())
                {
                    await UnlockWorkspace();
                    return;
                }

                var result = await VerifyValidUrlScheme();
                if (result) result = await VerifyServerExists();
                if (result) result = await VerifyServerVersionInfo();
                if (!result) return;

                // The 8-digit form skips URI parsing in VerifyValidUrlScheme, so the resolved
                // address is parsed here before it is used.
                if (!Uri.TryCreate(SettingsProvider.GetServerUrl(Server), UriKind.Absolute, out var apiServer))
                {
                    await DialogService.ShowMessageBox(LocalizableStrings.SignInView_InvalidUrlMessage,
                        LocalizableStrings.SignInView_InvalidUrlTitle,
                        LocalizableStrings.MessageBox_Ok, LocalizableStrings.MessageBox_Cancel);
                    return;
                }
                // Switches to online mode before authenticating, so an earlier offline session
                // does not stay active.
                await OfflineService.WorkOnlineAsync();
                // Lowers the busy indicator when the external authentication agent starts, so the
                // UI is not left blocked while the user works in it.
                AccountAuthenticationService.ExternalAuthAgentStarted += async (sender, args) => IsBusy = false;
                var token = await AccountAuthenticationService.AuthenticateAsync(
                    apiServer.ToString(), Username, Password);
                // A null or empty token ends the flow quietly, and finally clears IsBusy.
                if (!string.IsNullOrEmpty(token))
                {
                    await SettingsProvider.SetServerRawAsync(Server);
                    await UserContextProvider.ReloadUserContextAsync();

                    if (await SettingsProvider.IsAutomaticOfflineSyncAsync())
                        SyncOfflineCache();
                    if (await SettingsProvider.IsServerListMemoryEnabledAsync())
                        await SettingsProvider.AddServer(Server);

                    await SignInCompleteNavigateAsync();
                }
            }
            catch (TwoFactorRequiredException ex)
            {
                // Uses LogErrorAsync rather than LogAndReportErrorAsync, unlike the other
                // branches.
                await ex.LogErrorAsync<SignInViewModel>();
            }
            catch (TwoFactorNotConfiguredException ex)
            {
                await ex.LogAndReportErrorAsync<SignInViewModel>();
            }
            catch (AppRestrictedException ex)
            {
                await ex.LogAndReportErrorAsync<SignInViewModel>();
            }
            catch (UntrustedCertificateException uce)
            {
                // After the user trusts the certificate, SignIn calls itself again and repeats the
                // full check sequence.
                if (await CertificateHelper.HandleUntrustedCertificate(SettingsProvider, DialogService))
                    await SignIn();
                else await uce.LogAndReportErrorAsync<UntrustedCertificateException>();
            }
            catch (TaskCanceledException ex)
            {
                await ex.LogErrorAsync<TaskCanceledException>();
                // The toast is sent to the UI thread through the Avalonia dispatcher.
                Dispatcher.UIThread.Invoke(() =>
                    ToastService.ToastInfo(LocalizableStrings.TostInfo_LoginCanceled));
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<SignInViewModel>(LocalizableStrings.SignInView_UnknownError,
                    LocalizableStrings.SignInView_UnknownErrorTitle);
            }
            finally
            {
                IsBusy = false;
            }
        }
        
        /// <summary>
        /// Returns the full stored list when server-list memory is on; otherwise returns an empty
        /// list.
        /// </summary>
        public async Task<IEnumerable<object>> PopulateServersAsync(string searchText, CancellationToken cancellationToken)
        {
            if (await SettingsProvider.IsServerListMemoryEnabledAsync())
            {
                return await SettingsProvider.GetServerList();
            }
            return new List<string>();
        }

        /// <summary>
        /// Runs on a thread-pool task with the prompt marshalled to the UI thread. An empty or
        /// cancelled password skips the sync. Errors are reported inside because nothing awaits
        /// this task.
        /// </summary>
        private void SyncOfflineCache()
        {
            Task.Run(async () =>
            {
                try
                {
                    var userPassword = await Dispatcher.UIThread.Invoke(async () =>
                        await DialogService.ShowPasswordPrompt(
                            string.Format(LocalizableStrings.SignInView_SyncOfflinePasswordPromptMessage, await AccountAuthenticationService.GetCurrentUserAsync()),
                            LocalizableStrings.PasswordPromptDialog_PasswordPlaceholder,
                            LocalizableStrings.SignInView_SyncOfflinePasswordPromptTitle, true, false, true)
                    );
                    if (string.IsNullOrEmpty(userPassword)) return;
                    await OfflineService.SyncOfflinePackageAsync(userPassword);
                }
                catch (Exception ex)
                {
                    await ex.LogAndReportErrorAsync<SignInViewModel>();
                }
            });
        }

        /// <summary>
        /// The dialog opens prefilled with the current user and resolved server. Authentication,
        /// then the context reload, then the switch to offline mode must all succeed before
        /// navigation.
        /// </summary>
        public async Task SignInOffline()
        {
            try
            {
                IsBusy = true;
                var result = await DialogService.ShowOfflineSignIn(LocalizableStrings.SignInView_OfflineSignInPromptMessage, Username, SettingsProvider.GetServerUrl(Server));
                // Any empty field, or a dismissed dialog returning null, ends the flow without a
                // message.
                if (string.IsNullOrEmpty(result?.OfflinePassword) || string.IsNullOrEmpty(result.Username) || string.IsNullOrEmpty(result.Server)) return;

                // If the user changed the server or username in the dialog, the callback is
                // dropped and the router returns to root.
                if (OnLoginSuccessAction != null && (result.Server != SettingsProvider.GetServerUrl(Server) || result.Username != Username))
                {
                    OnLoginSuccessAction = null;
                    Router.ResetToRoot(); // Go back to the main view.
                }

                await AccountAuthenticationService.AuthenticateOfflineAsync(result.Server, result.Username,
                    result.OfflinePassword);
                await UserContextProvider.ReloadUserContextAsync();
                await OfflineService.WorkOfflineAsync(result.Server, result.Username, result.OfflinePassword);
                
                await SignInCompleteNavigateAsync();
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<SignInViewModel>();
                // Any failure puts the app back into online mode, so a half-finished offline
                // session does not stay active.
                await OfflineService.WorkOnlineAsync();
            }
            finally
            {
                IsBusy = false;
            }
        }

        

        /// <summary>
        /// Gathers the last 30 days of logs at Information level. async void, so all errors are
        /// reported here.
        /// </summary>
        public async void ShareLogs()
        {
            try
            {
                var logContent = await LogShareProvider.GenerateLogTextAsync(LogLevel.Information, DateTimeOffset.Now.Subtract(TimeSpan.FromDays(30)));
                if (OperatingSystem.IsAndroid() || OperatingSystem.IsIOS())
                {
                    // Mobile writes log.txt to the temp folder, overwriting any earlier file, and
                    // attaches it to an email draft.
                    var dir = Path.GetTempPath();
                    var file = Path.Combine(dir, "log.txt");
                    await File.WriteAllTextAsync(file, logContent);
                    await ShareWithEmail(file);
                }
                else
                {
                    var topLevel = App.Current.TopLevel;
                    var file = await topLevel.StorageProvider.SaveFilePickerAsync(new FilePickerSaveOptions
                    {
                        SuggestedFileName = "log.txt"
                    });

                    // A cancelled save picker returns null, and nothing is written.
                    if (file == null) return;
                    await using var stream = await file.OpenWriteAsync();
                    await using var streamWriter = new StreamWriter(stream);
                    await streamWriter.WriteAsync(logContent);
                }

            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<MainViewModel>();
            }
        }

        /// <summary>
        /// Opens the platform email composer with the file attached. Errors are reported rather
        /// than thrown, so ShareLogs goes on normally.
        /// </summary>
        private async Task ShareWithEmail(string file)
        {
            try
            {
                var message = new EmailMessage
                {
                    Subject = "Password Server Logs",
                    Body = "Logs for Password Server",
                    Attachments = new List<EmailAttachment>
                    {
                        new(file)
                    }
                };

                await Email.ComposeAsync(message);
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<MainViewModel>();
            }
        }

        private async Task SignInCompleteNavigateAsync()
        {
            // Registers the auto-lock monitor on the desktop main window or on the single-view
            // root, depending on the app lifetime.
            var autoLockService = App.Current.Host.Services.GetRequiredService<IAutoLockTimeoutMonitor>();

            if (App.Current.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
                autoLockService.Register(desktop.MainWindow);
            else if (App.Current.ApplicationLifetime is ISingleViewApplicationLifetime singleView)
                autoLockService.Register(singleView.MainView);

            var setLanguage = await SettingsProvider.GetSelectedLanguageAsync();
            
            // A stored callback takes priority and the router stack is left untouched; otherwise a
            // new stack is built.
            if (OnLoginSuccessAction != null)
            {
                OnLoginSuccessAction();
            }
            else
            {
                // Search and Generator are placed first on every rebuild; the views that follow
                // depend on announcements, critical error reports and setup state.
                Router.SetInitialViewModel(App.Current.Host.Services.GetRequiredService<SearchViewModel>());
                Router.SetInitialViewModel(App.Current.Host.Services.GetRequiredService<GeneratorViewModel>());
                if (await AnnouncementService.HasUnreadHighPriorityAnnouncement())
                {
                    Router.SetInitialViewModel(App.Current.Host.Services.GetRequiredService<SettingsViewModel>());
                    Router.SetInitialViewModel(App.Current.Host.Services.GetRequiredService<FolderViewModel>());
                    // An unread high-priority announcement opens the announcements view before a
                    // pending critical error report is checked.
                    Router.GoTo<AnnouncementsViewModel>();
                }
                else if (await ErrorReportingService.ReportCriticalError())
                {
                    Router.SetInitialViewModel(App.Current.Host.Services.GetRequiredService<SettingsViewModel>());
                    Router.SetInitialViewModel(App.Current.Host.Services.GetRequiredService<FolderViewModel>());
                    Router.GoTo<FeedbackViewModel>();
                }
                else
                {
                    // After first-run setup with no settings review pending, the folder view
                    // opens; otherwise the settings view opens over the folder view.
                    if (await SettingsProvider.HasPerformedFirstRunSetup() &&
                        !await SettingsProvider.IsSettingsReviewRequiredAsync())
                    {
                        Router.SetInitialViewModel(App.Current.Host.Services.GetRequiredService<SettingsViewModel>());
                        Router.GoTo<FolderViewModel>();
                    }
                    else
                    {
                        Router.SetInitialViewModel(App.Current.Host.Services.GetRequiredService<FolderViewModel>());
                        Router.GoTo<SettingsViewModel>();
                    }
                }
            }
        }
    }
}
