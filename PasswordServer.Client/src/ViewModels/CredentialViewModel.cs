/*
 * Shows one stored credential read-only. InitializeAsync fetches the credential by id, copies its
 * fields into observable properties, starts TOTP generation and loads the breadcrumb trail. The
 * password is not loaded there: the copy and reveal commands fetch it from the data access layer
 * the first time they run and keep it in Password. A one-second System.Timers.Timer counts down
 * the TOTP period and regenerates the code near its end, moving each tick onto the UI thread.
 * Commands copy values to the clipboard, open links, navigate through the router, delete the
 * credential or list its attachments; failures are logged and reported, and
 * ReAuthenticationRequiredException also triggers ReAuthenticateAsync.
 */
using Avalonia.Input.Platform;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using PasswordServer.Client.Api.Data;
using PasswordServer.Client.Converters;
using PasswordServer.Client.DataAccess.Interfaces;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Helpers;
using PasswordServer.Client.Logging;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Resources;
using static PasswordServer.Client.Resources.Enums;
using PasswordServer.Client.Router;
using PasswordServer.Client.Services.Interfaces;
using PasswordServer.Client.ViewModels.Mixins;
using Prisavo.Client.Authentication;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;

namespace PasswordServer.Client.ViewModels
{
    public partial class CredentialViewModel : IndexedViewModelBase, IViewModel<Credential>, IDynamicWidthMixin, IBreadcrumbNavigationMixin
    {
        /// <summary>
        /// The one timer behind the TOTP countdown. The constructor creates it, SetTOTPTimer
        /// subscribes and starts it, and the tick handler stops it when the period is nearly over.
        /// </summary>
        private System.Timers.Timer SecondTimer;
        public override TabIndex Index => TabIndex.Home;
        public override bool SaveHistory => false;
        public SmartObservableCollection<Breadcrumb> Breadcrumbs { get; } = new();
        public SmartObservableCollection<Breadcrumb> OffscreenBreadcrumbs { get; } = new();
        public double MaxWidth => 700;
        /// <summary>
        /// A fixed run of eight bullets. It is not derived from the password, so its length says
        /// nothing about the real one.
        /// </summary>
        public string PasswordPlaceholder { get; } = "••••••••";

        [ObservableProperty]
        private Guid _groupId;
        [ObservableProperty]
        private string _username;
        [ObservableProperty]
        private string _password;
        [ObservableProperty]
        private string _notes;
        [ObservableProperty]
        private string _url;
        [ObservableProperty]
        private string _tags;
        /// <summary>
        /// Holds the code with a space after every group of three characters. CopyTOTPCodeCommand
        /// strips those spaces before copying.
        /// </summary>
        [ObservableProperty]
        private string _totpCode;
        [ObservableProperty]
        private string _totpSecret;
        [ObservableProperty]
        private int _totpDigits;
        [ObservableProperty]
        private int _totpPeriod;
        /// <summary>
        /// Whole seconds left in the current TOTP period. SetTOTPTimer sets it from the expiry and
        /// each tick lowers it by one.
        /// </summary>
        [ObservableProperty]
        private int _totpTimer;
        [ObservableProperty]
        private string _totpIssuer;
        [ObservableProperty]
        private bool _passwordRevealed;
        [ObservableProperty]
        private SmartObservableCollection<CustomField> _customFields;
        [ObservableProperty]
        private double _itemWidth;
        [ObservableProperty]
        private double _minWidth;
        [ObservableProperty]
        private Thickness _sectionMargin;
        [ObservableProperty]
        private Thickness _sectionCornerRadius;
        [ObservableProperty]
        private string _rootName;
        [ObservableProperty]
        private string _webAppLink;

        /// <summary>
        /// Set by InitializeAsync and null before it runs. EditCommand and
        /// NavigateToBreadcrumbCommand allow for null; the other commands read _credential.Id
        /// directly.
        /// </summary>
        private Credential _credential;
        private ICredentialDataAccess CredentialDataAccess { get; }
        private ICredentialGroupDataAccess CredentialGroupDataAccess { get; }
        private IAttachmentsDataAccess AttachmentsDataAccess { get; }
        private IDialogService Dialog { get; }
        private IBrowserService BrowserService { get; }
        private ISettingsProvider SettingsProvider { get; }

        public CredentialViewModel(
            HistoryRouterStack<ViewModelBase> router,
            IOfflineAccountAuthenticationService accountProvider,
            ICredentialDataAccess credentialDataAccess,
            ICredentialGroupDataAccess credentialGroupDataAccess,
            IDialogService dialog,
            IBrowserService browserService,
            IToastService toastService,
            ISettingsProvider settingsProvider,
            IAttachmentsDataAccess attachmentsDataAccess) :
            base(router, accountProvider, toastService)
        {
            CredentialDataAccess = credentialDataAccess;
            CredentialGroupDataAccess = credentialGroupDataAccess;
            AttachmentsDataAccess = attachmentsDataAccess;
            Dialog = dialog;
            BrowserService = browserService;
            SettingsProvider = settingsProvider;
            // A 1000 ms interval, but the timer is not started here. SetTOTPTimer starts it, and
            // only when the credential has a TOTP secret.
            SecondTimer = new System.Timers.Timer(1000);
            Title = LocalizableStrings.CredentialView_Title;
            CustomFields = new SmartObservableCollection<CustomField>();
            PasswordRevealed = false;
            MinWidth = 250;
            ((IDynamicWidthMixin)this).WireWidthUpdate();
        }

        /// <summary>
        /// Reloads by navigating the router to a CredentialViewModel for the current credential
        /// instead of resetting fields in place. It is async void, so no caller can await it, and
        /// exceptions must be caught and reported here.
        /// </summary>
        public override async void Refresh()
        {
            try
            {
                await this.Router.GoToAsync<CredentialViewModel, Credential>(_credential);
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<CredentialViewModel>();
            }
        }

        /// <summary>
        /// Does nothing when there is no top-level window or it has no clipboard. The text is
        /// passed on unchanged, even when it is null.
        /// </summary>
        private async Task CopyToClipboard(string? text)
        {
            if (App.Current.TopLevel?.Clipboard is { } clipboard)
            {
                await clipboard.SetTextAsync(text);
            }
        }

        public async Task CopyUsernameCommand()
        {
            await CopyToClipboard(Username);
        }

        public async Task CopyUrlCommand()
        {
            await CopyToClipboard(Url);
        }

        public async Task CopyTOTPCodeCommand()
        {
            // Splitting on spaces and joining with nothing removes the grouping. "123 456 " splits
            // into "123", "456" and "", which join back to "123456".
            string clipBoardText = string.Join("", TotpCode.Split(" ", StringSplitOptions.None));
            await CopyToClipboard(clipBoardText);
        }

        public async Task CopyPasswordCommand()
        {
            // The password is fetched lazily and cached in the Password property, so later copies
            // skip the server call. If the fetch fails, Password stays empty and the copy below
            // still runs with that value.
            if (string.IsNullOrWhiteSpace(Password))
            {
                try
                {
                    // The busy text is swapped only for this fetch. The finally block restores the
                    // default text and clears IsBusy whether or not the fetch succeeded.
                    BusyText = LocalizableStrings.CredentialView_FetchingPasswordBusyIndicatorText;
                    IsBusy = true;
                    Password = await CredentialDataAccess.GetCredentialPassword(_credential.Id);
                }
                catch (Exceptions.ReAuthenticationRequiredException ex)
                {
                    // An expired session is logged as a warning rather than an error, and then the
                    // user is asked to sign in again.
                    await ex.LogAndReportErrorAsync<CredentialViewModel>(logLevel: LogLevel.Warning);
                    await ReAuthenticateAsync();
                }
                catch (Exception ex)
                {
                    await ex.LogAndReportErrorAsync<CredentialViewModel>();
                }
                finally
                {
                    IsBusy = false;
                    BusyText = LocalizableStrings.MainView_BusyIndicatorText;
                }
            }

            await CopyToClipboard(Password);
        }

        public async Task RevealPasswordCommand()
        {
            // Uses the same lazy fetch as CopyPasswordCommand. The toggle below runs even when the
            // fetch failed, which leaves an empty password revealed.
            if (string.IsNullOrWhiteSpace(Password))
            {
                try
                {
                    BusyText = LocalizableStrings.CredentialView_FetchingPasswordBusyIndicatorText;
                    IsBusy = true;
                    Password = await CredentialDataAccess.GetCredentialPassword(_credential.Id);
                }
                catch (Exceptions.ReAuthenticationRequiredException ex)
                {
                    await ex.LogAndReportErrorAsync<CredentialViewModel>(logLevel: LogLevel.Warning);
                    await ReAuthenticateAsync();
                }
                catch (Exception ex)
                {
                    await ex.LogAndReportErrorAsync<CredentialViewModel>();
                }
                finally
                {
                    IsBusy = false;
                    BusyText = LocalizableStrings.MainView_BusyIndicatorText;
                }
            }

            PasswordRevealed = !PasswordRevealed;
            OnPropertyChanged(nameof(PasswordRevealed));
        }

        public async Task OpenUrlCommand()
        {
            // An empty or whitespace-only URL returns without opening anything or reporting an
            // error.
            if (string.IsNullOrWhiteSpace(Url))
            {
                return;
            }

            try
            {
                await BrowserService.OpenAsync(Url);
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<CredentialViewModel>();
            }
        }

        public async Task CopyWebAppLinkCommand()
        {
            await CopyToClipboard(WebAppLink);
        }

        public async Task OpenWebAppLinkCommand()
        {
            // Uses the same empty-value guard as OpenUrlCommand, applied to the link that
            // InitializeAsync built from the settings.
            if (string.IsNullOrWhiteSpace(WebAppLink))
            {
                return;
            }

            try
            {
                await BrowserService.OpenAsync(WebAppLink);
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<CredentialViewModel>();
            }
        }

        public async Task EditCommand()
        {
            // Editing before InitializeAsync has set _credential is ignored instead of passing
            // null to the edit view.
            if (_credential is null)
            {
                return;
            }

            await this.Router.GoToAsync<CredentialEditViewModel, Credential>(_credential);
        }

        public async Task DeleteCommand()
        {
            try
            {
                // IsBusy is set before the confirmation dialog opens, so the indicator covers both
                // the dialog and the delete call. If the user cancels, the finally block clears
                // it.
                IsBusy = true;

                // The confirmation text is formatted with Title, which InitializeAsync sets to the
                // credential's name.
                bool result = await Dialog.ShowConfirmation(string.Format(LocalizableStrings.CredentialView_DeleteCredentialConfirmMessage, Title), LocalizableStrings.CredentialView_DeleteCredentialConfirmTitle, LocalizableStrings.MessageBox_Ok, LocalizableStrings.MessageBox_Cancel);
                if (!result)
                {
                    return;
                }

                await CredentialDataAccess.DeleteCredential(_credential.Id);
                // Back leaves the deleted credential's view and reloads the one it returns to.
                this.Router.Back(reload: true);
            }
            catch (Exceptions.ReAuthenticationRequiredException ex)
            {
                await ex.LogAndReportErrorAsync<CredentialViewModel>(logLevel: LogLevel.Warning);
                await ReAuthenticateAsync();
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<CredentialViewModel>();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// The getter builds a new AsyncRelayCommand on every read. Attachments are fetched only
        /// while the credential's list is empty and are then kept on the credential. A credential
        /// with no attachments is therefore fetched again each time.
        /// </summary>
        public ICommand ViewAttachmentsCommand => new AsyncRelayCommand(async () =>
        {
            try
            {
                IsBusy = true;
                if (_credential.Attachments.Count == 0)
                {
                    _credential.Attachments = await AttachmentsDataAccess.GetAttachments(_credential.Id);
                }
            }
            catch (Exceptions.ReAuthenticationRequiredException ex)
            {
                await ex.LogAndReportErrorAsync<CredentialViewModel>(logLevel: LogLevel.Warning);
                await ReAuthenticateAsync();
                // Returning here skips the attachment dialog after a failed fetch. The finally
                // block still clears IsBusy first.
                return;
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<CredentialViewModel>();
                return;
            }
            finally
            {
                IsBusy = false;
            }

            // This is reached only if the fetch did not fail. The finally block has already
            // cleared IsBusy either way.
            await Dialog.ShowAttachmentListDialog(_credential.Id, _credential.Attachments, isEditable: false);
        });

        public ICommand GoToTopCommand
        {
            get => new AsyncRelayCommand(async () =>
            {
                // Goes to the folder view with no parameter. The lambda contains no await, so it
                // finishes synchronously.
                this.Router.GoTo<FolderViewModel>();
            });
        }

        /// <summary>
        /// A null id is ignored. The id of the shown credential navigates back to this credential,
        /// and any other id is treated as a folder id. Being async void, it catches and reports its
        /// own exceptions.
        /// </summary>
        public async void NavigateToBreadcrumbCommand(Guid? id)
        {
            try
            {
                if (!id.HasValue)
                {
                    return;
                }

                if (id == _credential?.Id)
                {
                    await this.Router.GoToAsync<CredentialViewModel, Credential>(_credential);
                    return;
                }
                await this.Router.GoToAsync<FolderViewModel, Guid>(id.Value);
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<CredentialViewModel>();
            }
        }

        /// <summary>
        /// On the first load, InitializeAsync loads the breadcrumbs itself. Only a reload with a
        /// known group fetches them again here.
        /// </summary>
        public override void OnLoad(bool reload)
        {
            // Doesn't make sense to refetch breadcrumbs when this is the first time we're loading
            if (GroupId == Guid.Empty || !reload)
            {
                return;
            }

            LoadBreadcrumbs();
        }

        /// <summary>
        /// Loads nothing unless the settings enable the breadcrumbs feature. The trail is ordered
        /// with the root last. For [A, B, Root], RootName becomes "Root", Breadcrumbs gets [A, B],
        /// and OffscreenBreadcrumbs gets the full [A, B, Root].
        /// </summary>
        public async void LoadBreadcrumbs()
        {
            try
            {
                bool success = await SettingsProvider.IsBreadcrumbsFeatureEnabledAsync();

                if (success)
                {
                    List<Breadcrumb> breadcrumbs = new();
                    if (GroupId != Guid.Empty)
                    {
                        breadcrumbs.AddRange(await Breadcrumb.GetBreadcrumbs(CredentialGroupDataAccess, ReAuthenticateAsync, GroupId, true));
                    }

                    // With an empty GroupId, or offline (no path info there), there is no trail to
                    // show.
                    if (breadcrumbs.Count == 0)
                    {
                        return;
                    }

                    // The last crumb is the root and becomes RootName.
                    RootName = breadcrumbs.Last().Text;
                    Breadcrumbs.Reset(breadcrumbs.Take(breadcrumbs.Count - 1));
                    OffscreenBreadcrumbs.Clear();
                    OffscreenBreadcrumbs.AddRange(breadcrumbs);
                }
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<CredentialViewModel>();
            }
        }

        /// <summary>
        /// Only settings.Id is used, and the full credential is fetched fresh from the data access
        /// layer. TotpCode and TotpTimer are reset first, so a credential without a secret shows no
        /// code from an earlier one.
        /// </summary>
        public async Task InitializeAsync(Credential settings)
        {
            using IDisposable _ = PerformanceTrace.Start();

            _credential = await CredentialDataAccess.GetCredential(settings.Id);
            Username = _credential.Username;
            Notes = _credential.Notes;
            GroupId = _credential.GroupId;
            Url = _credential.Url;
            Title = _credential.Name;
            TotpCode = "";
            TotpTimer = 0;
            TotpSecret = _credential.TOTPSecret;
            TotpDigits = _credential.TOTPDigits;
            TotpPeriod = _credential.TOTPPeriod;
            TotpIssuer = _credential.TOTPIssuer;
            WebAppLink = await _credential.GetDirectWebAppLink(SettingsProvider);

            // Tags is written only when the credential has tags, as names joined by ", ";
            // otherwise it keeps its previous value.
            if (_credential.Tags.Any())
            {
                Tags = string.Join(", ", _credential.Tags.Select(t => t.Name));
            }

            // Appends to the collection the constructor created, without clearing it first. Each
            // key/value pair becomes one CustomField.
            CustomFields.AddRange(_credential.CustomUserFields.Select(kvp => new CustomField(kvp.Key, kvp.Value)));
            SetTOTPCode();
            LoadBreadcrumbs();
        }

        private void SetTOTPCode()
        {
            // Only space characters are trimmed, so a secret made only of spaces counts as absent
            // and leaves the code empty.
            if (TotpSecret is not null && TotpSecret.Trim(' ') != "")
            {
                // Returns the moment the current code expires and hands the code back through the
                // out parameter. Both are needed for the display and for the countdown.
                DateTime expiry = TOTPGenerator.GenerateTOTPCode(
                    TotpSecret,
                    TotpDigits,
                    TotpPeriod,
                    out string code);

                // separate the code into segments: 123456 => 123 456
                const string segmentPattern = @".{3}";
                // Adds a space after each complete group of three characters. "123456" becomes
                // "123 456 " with a trailing space, and "12345678" becomes "123 456 78".
                TotpCode = Regex.Replace(code, segmentPattern, "$0 ");
                OnPropertyChanged(nameof(TotpCode));
                SetTOTPTimer(expiry, TotpPeriod);
            }
        }

        private void SetTOTPTimer(DateTime expiry, int period)
        {
            // Removing the handler before adding it keeps exactly one subscription, however many
            // times regeneration calls this method.
            SecondTimer.Elapsed -= TOTPTimerTickEvent; // Unsubscribe to prevent Multiple Subscription
            SecondTimer.Elapsed += TOTPTimerTickEvent; // Subscribe
            SecondTimer.Interval = 1000;
            SecondTimer.AutoReset = true;
            // Seconds left in the current period, truncated, across midnight too. For example, an
            // expiry of 10:00:30.0 at 10:00:12.4 gives 17.6, which becomes 17.
            TotpTimer = (int)(expiry - DateTime.Now).TotalSeconds;
            OnPropertyChanged(nameof(TotpTimer));
            // Start here, and Stop in the tick handler, pair up so the timer runs once per period.
            SecondTimer.Start();
        }

        /// <summary>
        /// Each tick counts down one second. Near the end of the period it stops the timer and
        /// regenerates the code, which starts a fresh countdown from the new expiry.
        /// </summary>
        private void TOTPTimerTickEvent(object myObject, ElapsedEventArgs myEventArgs)
        {
            // The tick runs on a thread-pool thread because no SynchronizingObject is set, so it is
            // handled again on the UI thread, where the bound properties change.
            if (!Dispatcher.UIThread.CheckAccess())
            {
                // Queues the same call on the UI thread and returns. The requeued call then passes
                // the thread check and runs the logic below.
                Dispatcher.UIThread.Post(() => TOTPTimerTickEvent(myObject, myEventArgs));
                return;
            }

            // The code is regenerated once two seconds or fewer remain, not at zero.
            if (TotpTimer <= 2)
            {
                SecondTimer.Stop();
                // SetTOTPCode builds a new code and calls SetTOTPTimer, which recomputes TotpTimer
                // from the new expiry and restarts the timer.
                SetTOTPCode();
            }
            else
            {
                // Lowers the count by one per tick, for example from 17 to 16. This goes on until
                // the count reaches 2.
                TotpTimer--;
                OnPropertyChanged(nameof(TotpTimer));
            }
        }
    }
}
