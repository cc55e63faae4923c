/*
 * Backs the settings tab. OnLoad reads the stored settings from the settings provider into
 * observable properties, and later edits to those properties are written back by the overridden
 * OnPropertyChanged, which passes the property name to DoOnPropertyChanged. The _loading flag
 * turns that write-back off while OnLoad fills the properties, so it must be set before the first
 * assignment and cleared after the last. A new workspace security option is stored only after the
 * workspace lifecycle service accepts it, and ServerList holds the stored servers only while
 * server list memory is on.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.DependencyInjection;
using Prisavo.Client.Authentication;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Resources;
using static PasswordServer.Client.Resources.Enums;
using PasswordServer.Client.Router;
using PasswordServer.Client.Services.Interfaces;
using System.Collections.ObjectModel;
using Microsoft.Extensions.Logging;

namespace PasswordServer.Client.ViewModels
{
  public partial class SettingsViewModel : IndexedViewModelBase
  {
    private ISettingsProvider SettingsProvider { get; }
    private IWorkspaceLifecycleService WorkspaceLifecycleService { get; }
    private IBiometricsService BiometricsService { get; }

    public override TabIndex Index => TabIndex.Settings;

    /// <summary>
    /// Filled from the provider when server list memory turns on, emptied when it turns off, and
    /// trimmed one entry at a time by DeleteServerEntry.
    /// </summary>
    public SmartObservableCollection<string> ServerList { get; } = new();

    /// <summary>
    /// Nullable, but every save uses GetValueOrDefault, so a null timeout is stored as 0.
    /// </summary>
    [ObservableProperty] private int? _autoLockTimeout;
    [ObservableProperty] private bool _automaticOfflineSync;
    [ObservableProperty] private bool _isFirstTimeSetupComplete = true;
    [ObservableProperty] private bool _syncOfflineAttachments;
    [ObservableProperty] private bool _isBiometricsAvailable;
    [ObservableProperty] private WorkspaceSecurityOption _workspaceSecurityOption;
    [ObservableProperty] private bool _isServerListMemoryEnabled;
    [ObservableProperty] private bool _settingsReviewRequired;
    [ObservableProperty] private bool _experimentalBreadcrumbsEnabled;
    /// <summary>
    /// Holds the last language that was saved, so the language branch of DoOnPropertyChanged stores
    /// a selection only when it differs from this value.
    /// </summary>
    [ObservableProperty] private string _previousLanguage;
    [ObservableProperty] private string _selectedLanguage;
    [ObservableProperty] private bool _neverReportErrors;

    public SettingsViewModel(
      HistoryRouterStack<ViewModelBase> router,
      IOfflineAccountAuthenticationService accountAuthenticationService,
      ISettingsProvider settingsProvider,
      IBiometricsService biometricsService,
      IToastService toastService,
      IWorkspaceLifecycleService workspaceLifecycleService)
      : base(router, accountAuthenticationService, toastService)
    {
      SettingsProvider = settingsProvider;
      BiometricsService = biometricsService;
      WorkspaceLifecycleService = workspaceLifecycleService;

      Title = LocalizableStrings.SettingsView_Title;
      IsBusy = false;
    }

    /// <summary>
    /// Set while OnLoad shows the stored values, so showing them writes nothing back.
    /// </summary>
    private bool _loading;

    public override async void OnLoad(bool reload)
    {
      // Must come before the first assignment below, because each generated setter raises
      // OnPropertyChanged, and that would otherwise write the value it just read straight back to
      // the provider.
      _loading = true;
      var isFirstRun = await SettingsProvider.HasPerformedFirstRunSetup();
      // The flag takes the provider's answer directly; when it is false, the provider is told the
      // first run is done, so on the next load it should read true.
      IsFirstTimeSetupComplete = isFirstRun;
      if (!IsFirstTimeSetupComplete)
      {
        await SettingsProvider.FirstRunSetupCompleted();
      }

      // Short-circuits, so the review flag is not queried on a first run and
      // SettingsReviewRequired stays false.
      var needsReview = IsFirstTimeSetupComplete && await SettingsProvider.IsSettingsReviewRequiredAsync();
      SettingsReviewRequired = needsReview;
      if (SettingsReviewRequired)
      {
        await SettingsProvider.SettingsReviewCompleted();
      }

      // Get biometrics info, before pulling in workspace setting.
      var biometricsAvailable = await BiometricsService.IsAvailableAsync();

      // Regular settings
      var autoLockTimeout = await SettingsProvider.GetAutoLockTimeoutAsync();
      AutoLockTimeout = autoLockTimeout;
      var auto = await SettingsProvider.IsAutomaticOfflineSyncAsync();
      AutomaticOfflineSync = auto;
      var syncOfflineAttachments = await SettingsProvider.SyncOfflineAttachmentsAsync();
      SyncOfflineAttachments = syncOfflineAttachments;
      // The stored security option is resolved with the biometrics availability read above, so its
      // read has to stay ahead of this call.
      WorkspaceSecurityOption = await SettingsProvider.GetWorkspaceSecuritySettingAsync(biometricsAvailable);
      var biometricsServiceAvailable = await BiometricsService.IsAvailableAsync();
      IsBiometricsAvailable = biometricsServiceAvailable;
      var isServerListMemoryEnabled = await SettingsProvider.IsServerListMemoryEnabledAsync();
      // While loading, the change handler does not run, so the list is filled here. Because of the
      // check against the current flag, a reload with the flag already on keeps the existing
      // entries instead of appending them a second time.
      if (isServerListMemoryEnabled && !IsServerListMemoryEnabled)
      {
        // The remembered servers show once the flag turns on, as its change handler adds them.
        ServerList.AddRange(await SettingsProvider.GetServerList());
      }
      IsServerListMemoryEnabled = isServerListMemoryEnabled;

      var isBreadcrumbsEnabled = await SettingsProvider.IsBreadcrumbsFeatureEnabledAsync();
      ExperimentalBreadcrumbsEnabled = isBreadcrumbsEnabled;

      // Both properties get the same stored value, so the language branch of DoOnPropertyChanged
      // sees no difference until the user picks another language.
      PreviousLanguage = await SettingsProvider.GetSelectedLanguageAsync();
      SelectedLanguage = await SettingsProvider.GetSelectedLanguageAsync();
      var shouldNeverReportCritical = await SettingsProvider.IsNeverReportCriticalSet();
      NeverReportErrors = shouldNeverReportCritical;
      _loading = false;
    }

    /// <summary>
    /// A null entry is ignored. Otherwise it is removed from storage first and then from
    /// ServerList, so if the provider call throws, the visible list is left unchanged.
    /// </summary>
    public async Task DeleteServerEntry(string server)
    {
      if (server == null)
      {
        return;
      }

      await SettingsProvider.RemoveServer(server);
      ServerList.Remove(server);
    }

    public override void Refresh()
    {
      // Reloads the tab by navigating to this view model again through the router.
      Router.GoTo<SettingsViewModel>();
    }

    /// <summary>
    /// Runs as async void, so the catch below is the only place its failures are handled; they are
    /// logged and reported there rather than passed to the caller.
    /// </summary>
    private async void DoOnPropertyChanged(string name)
    {
      try
      {
        // A null or empty name, as sent for an all-properties change, stores six settings
        // together; that name then matches no case below and fails the language check.
        if (string.IsNullOrEmpty(name)) // Save All settings
        {
          await SettingsProvider.SetAutoLockTimeoutAsync(AutoLockTimeout.GetValueOrDefault());
          await SettingsProvider.SetIsAutomaticOfflineSyncAsync(AutomaticOfflineSync);
          await SettingsProvider.SetSyncOfflineAttachmentsAsync(SyncOfflineAttachments);
          await SettingsProvider.SetWorkspaceSecuritySettingAsync(WorkspaceSecurityOption);
          await SettingsProvider.SetIsServerListMemoryEnabledAsync(IsServerListMemoryEnabled);
          await SettingsProvider.SetNeverReportCritical(NeverReportErrors);
        }

        switch (name)
        {
          case nameof(AutoLockTimeout):
            await SettingsProvider.SetAutoLockTimeoutAsync(AutoLockTimeout.GetValueOrDefault());
            break;
          case nameof(AutomaticOfflineSync):
            await SettingsProvider.SetIsAutomaticOfflineSyncAsync(AutomaticOfflineSync);
            break;
          case nameof(SyncOfflineAttachments):
            await SettingsProvider.SetSyncOfflineAttachmentsAsync(SyncOfflineAttachments);
            break;
          case nameof(WorkspaceSecurityOption):
            // The option is stored only if the workspace is set up with it. On failure, the stored
            // option is read back and assigned again; when it differs, that assignment raises
            // another change, and this case runs once more for the restored value.
            var success = await WorkspaceLifecycleService.SetupWorkspaceAsync(WorkspaceSecurityOption);
            if (success)
            {
              await SettingsProvider.SetWorkspaceSecuritySettingAsync(WorkspaceSecurityOption);
            }
            else
            {
              var biometricsServiceAvailable = await BiometricsService.IsAvailableAsync();
              WorkspaceSecurityOption = await SettingsProvider.GetWorkspaceSecuritySettingAsync(biometricsServiceAvailable);
            }
            break;
          case nameof(IsServerListMemoryEnabled):
            await SettingsProvider.SetIsServerListMemoryEnabledAsync(IsServerListMemoryEnabled);
            if (IsServerListMemoryEnabled)
            {
              // Appends to the current contents; turning the flag off clears the list, so each
              // off-then-on cycle starts from an empty list.
              ServerList.AddRange(await SettingsProvider.GetServerList());
            }
            else
            {
              ServerList.Clear();
            }
            break;
          case nameof(ExperimentalBreadcrumbsEnabled):
            if (ExperimentalBreadcrumbsEnabled)
            {
              await SettingsProvider.EnableBreadcrumbsFeatureAsync();
            }
            else
            {
              await SettingsProvider.DisableBreadcrumbsFeatureAsync();
            }

            // MainViewModel is taken from the app's service container, and only a folder,
            // credential or credential-edit page shown as home content reloads its breadcrumbs;
            // any other content is left as it is.
            var content = App.Current.Host.Services.GetRequiredService<MainViewModel>().HomeContent;
            switch (content)
            {
              case FolderViewModel f:
                f.LoadBreadcrumbs();
                break;
              case CredentialViewModel credential:
                credential.LoadBreadcrumbs();
                break;
              case CredentialEditViewModel credentialEdit:
                credentialEdit.LoadBreadcrumbs();
                break;
            }

            break;
          case nameof(NeverReportErrors):
            await SettingsProvider.SetNeverReportCritical(NeverReportErrors);
            break;
        }

        // Language change
        if (name == nameof(SelectedLanguage) && SelectedLanguage != PreviousLanguage)
        {
          // Updated before the save, so a repeat change to the same language is skipped even while
          // this save is still in progress.
          PreviousLanguage = SelectedLanguage;
          var isServerSettingsLanguage = SelectedLanguage == ISettingsProvider.ServerSettingsLanguageCode;
          await SettingsProvider.SetSelectedLanguageAsync(SelectedLanguage);
        }
      }
      catch (Exception e)
      {
        // Catches failures from any branch above, including the provider and workspace setup
        // calls.
        await e.LogAndReportErrorAsync<SettingsViewModel>();
      }
    }

    protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
    {
      // The base call goes first, so bindings see the new value before the save starts; the save
      // is started without being awaited.
      base.OnPropertyChanged(e);
      // This is the single path by which any property change is persisted; the values OnLoad shows
      // are already stored.
      if (!_loading)
      {
        DoOnPropertyChanged(e.PropertyName);
      }
    }
  }
}
