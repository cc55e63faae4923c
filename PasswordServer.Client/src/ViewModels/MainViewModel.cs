/*
 * Acts as the shell view model: it places each routed view model into one of four tab slots or a
 * full-screen global slot, and keeps the header, offline flags, theme and UI culture in step. The
 * router's Navigated event drives Navigate, which fills the slots and reads offline state after
 * every route. The settings and workspace services feed it through events subscribed in the
 * constructor: a workspace lock routes to sign-in, and a language change refreshes the tabs. Most
 * public actions are async void, so each one catches and logs its own failures.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Data;
using Avalonia.Media;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using Material.Colors;
using Material.Icons;
using Material.Icons.Avalonia;
using Material.Styles.Themes;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PasswordServer.Client.DataAccess.Interfaces;
using SQLite;
using System.Globalization;
using Avalonia.Controls.Primitives;
using Avalonia.Media.Imaging;
using Avalonia.Platform.Storage;
using Microsoft.Maui.ApplicationModel.Communication;
using Prisavo.Client.Authentication;
using PasswordServer.Client;
using PasswordServer.Client.Api.Data;
using PasswordServer.Client.Exceptions;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Logging;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Services.Interfaces;
using PasswordServer.Client.ViewModels;
using PasswordServer.Client.ViewModels.Mixins;
using SettingsProviderExtensions = PasswordServer.Client.Extensions.SettingsProviderExtensions;

namespace PasswordServer.Client.ViewModels;

public partial class MainViewModel : ViewModelBase
{
    /// <summary>
    /// Navigated is subscribed before the initial routing calls, so any navigation event those
    /// calls raise reaches Navigate. The starting route depends on whether a user is already logged
    /// in.
    /// </summary>
    public MainViewModel(
        Router.HistoryRouterStack<ViewModelBase> router,
        IOfflineAccountAuthenticationService accountAuthenticationService,
        IOfflineService offlineService,
        IOfflineSyncDataAccess offlineSyncDataAccess,
        IDialogService dialogs,
        ILogShareProvider logShareProvider, 
        IWorkspaceLifecycleService workspaceLifecycleService,
        IToastService toastService,
        ISettingsProvider settingsProvider, IBiometricsService biometricsService) 
        : base(router, accountAuthenticationService, toastService)
    {
        OfflineService = offlineService;
        OfflineSyncDataAccess = offlineSyncDataAccess;
        Dialogs = dialogs;
        LogShareProvider = logShareProvider;
        WorkspaceLifecycleService = workspaceLifecycleService;
        SettingsProvider = settingsProvider;
        BiometricsService = biometricsService;
        router.Navigated += Navigate;
        DevBuild = false;
        // The locale load is started but not awaited, so its result can arrive after construction;
        // OnLoad applies it again later.
        _ = SetLocaleAsync();
        RefreshTheme();

        if (AccountAuthenticationService.IsLoggedIn)
        {
            // The other tabs are seeded as sign-in seeds them.
            router.SetInitialViewModel(App.Current.Host.Services.GetRequiredService<SearchViewModel>());
            router.SetInitialViewModel(App.Current.Host.Services.GetRequiredService<GeneratorViewModel>());
            router.SetInitialViewModel(App.Current.Host.Services.GetRequiredService<SettingsViewModel>());
            // FolderViewModel is routed last, so the folder view is the one shown first after the
            // three other tab roots are seeded.
            router.GoTo<FolderViewModel>();
        }
        else
        {
            router.GoTo<SignInViewModel>();
        }
        
        // UpdateSecuritySettings is async void, so WorkspaceSecurityOption may only be set after
        // the constructor has returned.
        UpdateSecuritySettings();

        workspaceLifecycleService.WorkspaceLocked += WorkspaceLifecycleServiceOnWorkspaceLocked;
        settingsProvider.WorkspaceSecurityOptionChanged += SettingsProviderOnWorkspaceSecurityOptionChanged;
        settingsProvider.SelectedLanguageChanged += SettingsProviderOnSelectedLanguageChanged;
    }

    private void SettingsProviderOnWorkspaceSecurityOptionChanged(object? sender, WorkspaceSecurityOption e)
    {
        // The option is copied into the observable property so that bound views pick up the
        // change.
        WorkspaceSecurityOption = e;
    }
    /// <summary>
    /// The handler is async void, so any failure is caught and logged here rather than passed back
    /// to whatever raised the event.
    /// </summary>
    private async void WorkspaceLifecycleServiceOnWorkspaceLocked(object? sender, EventArgs e)
    {
        try
        {
            // Invoke runs the toast on the UI thread at Send priority and waits for it, so the
            // toast is shown before navigation starts, even when the event comes from another
            // thread.
            Dispatcher.UIThread.Invoke(() =>{
                ToastService.ToastInfo(Resources.LocalizableStrings.ToastInfo_WorkspaceLocked);
            }, DispatcherPriority.Send);
            
            await Router.GoToAsync<SignInViewModel, Action>(settings: () =>
            {
                //Go back to SignInViewModel from wherever they currently were.
                Router.Back();
            });
        }
        catch (Exception exception)
        {
            await exception.LogErrorAsync<MainViewModel>();
        }
    }

    private void SettingsProviderOnSelectedLanguageChanged(object? sender, string locale)
    {
        SetLocale(locale);
    }

    /// <summary>
    /// The locale is re-read on every load, whatever the value of reload.
    /// </summary>
    public override async void OnLoad(bool reload)
    {
        await SetLocaleAsync();
    }
    
    /// <summary>
    /// Called without an index, this reapplies the current variant. The Material theme is rebuilt
    /// from its current primary and secondary swatches, and any variant other than "Light" produces
    /// the dark theme.
    /// </summary>
    private void RefreshTheme(int? newThemeIndex = null)
    {
        if (newThemeIndex.HasValue)
        {
            _themeVariantIndex = newThemeIndex.Value;
        }

        RequestedThemeVariant = _themeVariants[_themeVariantIndex];

        var materialTheme = Application.Current!.LocateMaterialTheme<MaterialTheme>();

        // Customize these colors to your liking!
        var primaryColor = SwatchHelper.Lookup[materialTheme.PrimaryColor];
        var secondaryColor = SwatchHelper.Lookup[materialTheme.SecondaryColor];

        materialTheme.CurrentTheme =
            RequestedThemeVariant == "Light"
                ? Theme.Create(Theme.Light, primaryColor, secondaryColor)
                : Theme.Create(Theme.Dark, primaryColor, secondaryColor);
    }

    /// <summary>
    /// Moving offline takes these steps: confirm (with package details when a package exists),
    /// prompt for the offline password, sync the package, then switch mode. Any failure puts the
    /// service back online so the app is not left half offline.
    /// </summary>
    public async void WorkOffline()
    {
        try
        {
            IsBusy = true;

            var offlineMetaData = await OfflineSyncDataAccess.GetOfflinePackageMetaData();

            var accepted = offlineMetaData != null
                ? await Dialogs.ShowOfflineConfirmationDialog(metadata: offlineMetaData)
                : await Dialogs.ShowMessageBox(message: Resources.LocalizableStrings.MainView_WorkOfflineConfirmMessage,
                    title: Resources.LocalizableStrings.MainView_WorkOfflineConfirmTitle,
                    okText: Resources.LocalizableStrings.MessageBox_Yes,
                    cancelText: Resources.LocalizableStrings.MessageBox_No);

            if (accepted)
            {
                var password = await Dialogs.ShowPasswordPrompt(
                    prompt: string.Format(format: Resources.LocalizableStrings.MainView_WorkOfflinePasswordPromptMessage,
                        arg0: await AccountAuthenticationService.GetCurrentUserAsync()), 
                    placeholder: Resources.LocalizableStrings.PasswordPromptDialog_PasswordPlaceholder,
                    title: Resources.LocalizableStrings.MainView_WorkOfflinePasswordPromptTitle, 
                    revealPassword: true);

                // A null or empty password, for example from a cancelled prompt, ends the flow
                // with no sync; finally still clears IsBusy.
                if (string.IsNullOrEmpty(password)) return;
            
                // If we have an existing sync in place that isn't this account, it will throw an exception
                await OfflineService.SyncOfflinePackageAsync(offlinePassword: password);
                // The switch happens only after the sync succeeds, and it uses the same password
                // together with the stored server URL and the current user.
                await OfflineService.WorkOfflineAsync(server: await SettingsProvider.GetServerUrlAsync(),
                    username: await AccountAuthenticationService.GetCurrentUserAsync(),
                    offlinePassword: password);
                
                // Only the active view model gets the flag now; Navigate copies IsOffline to each
                // view model shown after this.
                IsOffline = true;
                ActiveViewModel.IsOffline = IsOffline;
            }
        }
        catch (ReAuthenticationRequiredException ex)
        {
            // The user is re-authenticated before the service returns to online mode.
            await ex.LogAndReportErrorAsync<MainViewModel>();
            await ReAuthenticateAsync();
            await OfflineService.WorkOnlineAsync();
        }
        catch (Exception ex)
        {
            await ex.LogAndReportErrorAsync<MainViewModel>();
            await OfflineService.WorkOnlineAsync(); 
        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>
    /// The flags are cleared only after the service switches back. Without a refresh token the user
    /// has to sign in again, and any failure also ends at sign-in.
    /// </summary>
    public async void WorkOnline()
    {
        try
        {
            await OfflineService.WorkOnlineAsync();
            IsOffline = false;
            ActiveViewModel.IsOffline = IsOffline;
            if (!AccountAuthenticationService.RefreshExists)
            {
                await Router.GoToAsync<SignInViewModel, Action>(settings: () =>
                {
                    //Go back to SignInViewModel from wherever they currently were.
                    Router.Back();
                });
            }
        }
        catch (Exception exception)
        {
            await exception.LogErrorAsync<MainViewModel>();
            await Router.GoToAsync<SignInViewModel, Action>(settings: () =>
            {
                //Go back to SignInViewModel from wherever they currently were.
                Router.Back();
            });
        }
    }

    public async void ShareLogs()
    {
        try
        {
            // The provider is given the Information level and a point 30 days before now.
            var logText = await LogShareProvider.GenerateLogTextAsync(LogLevel.Information,
                DateTimeOffset.Now.Subtract(TimeSpan.FromDays(30)));

            if (OperatingSystem.IsAndroid() || OperatingSystem.IsIOS())
            {
                // A fixed name in the temp folder is used, so each share overwrites the previous
                // file.
                var tempFilePath = Path.Combine(Path.GetTempPath(), "log.txt");
                await File.WriteAllTextAsync(tempFilePath, logText);
                // The success toast depends on ShareWithEmail returning true, and the method
                // returns either way so the desktop save picker is skipped on mobile.
                if (await ShareWithEmail(tempFilePath))
                    ToastService.ToastSuccess(Resources.LocalizableStrings.ToastSuccess_EmailLogs);
                return;
            }
            
            var options = new FilePickerSaveOptions
            {
                SuggestedFileName = "log.txt"
            };
            
            var saveFileLocation = await App.Current!.TopLevel!.StorageProvider.SaveFilePickerAsync(options);

            // A null result means the picker was dismissed: nothing is written and no toast is
            // shown.
            if (saveFileLocation is null) return;
        
            // The await using declarations are disposed in reverse order, so the writer flushes
            // its text before the underlying stream is closed.
            await using var stream = await saveFileLocation.OpenWriteAsync();

            await using var streamWriter = new StreamWriter(stream);
            
            await streamWriter.WriteAsync(logText);
            
            ToastService.ToastSuccess(Resources.LocalizableStrings.ToastSuccess_SaveLogs);
        }
        catch (Exception exception)
        {
            await exception.LogErrorAsync<MainViewModel>();
            ToastService.ToastError(Resources.LocalizableStrings.ToastError_ShareLogs);
        }
    }
    
    /// <summary>
    /// Sets the main window to 1904 by 1110 under the classic desktop lifetime; under any other
    /// lifetime nothing changes.
    /// </summary>
    public async void DesktopSize()
    {
        if (Application.Current.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            desktop.MainWindow.Height = 1110;
            desktop.MainWindow.Width = 1904;
        }
    }
    
    /// <summary>
    /// Sets the main window to 300 by 600 under the classic desktop lifetime only, so a
    /// mobile-sized layout can be viewed on desktop.
    /// </summary>
    public async void MobileSize()
    {
        if (Application.Current.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            desktop.MainWindow.Height = 600;
            desktop.MainWindow.Width = 300;
        }
    }
    
    /// <summary>
    /// Builds a message with the log file attached and no recipients, so the user chooses them in
    /// the composer. True only reports that ComposeAsync did not throw.
    /// </summary>
    private async Task<bool> ShareWithEmail(string filePath)
    {
        try
        {
            string subject = "Password Server Logs";
            string body = "Logs for Password Server";
            string[] recipients = [ ];

            var message = new EmailMessage(subject, body, recipients)
            {
                Attachments = new List<EmailAttachment> { new EmailAttachment(filePath) }
            };

            await Email.ComposeAsync(message); 
            return true;
        }
        catch (Exception exception)
        {
            // Errors are handled here and not rethrown; false tells ShareLogs not to report success.
            await exception.LogErrorAsync<MainViewModel>();
            ToastService.ToastError(Resources.LocalizableStrings.ToastError_ShareLogs);
            return false;
        }
    }

    /// <summary>
    /// Router index 0 to 3 is a tab root, 4 is a page pushed inside the selected tab, and a
    /// negative index is a global full-screen page. After the slot is filled, the header and
    /// offline flags follow the view model just shown.
    /// </summary>
    private async void Navigate(int index, ViewModelBase viewModel)
    {
        try
        {
            // A null view model is ignored, and nothing about the header or offline state changes.
            if (viewModel is null) return;

            // Enable view model on navigation event
            // This allows us to retain the instantiated view across the navigation stack.
            // The viewmodel is disabled in the underlying view when we navigate away from it in OnDisappearing()
            viewModel.IsEnabled = true;

            if (index >= 0)
            {
                // Show tab control.
                ShowTabs = true;
            
                switch (index)
                {
                    case 0:
                        SelectedTab = index;
                        HomeContent = viewModel;
                        // This check runs only for the home tab slot, and it awaits the
                        // breadcrumbs setting on every home navigation.
                        if (HomeContent is IBreadcrumbNavigationMixin breadcrumbNavigationViewModel
                            && !await SettingsProvider.IsBreadcrumbsFeatureEnabledAsync())
                        {
                            // If the setting changed while the gear screen was up, need to clear breadcrumbs so they don't show up
                            breadcrumbNavigationViewModel.ClearBreadcrumbs();
                        }
                        
                        break;
                    case 1:
                        SelectedTab = index;
                        SearchContent = viewModel;
                        break;
                    case 2:
                        SelectedTab = index;
                        GeneratorContent = viewModel;
                        break;
                    case 3:
                        SelectedTab = index;
                        SettingsContent = viewModel;
                        break;
                    // Index 4 replaces the slot of the tab already selected and leaves SelectedTab
                    // as it is. For example, with SelectedTab 2, the pushed page becomes
                    // GeneratorContent.
                    case 4:
                        switch (SelectedTab)
                        {
                            case 0:
                                HomeContent = viewModel;
                                break;
                            case 1:
                                SearchContent = viewModel;
                                break;
                            case 2:
                                GeneratorContent = viewModel;
                                break;
                            case 3:
                                SettingsContent = viewModel;
                                break;
                            default:
                                // A SelectedTab outside 0 to 3 throws; the general catch below
                                // logs and reports it.
                                throw new IndexOutOfRangeException();
                        }

                        break;
                    default:
                        // An index above 4 is rejected the same way.
                        throw new IndexOutOfRangeException();
                }

                // Disable global container viewmodel so views from global navigation stack are retained.
                GlobalContent?.IsEnabled = false;
            }
            else
            {
                // Hide tab control.
                ShowTabs = false;

                // Only GlobalContent is replaced, so the tab slots keep their view models for when
                // tabs are shown again.
                GlobalContent = viewModel;
            }

            // A tab whose navigation finished after another tab was selected (a language change
            // refreshes every tab) leaves the header to the tab shown.
            if (index is >= 0 and < 4 && index != SelectedTab) return;

            // Index 4 and negative indices always reach this point. For example, index 1 arriving
            // while SelectedTab is 0 returned above, so the header keeps the title of tab 0.
            ShowNav = viewModel.HasNavigation;
            Title = viewModel.Title;
            HasPrevious = Router.HasPrevious;
            ActiveViewModel = viewModel;

            // Availability is checked only with a server URL and a refreshable token; otherwise
            // IsOfflineAvailable keeps its previous value.
            if (!string.IsNullOrEmpty(await SettingsProvider.GetServerUrlAsync()) && AccountAuthenticationService.CanRefreshToken)
            {
                var offlineAvailableResult = await OfflineService.GetOfflineAvailableAsync();
                // Any result other than Unavailable counts as available, including read-only data.
                IsOfflineAvailable = offlineAvailableResult != OfflineAvailability.Unavailable;
            }

            // Offline state is read again on every navigation and pushed to the newly active view
            // model.
            IsOffline = await OfflineService.IsOfflineAsync();;
            ActiveViewModel.IsOffline = IsOffline;
        }
        catch (ReAuthenticationRequiredException ex)
        {
            // ShowTabs was set earlier in this same call, before any await that could throw, so it
            // reflects the route that failed.
            if (ShowTabs)
            {
                // If tabs are shown, it means we have successfully logged in a user.
                await ex.LogAndReportErrorAsync<MainViewModel>();
                await ReAuthenticateAsync();
            }
            else
            {
                // Swallow exception on login screen since we haven't logged in with a user yet.
                // Exception is caught in SignInViewModel
                await ex.LogErrorAsync<MainViewModel>(logLevel: LogLevel.Warning);
            }
        }
        catch (Exception ex)
        {
            // Any other failure is logged and shown to the user, and the rest of the header update
            // is skipped.
            await ex.LogAndReportErrorAsync<MainViewModel>();
        }
    }

    /// <summary>
    /// Biometric availability is passed to the settings provider, so the chosen security option can
    /// take the device's capability into account.
    /// </summary>
    public async void UpdateSecuritySettings()
    {
        try
        {
            var biometricsAvailable = await BiometricsService.IsAvailableAsync();
            
            WorkspaceSecurityOption = await SettingsProvider.GetWorkspaceSecuritySettingAsync(biometricsAvailable: biometricsAvailable);
        }
        catch (Exception ex)
        {
            await ex.LogAndReportErrorAsync<MainViewModel>();
        }
    }

    public async void NavigateBack()
    {
        // The active view model can refuse to go back by returning false, and then the router is
        // not touched.
        if (await ActiveViewModel.OnNavigateBack())
        {
            Router.Back();
            // ActiveViewModel is read after Router.Back, so it names the page now shown only if
            // Navigate has already run by this point.
            if (ActiveViewModel is IBreadcrumbNavigationMixin breadcrumbNavigationViewModel
                && !await SettingsProvider.IsBreadcrumbsFeatureEnabledAsync())
            {
                // If the setting changed while the gear screen was up, need to clear breadcrumbs so they don't show up
                breadcrumbNavigationViewModel.ClearBreadcrumbs();
            }
        }
    }

    /// <summary>
    /// The window is unregistered from the auto-lock monitor before locking. The route to sign-in
    /// comes through the WorkspaceLocked handler subscribed in the constructor.
    /// </summary>
    public async void LockWorkspace(Button menuButton)
    {
        try
        {
            // Close menu
            menuButton.Flyout?.Hide();

            // Unregister this window so pin screen can be presented
            var autoLockTimeoutMonitor = App.Current!.Host!.Services.GetRequiredService<IAutoLockTimeoutMonitor>();
            
            // If the lifetime is neither desktop nor single-view, nothing is unregistered, but the
            // workspace is still locked.
            if (App.Current.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            {
                autoLockTimeoutMonitor.Unregister(desktop.MainWindow);
            }
            else if (App.Current.ApplicationLifetime is ISingleViewApplicationLifetime single)
            {
                autoLockTimeoutMonitor.Unregister(single.MainView);
            }

            WorkspaceLifecycleService.LockWorkspace();
        }
        catch (Exception ex)
        {
            await ex.LogAndReportErrorAsync<MainViewModel>();
        }
    }
    
    /// <summary>
    /// Unlike the other menu actions this returns a Task, so callers can await it. Order matters:
    /// unregister, log out, clear history to the root, then route to sign-in with no settings
    /// callback.
    /// </summary>
    public async Task LogoutAndNavigateToSignIn(Button menuButton)
    {
        try
        {
            // Close menu
            menuButton.Flyout?.Hide();

            // Unregister this window so pin screen can be presented
            var autoLockTimeoutMonitor = App.Current!.Host!.Services.GetRequiredService<IAutoLockTimeoutMonitor>();
            
            if (App.Current.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            {
                autoLockTimeoutMonitor.Unregister(desktop.MainWindow);
            }
            else if (App.Current.ApplicationLifetime is ISingleViewApplicationLifetime single)
            {
                autoLockTimeoutMonitor.Unregister(single.MainView);
            }
            
            await AccountAuthenticationService.LogoutAsync();
            // Reset back to default empty history route, which represents the root view.
            Router.ResetToRoot();
            
            // Invoke activation route to trigger native activation of SignInView.
            await Router.GoToAsync<SignInViewModel, Action>(null);
        }
        catch (TaskCanceledException)
        {
            // Unregister cleanup event from bootstrapper can throw this, swallow
        }
        catch (Exception ex)
        {
            await ex.LogAndReportErrorAsync<MainViewModel>();
        }
    }
    
    /// <summary>
    /// The device and server language codes both use the installed UI culture. Any other string is
    /// parsed as a culture name, for example "de-DE", and a name that CultureInfo does not
    /// recognise throws.
    /// </summary>
    public void SetLocale(string locale) {

        // If the locale setting is device, read current locale from OS settings
        if(locale == ISettingsProvider.DeviceSettingsLanguageCode)
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.InstalledUICulture;
            Resources.TranslationSource.Instance.CurrentCulture = System.Globalization.CultureInfo.InstalledUICulture;
        }
        else if(locale == ISettingsProvider.ServerSettingsLanguageCode)
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.InstalledUICulture;
            Resources.TranslationSource.Instance.CurrentCulture = System.Globalization.CultureInfo.InstalledUICulture;
        }
        // If the locale server is set to a valid locale, use it
        else
        {
            // Only this branch also sets the static LocalizableStrings culture.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(locale);
            Resources.TranslationSource.Instance.CurrentCulture = new System.Globalization.CultureInfo(locale);
            // For static Translations.Culture we need to set it here and re-initialize the entire localization framework
            Resources.LocalizableStrings.Culture = new System.Globalization.CultureInfo(locale);
        }

        // The handler is detached while the four tabs refresh, so a language event raised during a
        // refresh does not call SetLocale again. GlobalContent is not refreshed.
        Dispatcher.UIThread.Invoke(() => 
        {
            SettingsProvider.SelectedLanguageChanged -= SettingsProviderOnSelectedLanguageChanged;
            HomeContent?.Refresh();
            SearchContent?.Refresh();
            GeneratorContent?.Refresh();
            SettingsContent?.Refresh();
            SettingsProvider.SelectedLanguageChanged += SettingsProviderOnSelectedLanguageChanged;
        }, DispatcherPriority.Send);
    }

    /// <summary>
    /// Reads the stored language and applies it through SetLocale.
    /// </summary>
    public async Task SetLocaleAsync() {
        SetLocale(await SettingsProvider.GetSelectedLanguageAsync());
    }

    public void NextThemeVariant(Button menuButton)
    {
        // The index wraps around: 0 becomes 1, and 1 becomes (1+1) % 2 = 0, so the variants
        // alternate.
        var newThemeIndex = (_themeVariantIndex+1) % _themeVariants.Length;
        RefreshTheme(newThemeIndex);
    }

    public void NavigateAbout(Button menuButton)
    {
        menuButton.Flyout?.Hide();
        // The navigation is started but not awaited, with an empty string as its settings.
        _ = Router.GoToAsync<AboutViewModel, string>("");
    }

    public void NavigateAnnouncements(Button menuButton)
    {
        menuButton.Flyout?.Hide();
        Router.GoTo<AnnouncementsViewModel>();
    }

    public void NavigateFeedback(Button menuButton)
    {
        menuButton.Flyout?.Hide();
        Router.GoTo<FeedbackViewModel>();
    }

    public void TabChanged(int tabControlSelectedIndex)
    {
        // Keeps the router's current tab in step with the tab control, so the next route inside a
        // tab applies to the tab being viewed.
        Router.CurrentIndex = tabControlSelectedIndex;
    }

    /// <summary>
    /// Holds the full-screen page shown when Navigate receives a negative index; the four slots
    /// below hold one page per tab.
    /// </summary>
    [ObservableProperty] private ViewModelBase _globalContent;
    [ObservableProperty] private ViewModelBase _homeContent;
    [ObservableProperty] private ViewModelBase _searchContent;
    [ObservableProperty] private ViewModelBase _settingsContent;
    [ObservableProperty] private ViewModelBase _generatorContent; 
    /// <summary>
    /// Is the source of the header state and is the view model asked by NavigateBack whether
    /// leaving is allowed.
    /// </summary>
    [ObservableProperty] private ViewModelBase _activeViewModel;
    [ObservableProperty] private bool _hasPrevious;
    /// <summary>
    /// Holds the tab index 0 to 3, and it decides which slot an index-4 navigation replaces.
    /// </summary>
    [ObservableProperty] private int _selectedTab;
    [ObservableProperty] private bool _showTabs;
    [ObservableProperty] private bool _showNav;
    [ObservableProperty] private bool _isOffline;
    [ObservableProperty] private bool _isOfflineAvailable;
    /// <summary>
    /// Holds the variant name taken from _themeVariants; RefreshTheme compares it with "Light".
    /// </summary>
    [ObservableProperty] private string _requestedThemeVariant;
    [ObservableProperty] private bool _devBuild;
    [ObservableProperty] private WorkspaceSecurityOption _workspaceSecurityOption;
    /// <summary>
    /// Starts at 0, so the app opens in the "Dark" variant.
    /// </summary>
    private int _themeVariantIndex;
    /// <summary>
    /// The order of this array sets both the cycle order and the starting variant.
    /// </summary>
    private readonly string[] _themeVariants = { "Dark", "Light" };

    private IOfflineService OfflineService { get; }

    private IOfflineSyncDataAccess OfflineSyncDataAccess { get; }

    private IDialogService Dialogs { get; }
    private ILogShareProvider LogShareProvider { get; }

    private IWorkspaceLifecycleService WorkspaceLifecycleService { get; }

    private ISettingsProvider SettingsProvider { get; }

    private IBiometricsService BiometricsService { get; }
}
