/*
 * Backs the folder browser screen. It loads one credential group into a flat, sorted Items list
 * and keeps a breadcrumb trail for it. The group can be the root, a folder picked by id, or a
 * favourites folder built in memory. It also turns the user's add, edit, delete, copy and open
 * actions into calls to the data access, dialog, clipboard, browser and router services.
 * Navigation gives it a folder id through InitializeAsync, and OnLoad or OnNavigateBack then call
 * RefreshCommand. RefreshCommand goes through LoadFolder, which fills _group, _folderName,
 * _parentId and the resolved _folderId, and the open-folder commands read that state afterwards.
 */
namespace PasswordServer.Client.ViewModels
{
    using Avalonia.Input.Platform;
    using PasswordServer.Client.Api.Data;
    using PasswordServer.Client.Controls;
    using PasswordServer.Client.DataAccess.Interfaces;
    using PasswordServer.Client.Data;
    using PasswordServer.Client.Exceptions;
    using PasswordServer.Client.Extensions;
    using PasswordServer.Client.Helpers;
    using PasswordServer.Client.MarkupExtensions;
    using PasswordServer.Client.Providers.Interfaces;
    using PasswordServer.Client.Resources;
    using static PasswordServer.Client.Resources.Enums;
    using PasswordServer.Client.Router;
    using PasswordServer.Client.Services.Interfaces;
    using PasswordServer.Client.ViewModels.Mixins;
    using PasswordServer.Client.Converters;
    using PasswordServer.Client.Logging;

    using Avalonia.Controls;

    using CommunityToolkit.Mvvm.ComponentModel;
    using CommunityToolkit.Mvvm.Input;

    using Microsoft.Extensions.Logging;

    using Prisavo.Client.Authentication;

    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Input;

    public partial class FolderViewModel
        : IndexedViewModelBase, IViewModel<Guid>, IBreadcrumbNavigationMixin
    {
        /// <summary>
        /// Id of a folder that exists only in this view model. LoadFolder builds it from the user's
        /// favourite credentials, and RefreshCommand lists it first in the root when there is at
        /// least one favourite. Navigating to this id opens the favourites list.
        /// </summary>
        public static readonly Guid FavouriteGroupId = Guid.Parse("5D2574BE-3D6F-4E74-A2D6-0FDB67147554");

        /// <summary>
        /// Folder to show, where the default Guid means the root. LoadFolder overwrites it with the
        /// loaded group's id, so after the first load the root is held by its real id, not by
        /// default.
        /// </summary>
        private Guid _folderId;

        private string _folderName;
        /// <summary>
        /// Parent of the loaded group, set by LoadFolder. A default value makes IsRootFolder true.
        /// The favourites group is built without a parent, so it counts as root as well.
        /// </summary>
        private Guid _parentId;
        /// <summary>
        /// Group from the last refresh. FolderEditCommand and FolderDeleteCommand act on it, so
        /// they rely on a refresh having completed first.
        /// </summary>
        private CredentialGroup _group;
        /// <summary>
        /// Time of the last successful load. A refresh that is not forced is skipped within 15
        /// minutes of it. InitializeAsync sets it to DateTime.MinValue so the time check never
        /// skips the first load.
        /// </summary>
        private DateTime TimeStamp { get; set; }
        public override TabIndex Index => TabIndex.Home;
        /// <summary>
        /// Also true before any load, since _parentId starts at default.
        /// </summary>
        public bool IsRootFolder => _parentId == default;
        /// <summary>
        /// The trail without its top entry, whose text goes to RootName instead.
        /// OffscreenBreadcrumbs below holds the whole trail.
        /// </summary>
        public SmartObservableCollection<Breadcrumb> Breadcrumbs { get; } = new();
        public SmartObservableCollection<Breadcrumb> OffscreenBreadcrumbs { get; } = new();
        /// <summary>
        /// Text of the last breadcrumb, the top of the trail, set by LoadBreadcrumbs.
        /// </summary>
        [ObservableProperty] private string _rootName;
        [ObservableProperty] private SmartObservableCollection<CredentialGroup> _folders;
        [ObservableProperty] private SmartObservableCollection<Credential> _credentials;
        /// <summary>
        /// The list the view shows: an optional favourites entry, then the subgroups sorted by
        /// name, then the credentials sorted by name.
        /// </summary>
        [ObservableProperty] private SmartObservableCollection<FolderViewItemData> _items;


        private ICredentialGroupDataAccess CredentialGroupDataAccess { get; }
        private IAuthenticatedHttpClientProvider HttpClientProvider { get; }
        private IOfflineAccountAuthenticationService AccountAuthenticationService { get; }
        private ICredentialDataAccess CredentialDataAccess { get; }
        private IDialogService Dialog { get; }
        private IBrowserService BrowserService { get; }
        private ISettingsProvider Settings { get; }

        /// <summary>
        /// Stores the services and creates empty collections so bindings have something to read
        /// before the first load.
        /// </summary>
        public FolderViewModel(HistoryRouterStack<ViewModelBase> router,
            IOfflineAccountAuthenticationService accountAuthenticationService,
            ICredentialGroupDataAccess credentialGroupDataAccess,
            IAuthenticatedHttpClientProvider httpClientProvider,
            ICredentialDataAccess credentialDataAccess,
            IDialogService dialog, IBrowserService browserService, IToastService toastService, ISettingsProvider settings) : base(router, accountAuthenticationService, toastService)
        {
            Title = string.Empty;
            Folders = new SmartObservableCollection<CredentialGroup>();
            Credentials = new SmartObservableCollection<Credential>();
            Items = new SmartObservableCollection<FolderViewItemData>();

            this.AccountAuthenticationService = accountAuthenticationService;
            this.CredentialGroupDataAccess = credentialGroupDataAccess;
            this.HttpClientProvider = httpClientProvider;
            this.CredentialDataAccess = credentialDataAccess;
            this.Dialog = dialog;
            this.BrowserService = browserService;
            this.Settings = settings;
            bool isMobile = OperatingSystem.IsAndroid() || OperatingSystem.IsIOS();
            // On platforms other than Android and iOS a refresh button goes into the toolbar.
            if (!isMobile)
            {
                // The button's command calls RefreshCommand with its default reload of true, so it
                // bypasses the 15-minute cache.
                SpinnerButton refreshButton = new()
                {
                    Content = SuperSvgImageExtension.FromSvg("/Assets/Icons/PP_Mobile2_Icons_Reload.svg", "Icon", "NavBar"),
                    Command = new AsyncRelayCommand(async () => { await RefreshCommand(); })
                };
                refreshButton.Classes.Add("Flat");
                ToolbarContent = refreshButton;
            }
        }

        /// <summary>
        /// Passing reload through means a load that is not forced can be skipped if the last one
        /// was recent. RefreshCommand catches its own exceptions inside its try block.
        /// </summary>
        public override async void OnLoad(bool reload)
        {
            await RefreshCommand(reload);
        }

        /// <summary>
        /// Lets one refresh run at a time. Concurrent callers wait instead of interleaving their
        /// writes to Items and the folder fields.
        /// </summary>
        private SemaphoreSlim _refreshSemaphore = new(1);
        /// <summary>
        /// Builds Items for the current folder and then starts the breadcrumb load. The finally
        /// block releases the semaphore and clears IsBusy on every path out of the try, the early
        /// returns included, so the semaphore count stays balanced.
        /// </summary>
        public async Task RefreshCommand(bool reload = true)
        {
            try
            {
                await _refreshSemaphore.WaitAsync();

                if (!reload)
                {
                    // Example: after a load at 10:00, a refresh that is not forced at 10:10
                    // returns here, while one at 10:16 reloads.
                    if (TimeStamp.AddMinutes(15) > DateTime.Now)
                    {
                        return;
                    }
                }

                // Signed in offline there is no access token, but the folders come from the device.
                if (!this.AccountAuthenticationService.IsLoggedIn && !await ((IOfflineService)App.Current.Host.Services.GetService(typeof(IOfflineService))!).IsOfflineAsync())
                {
                    return;
                }

                // The trace is disposed, and so ended, when the try block is left.
                using var performanceTrace = PerformanceTrace.Start();

                IsBusy = true;
                List<FolderViewItemData> items = new();

                // Besides returning the group, LoadFolder updates _folderId, _parentId,
                // _folderName and Title.
                _group = await LoadFolder();

                // IsRootFolder is computed from _parentId, so bindings only learn of a change
                // through this explicit notification.
                OnPropertyChanged(nameof(IsRootFolder));
                // The favourites folder also has no parent. The id check stops it from listing a
                // favourites entry inside itself.
                if (IsRootFolder && _folderId != FavouriteGroupId)
                {
                    var favourites = await this.CredentialDataAccess.GetUserFavourites();
                    if (favourites.Count != 0)
                    {
                        items.Add(new FolderViewItemData
                        {
                            Id = FavouriteGroupId,
                            Name = LocalizableStrings.FolderView_Favourites,
                            Type = FolderViewItemType.Group
                        });
                    }
                }
                // Subgroups come before credentials, and each set is sorted by name. Data keeps
                // the original object so the item commands can get it back.
                items.AddRange(_group.Children.OrderBy(credentialGroup => credentialGroup.Name).Select(i => new FolderViewItemData
                {
                    Id = i.Id,
                    Name = i.Name,
                    Type = FolderViewItemType.Group,
                    Data = i
                }));
                items.AddRange(_group.Credentials.OrderBy(credential => credential.Name).Select(i => new FolderViewItemData
                {
                    Id = i.Id,
                    Name = i.Name,
                    Type = FolderViewItemType.Entry,
                    Data = i
                }));
                // Replaces the shown list with the newly built one.
                Items.Reset(items);
                // LoadBreadcrumbs is async void, so it is not awaited. The list and the timestamp
                // are set while the trail may still be loading.
                LoadBreadcrumbs();
                // Set only after the list is built, so a load that throws does not start a new
                // 15-minute window.
                TimeStamp = DateTime.Now;
            }
            catch (ReAuthenticationRequiredException reAuthEx)
            {
                await reAuthEx.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Warning);
                await ReAuthenticateAsync();
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Error);
            }
            finally
            {
                IsBusy = false;
                _refreshSemaphore.Release();
            }
        }

        /// <summary>
        /// Checks first whether the user may add a group under the open folder. If so, it opens the
        /// editor with a new group whose ParentId is that folder; if not, it shows an access-denied
        /// message.
        /// </summary>
        public async void FolderAddCommand()
        {
            try
            {
                IsBusy = true;

                if (await this.CredentialGroupDataAccess.CanUserAddGroup(_folderId))
                {
                    await this.Router.GoToAsync<FolderEditViewModel, CredentialGroup>(new CredentialGroup { ParentId = _folderId });
                }
                else
                {
                    await this.Dialog.ShowMessageBox(LocalizableStrings.FolderAdd_AccessDenied);
                }
            }
            catch (ReAuthenticationRequiredException reAuthEx)
            {
                await reAuthEx.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Error);
                await ReAuthenticateAsync();
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Error);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Does nothing for the root and for the favourites folder, because both count as root.
        /// Otherwise it opens the editor on the group loaded by the last refresh.
        /// </summary>
        public async Task FolderEditCommand()
        {
            try
            {
                if (IsRootFolder)
                {
                    //No-op
                    return;
                }

                IsBusy = true;

                await this.Router.GoToAsync<FolderEditViewModel, CredentialGroup>(_group);
            }
            catch (ReAuthenticationRequiredException reAuthEx)
            {
                await reAuthEx.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Warning);
                await ReAuthenticateAsync();
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Error);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Opens the editor for a subgroup taken from the list. A ReAuthenticationRequiredException
        /// here reaches only the general catch, so it is logged and reported without a
        /// re-authentication.
        /// </summary>
        public async Task SubfolderEditCommand(CredentialGroup group)
        {
            try
            {
                if (group == null)
                {
                    return;
                }

                await this.Router.GoToAsync<FolderEditViewModel, CredentialGroup>(group);
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Error);
            }
        }

        /// <summary>
        /// Navigates to a new view of the same folder id rather than reloading in place. After a
        /// load, the root is reopened by its real id.
        /// </summary>
        public async override void Refresh()
        {
            try
            {
                await this.Router.GoToAsync<FolderViewModel, Guid>(_folderId);
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Error);
            }
        }

        /// <summary>
        /// Does nothing for the root or the favourites folder. The prompt returns whether the user
        /// confirmed and a justification text, and that text is passed on to the delete.
        /// </summary>
        public async Task FolderDeleteCommand()
        {
            try
            {
                if (IsRootFolder)
                {
                    //No-op
                    return;
                }

                IsBusy = true;

                var (confirmed, justification) = await ShowDeleteFolderPrompt(_group);

                if (confirmed)
                {
                    await this.CredentialGroupDataAccess.DeleteCredentialGroup(_group.Id, justification);
                    // The open folder no longer exists after the delete, so the view leaves it
                    // for its parent, reloaded so that it no longer lists it.
                    this.Router.Back(true);
                }
            }
            catch (ReAuthenticationRequiredException reAuthEx)
            {
                await reAuthEx.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Warning);
                await ReAuthenticateAsync();
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Error);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Deletes a subgroup after confirmation and then runs a forced refresh so it drops out of
        /// Items. The refresh can take the semaphore because this method does not hold it.
        /// </summary>
        public async Task SubfolderDeleteCommand(CredentialGroup group)
        {
            try
            {
                IsBusy = true;
                if (group == null)
                {
                    return;
                }

                var (confirmed, justification) = await ShowDeleteFolderPrompt(group);

                if (confirmed)
                {
                    await this.CredentialGroupDataAccess.DeleteCredentialGroup(group.Id, justification);
                    await this.RefreshCommand();
                }
            }
            catch (ReAuthenticationRequiredException reAuthEx)
            {
                await reAuthEx.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Warning);
                await ReAuthenticateAsync();
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Error);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Puts the group name into the confirmation message. The dialog's answer and the entered
        /// justification are returned unchanged.
        /// </summary>
        private async Task<(bool confirmed, string justification)> ShowDeleteFolderPrompt(CredentialGroup group)
        {
            return await Dialog.ShowDeleteFolderDialog(string.Format(LocalizableStrings.FolderView_DeleteFolderConfirmMessage, group.Name), LocalizableStrings.FolderView_DeleteFolderConfirmTitle);
        }

        /// <summary>
        /// Same flow as FolderAddCommand, but for entries: a new Credential with GroupId set to the
        /// open folder goes to the credential editor.
        /// </summary>
        public async Task CredentialAddCommand()
        {
            try
            {
                IsBusy = true;

                if (await this.CredentialDataAccess.CanUserAddEntry(_folderId))
                {
                    await this.Router.GoToAsync<CredentialEditViewModel, Credential>(new Credential() { GroupId = _folderId });
                }
                else
                {
                    await this.Dialog.ShowMessageBox(LocalizableStrings.CredentialAdd_AccessDenied);
                }
            }
            catch (ReAuthenticationRequiredException reAuthEx)
            {
                await reAuthEx.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Error);
                await ReAuthenticateAsync();
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Error);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Null arguments are ignored, as in the other item commands.
        /// </summary>
        public async Task CredentialEditCommand(Credential credential)
        {
            try
            {
                if (credential == null)
                {
                    return;
                }

                await this.Router.GoToAsync<CredentialEditViewModel, Credential>(credential);
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Error);
            }
        }

        /// <summary>
        /// Unlike a folder delete, this one asks only for Ok or Cancel and sends no justification.
        /// On cancel the early return still runs the finally block, which clears IsBusy.
        /// </summary>
        public async Task CredentialDeleteCommand(Credential credential)
        {
            try
            {
                if (credential == null)
                {
                    return;
                }
                IsBusy = true;

                var result = await Dialog.ShowConfirmation(string.Format(LocalizableStrings.CredentialView_DeleteCredentialConfirmMessage, credential.Name), LocalizableStrings.CredentialView_DeleteCredentialConfirmTitle, LocalizableStrings.MessageBox_Ok, LocalizableStrings.MessageBox_Cancel);

                if (!result)
                {
                    return;
                }

                // A forced refresh follows the delete so the list no longer shows the credential.
                await this.CredentialDataAccess.DeleteCredential(credential.Id);

                await this.RefreshCommand();
            }
            catch (ReAuthenticationRequiredException ex)
            {
                await ex.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Warning);
                await ReAuthenticateAsync();
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Error);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Opens a subfolder by routing to a new FolderViewModel for its id. A null id is ignored.
        /// </summary>
        public async void NavigateToFolderCommand(Guid? group)
        {
            try
            {
                if (group == null)
                {
                    return;
                }

                await this.Router.GoToAsync<FolderViewModel, Guid>(group.Value);
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Error);
            }
        }

        /// <summary>
        /// Same route as NavigateToFolderCommand, fed by the ids held in the breadcrumbs.
        /// </summary>
        public async void NavigateToBreadcrumbCommand(Guid? id)
        {
            try
            {
                if (id == null)
                {
                    return;
                }

                await this.Router.GoToAsync<FolderViewModel, Guid>(id.Value);
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Error);
            }
        }

        /// <summary>
        /// Opens the read-only credential view, while CredentialEditCommand opens the editor.
        /// </summary>
        public async void NavigateToCredentialCommand(Credential credential)
        {
            try
            {
                if (credential == null)
                {
                    return;
                }

                await this.Router.GoToAsync<CredentialViewModel, Credential>(credential);
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Error);
            }
        }

        /// <summary>
        /// Does nothing and reports nothing when there is no top-level window or it has no
        /// clipboard.
        /// </summary>
        private async Task CopyToClipboard(string text)
        {
            var clipboard = App.Current.TopLevel?.Clipboard;
            if (clipboard != null)
            {
                await clipboard.SetTextAsync(text);
            }
        }

        /// <summary>
        /// A username that is empty or only whitespace is not copied. An info toast names the field
        /// instead, with 3 passed as its duration argument.
        /// </summary>
        public async Task CopyCredentialUsernameCommand(Credential credential)
        {
            if (credential == null)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(credential.Username))
            {
                ToastService.ToastInfo(
                    string.Format(
                        LocalizableStrings.FolderView_CannotCopyEmptyValue,
                        LocalizableStrings.CredentialModel_UsernameLabel),
                    3);
                return;
            }

            await CopyToClipboard(credential.Username);
        }

        /// <summary>
        /// Same checks as the username copy, applied to the URL.
        /// </summary>
        public async Task CopyCredentialUrlCommand(Credential credential)
        {
            if (credential == null)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(credential.Url))
            {
                ToastService.ToastInfo(
                    string.Format(
                        LocalizableStrings.FolderView_CannotCopyEmptyValue,
                        LocalizableStrings.CredentialModel_UrlLabel),
                    3);
                return;
            }

            await CopyToClipboard(credential.Url);
        }

        public async Task CopyCredentialTOTPCodeCommand(Credential credential)
        {
            if (credential == null)
            {
                return;
            }

            // The secret already on the credential is tried first, and the data access is called
            // only when it is empty. The result may be null, hence the null-conditional check
            // below. The fetch can need re-authentication, handled as for the password copy.
            var totp = Api.Data.SApi.Totp.FromCredential(credential);
            if (string.IsNullOrEmpty(totp.Secret))
            {
                try
                {
                    totp = await this.CredentialDataAccess.GetCredentialTotp(credential.Id);
                }
                catch (ReAuthenticationRequiredException reAuthEx)
                {
                    await reAuthEx.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Warning);
                    await ReAuthenticateAsync();
                    return;
                }
                catch (Exception ex)
                {
                    await ex.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Error);
                    return;
                }
            }

            // Reached with the credential's own secret or with the fetched one. The
            // null-conditional check covers a fetch that returned null.
            if (string.IsNullOrWhiteSpace(totp?.Secret))
            {
                ToastService.ToastInfo(
                    string.Format(
                        LocalizableStrings.FolderView_CannotCopyEmptyValue,
                        LocalizableStrings.CredentialModel_TOTPSecretLabel),
                    3);
                return;
            }

            // The code is worked out from the secret, digit count and period. Only the generated
            // code is copied to the clipboard, not the secret.
            TOTPGenerator.GenerateTOTPCode(
                totp.Secret, totp.Digits, totp.Period, out var code);

            await CopyToClipboard(code);
        }

        /// <summary>
        /// The password is fetched from the data access on each copy instead of being read from the
        /// credential object, so this path can also need re-authentication.
        /// </summary>
        public async Task CopyCredentialPasswordCommand(Credential credential)
        {
            if (credential == null)
            {
                return;
            }

            try
            {
                IsBusy = true;
                var password = await this.CredentialDataAccess.GetCredentialPassword(credential.Id);

                if (string.IsNullOrWhiteSpace(password))
                {
                    ToastService.ToastInfo(
                        string.Format(
                            LocalizableStrings.FolderView_CannotCopyEmptyValue,
                            LocalizableStrings.CredentialModel_PasswordLabel),
                        3);
                    return;
                }

                await CopyToClipboard(password);
            }
            catch (ReAuthenticationRequiredException reAuthEx)
            {
                await reAuthEx.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Warning);
                await ReAuthenticateAsync();
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Error);
            }
            finally
            {
                IsBusy = false;
            }
        }

        public async Task OpenCredentialUrlCommand(Credential credential)
        {
            // The null-conditional operator sends a null credential to the same empty-URL toast.
            if (string.IsNullOrWhiteSpace(credential?.Url))
            {
                ToastService.ToastInfo(LocalizableStrings.FolderView_CannotOpenEmptyUrl, 3);
                return;
            }

            try
            {
                await this.BrowserService.OpenAsync(credential.Url);
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Error);
            }
        }

        /// <summary>
        /// Builds the credential group's direct web app link from the settings and opens it in the
        /// browser.
        /// </summary>
        public async Task OpenFolderInWebAppCommand(CredentialGroup group)
        {
            // Returns early when group, or its Id, gives null. The captured id is not used after
            // this check.
            if (group?.Id is not { } id)
            {
                return;
            }

            try
            {
                var link = await group.GetDirectWebAppLink(Settings);
                await BrowserService.OpenAsync(link);
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Error);
            }
        }

        /// <summary>
        /// Same as OpenFolderInWebAppCommand, but builds the link for a credential.
        /// </summary>
        public async Task OpenCredentialInWebAppCommand(Credential credential)
        {
            if (credential?.Id is not { } id)
            {
                return;
            }

            try
            {
                var link = await credential.GetDirectWebAppLink(Settings);
                await BrowserService.OpenAsync(link);
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Error);
            }
        }

        /// <summary>
        /// Receives the folder id from navigation and completes without awaiting anything. A
        /// default Guid loads the root, and FavouriteGroupId loads favourites.
        /// </summary>
        public async Task InitializeAsync(Guid settings)
        {
            _folderId = settings;
            // Resets the cache so the first refresh of this view always reaches the load.
            TimeStamp = DateTime.MinValue;
        }

        /// <summary>
        /// Rebuilds the trail only when the breadcrumbs feature is enabled in settings. Called
        /// without await from RefreshCommand, it reads _folderName and _folderId as LoadFolder left
        /// them.
        /// </summary>
        public async void LoadBreadcrumbs()
        {
            try
            {
                if (await this.Settings.IsBreadcrumbsFeatureEnabledAsync())
                {
                    List<Breadcrumb> breadcrumbs = new List<Breadcrumb>();

                    if (IsRootFolder)
                    {
                        // The root needs no lookup, because its trail is just itself.
                        breadcrumbs.Add(new Breadcrumb(_folderName, _folderId));
                    }
                    else
                    {
                        // The helper builds the trail through the group data access and is given
                        // ReAuthenticateAsync to call.
                        breadcrumbs.AddRange(await Breadcrumb.GetBreadcrumbs(this.CredentialGroupDataAccess, ReAuthenticateAsync, _folderId));
                    }

                    // The trail runs from the current folder up, the root last. For Root > Work >
                    // Email it is [>, Email, >, Work, >, Root]: RootName is "Root" (its link goes
                    // to the top), Breadcrumbs holds the rest, which the bar lays out right to
                    // left, and OffscreenBreadcrumbs holds all of it. An empty trail makes Last()
                    // throw, which the catch below logs.
                    RootName = breadcrumbs.Last().Text;
                    Breadcrumbs.Reset(breadcrumbs.Take(breadcrumbs.Count - 1));
                    this.OffscreenBreadcrumbs.Clear();
                    this.OffscreenBreadcrumbs.AddRange(breadcrumbs);
                }
            }
            catch (Exception ex)
            {
                await ex.LogErrorAsync<FolderViewModel>(logLevel: LogLevel.Error);
            }
        }

        /// <summary>
        /// Picks one of three sources. The favourites id gives an in-memory group of the user's
        /// favourites, a default id gives the root group, and any other id gives that group. It
        /// then copies the result into the folder fields.
        /// </summary>
        private async Task<CredentialGroup> LoadFolder()
        {
            CredentialGroup folder;
            if (this._folderId == FavouriteGroupId)
            {
                folder = new CredentialGroup
                {
                    Id = FavouriteGroupId,
                    Name = LocalizableStrings.FolderView_Favourites,
                    Credentials = await this.CredentialDataAccess.GetUserFavourites()
                };
            }
            else
            {
                folder = this._folderId == default
                    ? await this.CredentialGroupDataAccess.GetRootCredentialGroup()
                    : await this.CredentialGroupDataAccess.GetCredentialGroup(_folderId);
            }

            // Taking the id from the loaded folder is what turns a default id into the root's real
            // id.
            _folderName = folder.Name;
            _parentId = folder.ParentId;
            _folderId = folder.Id;
            // Example: a root named Vault gets the title VAULT. The favourites folder counts as
            // root, so its title is upper-cased too.
            Title = IsRootFolder ? _folderName.ToUpperInvariant() : _folderName;
            return folder;
        }

        /// <summary>
        /// Runs a refresh that is not forced when the user comes back to this view. If the last
        /// load was less than 15 minutes ago the list stays as it is, and the base handler's answer
        /// is returned.
        /// </summary>
        public override async Task<bool> OnNavigateBack()
        {
            try
            {
                await RefreshCommand(reload: false);
            }
            catch (ReAuthenticationRequiredException reAuthEx)
            {
                await reAuthEx.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Warning);
                await this.ReAuthenticateAsync();
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Error);
            }

            return await base.OnNavigateBack();
        }

        /// <summary>
        /// Navigates without a folder id, so the target view keeps the default id and LoadFolder
        /// asks for the root group.
        /// </summary>
        public ICommand GoToTopCommand => new AsyncRelayCommand(async () =>
        {
            this.Router.GoTo<FolderViewModel>();
        });
    }
}
