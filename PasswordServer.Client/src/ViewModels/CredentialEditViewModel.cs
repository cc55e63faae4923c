/*
 * Edits one credential: InitializeAsync copies a stored or new Credential into observable
 * properties bound by the view, and SaveCommand copies them back and adds or updates it through
 * the credential data access before routing back with a reload. OnPropertyChanged ties the shared
 * state together: a change to any edited property sets IsDirty, which OnNavigateBack uses to ask
 * before leaving, and a change to a TOTP input rebuilds the displayed code. A one-second timer
 * counts down the code's remaining seconds and, near the end, builds a new code and restarts
 * itself. Other commands copy fields to the clipboard, manage custom fields and attachments
 * through dialogs, and show a breadcrumb trail for the credential's group.
 */
using Avalonia.Input.Platform;
using Avalonia;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.ComponentModel;
using PasswordServer.Client.Api.Data;
using PasswordServer.Client.DataAccess.Interfaces;
using PasswordServer.Client.Exceptions;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Helpers;
using PasswordServer.Client.MarkupExtensions;
using PasswordServer.Client.Router;
using PasswordServer.Client.Services.Interfaces;
using PasswordServer.Client.ViewModels.Mixins;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Platform.Storage;
using PasswordServer.Client.Controls;
using PasswordServer.Client.Converters;
using PasswordServer.Client.Logging;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Resources;
using static PasswordServer.Client.Resources.Enums;
using Microsoft.Extensions.Logging;
using Prisavo.Client.Authentication;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;
using System.Windows.Input;
using DialogHostAvalonia;

namespace PasswordServer.Client.ViewModels
{
    public partial class CredentialEditViewModel : IndexedViewModelBase, IViewModel<Credential>, IDynamicWidthMixin, IBreadcrumbNavigationMixin
    {
        /// <summary>
        /// The credential being edited; it is null until InitializeAsync runs. An Id of Guid.Empty
        /// marks a credential that does not exist yet, which decides add versus update on save and
        /// whether OnLoad does anything.
        /// </summary>
        private Credential _credential;
        public override TabIndex Index => TabIndex.Home;
        public override bool SaveHistory => false;
        public double MaxWidth => 700;
        private IDialogService Dialogs { get; }
        /// <summary>
        /// Drives the TOTP countdown at one tick per second; ResetTOTPCode stops it, the tick
        /// handler stops it near expiry, and only SetTOTPTimer starts it again.
        /// </summary>
        private Timer SecondTimer;
        /// <summary>
        /// Set by OnPropertyChanged and by the custom-field commands, and cleared at the end of
        /// InitializeAsync so that loading values does not count as an edit.
        /// </summary>
        private bool IsDirty { get; set; }

        private ICredentialDataAccess CredentialDataAccess { get; }
        private ICredentialGroupDataAccess CredentialGroupDataAccess { get; }
        private IAttachmentsDataAccess AttachmentsDataAccess { get; }

        private ISettingsProvider SettingsProvider { get; }

        /// <summary>
        /// Runs after each property change raised on this view model. A null or empty property name
        /// stands for all properties, so it is treated like a change to the TOTP inputs and the
        /// code is rebuilt.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // The TOTP code depends on the secret, digits and period, so a change to any of them
            // stops the countdown and builds a new code.
            switch (e.PropertyName)
            {
                case null:
                case "":
                case nameof(TotpSecret):
                case nameof(TotpDigits):
                case nameof(TotpPeriod):
                    ResetTOTPCode();
                    break;
            }

            // The listed properties are display or layout state that the timer, the reveal toggles
            // and the layout code change on their own. Every other property, including a null or
            // empty name, counts as a user edit. Because TotpCode and TotpTimer are listed, the
            // notifications raised from ResetTOTPCode do not mark the form dirty.
            switch (e.PropertyName)
            {
                case nameof(TotpTimer):
                case nameof(TotpCode):
                case nameof(PasswordRevealed):
                case nameof(TotpRevealed):
                case nameof(RootName):
                case nameof(ItemWidth):
                case nameof(SectionMargin):
                case nameof(SectionCornerRadius):
                    break;
                default:
                    IsDirty = true;
                    break;
            }
        }

        [ObservableProperty] private Guid _groupId;
        [ObservableProperty] private string _name;
        [ObservableProperty] private string _username;
        [ObservableProperty] private string _password;
        [ObservableProperty] private bool _passwordRevealed;
        [ObservableProperty] private string _url;
        [ObservableProperty] private string _notes;
        [ObservableProperty] private string _tags;
        [ObservableProperty] private string _totpSecret;
        [ObservableProperty] private bool _totpRevealed;
        [ObservableProperty] private int _totpDigits;
        [ObservableProperty] private int _totpPeriod;
        [ObservableProperty] private string _totpIssuer;
        [ObservableProperty] private int _totpTimer;
        [ObservableProperty] private string _totpCode;
        [ObservableProperty] private SmartObservableCollection<CustomField> _customFields;
        [ObservableProperty] private SmartObservableCollection<Attachment> _attachments;
        [ObservableProperty] private double _itemWidth;
        [ObservableProperty] private double _minWidth;
        [ObservableProperty] private Thickness _sectionMargin;
        [ObservableProperty] private Thickness _sectionCornerRadius;
        [ObservableProperty] private string _rootName;
        [ObservableProperty] private bool _isTotpSupported;

        public SmartObservableCollection<Breadcrumb> Breadcrumbs { get; } = new();
        public SmartObservableCollection<Breadcrumb> OffscreenBreadcrumbs { get; } = new();

        public CredentialEditViewModel(
            HistoryRouterStack<ViewModelBase> router,
            IOfflineAccountAuthenticationService accountProvider,
            IDialogService dialogs,
            ICredentialDataAccess credentialDataAccess,
            IToastService toastService,
            ICredentialGroupDataAccess credentialGroupDataAccess,
            ISettingsProvider settingsProvider,
            IAttachmentsDataAccess attachmentsDataAccess) : base(router, accountProvider, toastService)
        {
            Dialogs = dialogs;
            CredentialDataAccess = credentialDataAccess;
            CredentialGroupDataAccess = credentialGroupDataAccess;
            AttachmentsDataAccess = attachmentsDataAccess;
            SettingsProvider = settingsProvider;
            // The interval is one second; the timer is not started here and has no handler until
            // SetTOTPTimer runs.
            SecondTimer = new Timer(1000);
            CustomFields = new SmartObservableCollection<CustomField>();
            Title = LocalizableStrings.CredentialEditView_Title;
            IsDirty = false;
            MinWidth = 250;
            ((IDynamicWidthMixin)this).WireWidthUpdate();

            // The toolbar button keeps the command instance read from SaveCommand at this point,
            // since the property builds a new command on each read.
            SpinnerButton saveButton = new SpinnerButton
            {
                Content = SuperSvgImageExtension.FromSvg("/Assets/Icons/PP_Mobile2_Icons_Save.svg", ["Icon", "NavBar"]),
                Classes = { "Flat" },
                Command = SaveCommand
            };
            ToolbarContent = saveButton;
        }

        private async Task CopyToClipboard(string text)
        {
            // Without a top-level window or a clipboard the copy does nothing and no error is
            // raised.
            if (App.Current.TopLevel is not null && App.Current.TopLevel.Clipboard is not null)
                await App.Current.TopLevel.Clipboard.SetTextAsync(text);
        }

        public async Task CopyNameCommand()
        {
            await CopyToClipboard(Name);
        }

        public async Task CopyUsernameCommand()
        {
            await CopyToClipboard(Username);
        }

        public async Task CopyUrlCommand()
        {
            await CopyToClipboard(Url);
        }

        public async Task CopyPasswordCommand()
        {
            await CopyToClipboard(Password);
        }

        public async Task CopyTOTPCodeCommand()
        {
            // The displayed code is grouped with spaces, so they are removed before copying: "123
            // 456 " becomes "123456".
            await CopyToClipboard(string.Join("", TotpCode.Split(" ")));
        }

        /// <summary>
        /// Attachments are fetched only when the local list is empty, then passed to the list
        /// dialog with a flag that is true only when online. After the dialog closes, the list is
        /// fetched again when online so it shows changes made in the dialog. Any failure is logged
        /// and shown in a message box.
        /// </summary>
        public ICommand ViewAttachmentsCommand => new AsyncRelayCommand(async () =>
        {
            try
            {
                if (Attachments.Count <= 0)
                    Attachments.Reset(await AttachmentsDataAccess.GetAttachments(_credential.Id));

                await Dialogs.ShowAttachmentListDialog(_credential.Id, Attachments, !IsOffline);

                if (!IsOffline)
                {
                    Attachments.Reset(await AttachmentsDataAccess.GetAttachments(_credential.Id));
                }
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<CredentialEditViewModel>();
                await Dialogs.ShowMessageBox(
                    ex.Message,
                    LocalizableStrings.MessageBox_Title,
                    LocalizableStrings.MessageBox_Ok,
                    LocalizableStrings.MessageBox_Cancel);
            }
        });
        

            /// <summary>
            /// Toggles the password and keeps the two secrets from being shown together: revealing
            /// one hides the other, while hiding one leaves the other as it is.
            /// </summary>
            public async Task RevealPasswordCommand()
            {
                PasswordRevealed = !PasswordRevealed;
                if (PasswordRevealed)
                    TotpRevealed = false;
            }

            public async Task RevealTotpCommand()
            {
                TotpRevealed = !TotpRevealed;
                if (TotpRevealed)
                    PasswordRevealed = false;
            }

            /// <summary>
            /// Builds the stored form from the current field values: a new Credential when the Id
            /// is empty, otherwise the loaded one is changed in place.
            /// </summary>
            public ICommand SaveCommand => new AsyncRelayCommand(async () =>
            {
                try
                {
                    IsBusy = true;
                    var isAdd = _credential.Id == Guid.Empty;
                    var cred = isAdd ? new Credential() : _credential;

                    cred.GroupId = GroupId;
                    cred.Name = Name;
                    cred.Username = Username;
                    // Tags are comma separated and trimmed, so "work, home" gives two tags, "work"
                    // and "home"; a null or whitespace value clears them.
                    cred.Tags = string.IsNullOrWhiteSpace(Tags)
                        ? new List<Tag>()
                        : Tags.Split(',').Select(t => new Tag() { Name = t.Trim() }).ToList();
                    // An empty password field leaves the credential's existing password as it is,
                    // so an update does not wipe it when the field was not filled.
                    if (!string.IsNullOrEmpty(Password))
                        cred.Password = Password;
                    cred.Url = Url;
                    cred.Notes = Notes;
                    // Keys are the field names, so two custom fields with the same name make
                    // ToDictionary throw; that lands in the general catch below and is shown as an
                    // error.
                    cred.CustomUserFields = CustomFields.ToDictionary(f => f.Name, f => f.Value);
                    cred.TOTPSecret = TotpSecret;
                    cred.TOTPDigits = TotpDigits;
                    cred.TOTPPeriod = TotpPeriod;
                    cred.TOTPIssuer = TotpIssuer;

                    if (isAdd)
                        await CredentialDataAccess.AddCredential(cred);
                    else
                        await CredentialDataAccess.UpdateCredential(cred);

                    ToastService.ToastSuccess(LocalizableStrings.CredentialEditView_EntrySaved);
                    // Leaving the view happens only after the add or update succeeds; the view it
                    // returns to reloads, so it shows the change.
                    Router.Back(reload: true);
                }
                catch (ReAuthenticationRequiredException ex)
                {
                    // An expired sign-in is logged as a warning and leads to re-authentication
                    // instead of an error box; the values stay in the form's properties.
                    await ex.LogAndReportErrorAsync<CredentialEditViewModel>(logLevel: LogLevel.Warning);
                    await ReAuthenticateAsync();
                }
                catch (Exception ex)
                {
                    await ex.LogAndReportErrorAsync<CredentialEditViewModel>();
                    await Dialogs.ShowMessageBox(
                        ex.Message,
                        LocalizableStrings.MessageBox_Title_Error,
                        LocalizableStrings.MessageBox_Ok,
                        LocalizableStrings.MessageBox_Cancel);
                }
                finally
                {
                    // Runs on success and on every failure path, so the busy state does not stay
                    // on.
                    IsBusy = false;
                }
            });
            
            /// <summary>
            /// Stops any running countdown before a new code is built, so the old countdown ends
            /// before the new one starts.
            /// </summary>
            private void ResetTOTPCode()
            {
                if (SecondTimer.Enabled)
                {
                    SecondTimer.Stop();
                }

                if (!SetTOTPCode())
                {
                    // Without a usable secret or period, a zero placeholder is shown in the same
                    // three-digit grouping and the countdown reads zero: six digits give "000 000
                    // ".
                    TotpCode = System.Text.RegularExpressions.Regex.Replace("".PadRight(TotpDigits, '0'), ".{3}", "$0 ");
                    TotpTimer = 0;
                    OnPropertyChanged(nameof(TotpCode));
                    OnPropertyChanged(nameof(TotpTimer));
                }
            }
            
            private bool SetTOTPCode()
            {
                // A code is built only for a non-blank secret and a nonzero period; otherwise
                // false tells the caller to show the placeholder. Trim(' ') removes only spaces.
                if (TotpSecret != null && TotpSecret.Trim(' ') != "" && TotpPeriod != 0)
                {
                    DateTime expiry;
                    string code;
                    // The generator returns the code's expiry time and passes the code through the
                    // out argument. The code is split into groups of three for display, so
                    // "123456" becomes "123 456 ".
                    expiry = TOTPGenerator.GenerateTOTPCode(TotpSecret, TotpDigits, TotpPeriod, out code);
                    TotpCode = System.Text.RegularExpressions.Regex.Replace(code, ".{3}", "$0 ");
                    OnPropertyChanged(nameof(TotpCode));

                    SetTOTPTimer(expiry, TotpPeriod);

                    return true;
                }
                else
                {
                    return false;
                }
            }

            private void SetTOTPTimer(DateTime expiry, int period)
            {
                // Removing the handler before adding it keeps exactly one subscription however
                // often a new code is built. Otherwise each call would add another, and each tick
                // would count down once per subscription.
                SecondTimer.Elapsed -= TOTPTimerTickEvent;
                SecondTimer.Elapsed += TOTPTimerTickEvent;
                SecondTimer.Interval = 1000;
                SecondTimer.AutoReset = true;
                // The whole time is compared, so a period ending after midnight counts too, and the
                // result is truncated: an expiry of 12:00:30 at 12:00:05.4 gives 24 seconds.
                TotpTimer = (int)(expiry - DateTime.Now).TotalSeconds;
                OnPropertyChanged(nameof(TotpTimer));
                SecondTimer.Start();
            }

            private void TOTPTimerTickEvent(Object myObject, EventArgs myEventArgs)
            {
                // The timer ticks on a thread-pool thread, so the tick is handled again on the UI
                // thread, where the shared state and the bound properties change.
                if (!Dispatcher.UIThread.CheckAccess())
                {
                    Dispatcher.UIThread.Post(() => TOTPTimerTickEvent(myObject, myEventArgs));
                    return;
                }

                // With two or fewer seconds left, the countdown stops and a new code is built.
                // SetTOTPCode restarts the timer with the new expiry, and if the secret is now
                // blank the timer stays stopped. Otherwise one second is taken off, so from 24 it
                // takes 22 ticks to reach 2.
                if (TotpTimer <= 2)
                {
                    SecondTimer.Stop();
                    SetTOTPCode();
                }
                else
                {
                    TotpTimer--;
                    OnPropertyChanged(nameof(TotpTimer));
                }
            }

            /// <summary>
            /// Only a reload of an existing credential refreshes the breadcrumb trail; a first
            /// display or a new credential keeps what InitializeAsync set up.
            /// </summary>
            public override async void OnLoad(bool reload)
            {
                if (_credential.Id == Guid.Empty || reload == false)
                    return;

                LoadBreadcrumbs();
            }

            /// <summary>
            /// Runs as async void, so callers do not wait for it and it can finish after them;
            /// every failure is caught and logged here because none can reach a caller.
            /// </summary>
            public async void LoadBreadcrumbs()
            {
                try
                {
                    if (await SettingsProvider.IsBreadcrumbsFeatureEnabledAsync())
                    {
                        var breadcrumbs = new List<Breadcrumb>();

                        if (GroupId != Guid.Empty)
                        breadcrumbs.AddRange(
                            await Breadcrumb.GetBreadcrumbs(
                                CredentialGroupDataAccess,
                                ReAuthenticateAsync,
                                GroupId,
                                true));
                        // With an empty GroupId, or offline (no path info there), there is no
                        // trail to show.
                        if (breadcrumbs.Count == 0)
                        {
                            return;
                        }

                        // The last crumb becomes the root label and the rest fill the visible
                        // trail, while the off-screen list keeps all of them: crumbs A, B, C give
                        // RootName C, Breadcrumbs A and B, and OffscreenBreadcrumbs A, B and C.
                        RootName = breadcrumbs.Last().Text;
                        Breadcrumbs.Reset(breadcrumbs.Take(breadcrumbs.Count - 1));
                        OffscreenBreadcrumbs.Clear();
                        OffscreenBreadcrumbs.AddRange(breadcrumbs);
                    }
                }
                catch (Exception e)
                {
                    await e.LogAndReportErrorAsync<CredentialViewModel>();
                }
            }
            /// <summary>
            /// Loads the credential into the form: a new credential (empty Id) is used as passed,
            /// and an existing one is fetched again by Id. Each property assignment passes through
            /// OnPropertyChanged and sets IsDirty, which is why IsDirty is cleared afterwards.
            /// </summary>
            public async Task InitializeAsync(Credential settings)
            {
                using var _ = PerformanceTrace.Start(nameof(InitializeAsync));
                // Get the credential and set the values for the properties
                _credential = settings.Id == Guid.Empty ? settings : await CredentialDataAccess.GetCredential(settings.Id);

                Name = _credential.Name;
                Username = _credential.Username;
                Password = _credential.Password;
                Url = _credential.Url;
                Notes = _credential.Notes;
                GroupId = _credential.GroupId;
                // Custom fields arrive as a name-to-value dictionary and are turned into
                // CustomField items for editing; SaveCommand turns them back into a dictionary.
                CustomFields = new SmartObservableCollection<CustomField>(_credential.CustomUserFields.Select(f => new CustomField(f.Key, f.Value)));
                Attachments = new SmartObservableCollection<Attachment>(_credential.Attachments);
                TotpSecret = _credential.TOTPSecret;
                TotpDigits = _credential.TOTPDigits;
                TotpPeriod = _credential.TOTPPeriod;
                TotpIssuer = _credential.TOTPIssuer;
                Tags = string.Join(", ", _credential.Tags.Select((x) => x.Name));

                // Not awaited, so the breadcrumbs load alongside the rest of this method.
                LoadBreadcrumbs();
                
                // A suffix after a hyphen is dropped before parsing, so "7.12.1-beta" is compared
                // as 7.12.1. A null or unparsable version leaves IsTotpSupported unchanged.
                var serverVersion = await SettingsProvider.GetServerVersion();
                if (serverVersion != null)
                {
                    if (serverVersion.Contains('-'))
                        serverVersion = serverVersion.Split('-')[0];
                }

                if (Version.TryParse(serverVersion, out var version))
                {
                    // TOTP is offered only when the server version is at or above the minimum
                    // written here; 7.12 qualifies because Version compares part by part.
                    if (version >= Version.Parse("7.11.38"))
                    {
                        IsTotpSupported = true;
                        SetTOTPCode();
                    }
                }

                IsDirty = false;

                // For an existing credential the password is fetched by its own call. Assigning it
                // marks the form dirty, so the finally block clears IsDirty again whether the
                // fetch succeeded, needed re-authentication or failed.
                if (settings.Id != Guid.Empty)
                {
                    try
                    {
                        IsBusy = true;
                        var cred = await CredentialDataAccess.GetCredentialPassword(settings.Id);
                        Password = cred;
                    }
                    catch (ReAuthenticationRequiredException ex)
                    {
                        await ex.LogAndReportErrorAsync<CredentialEditViewModel>(logLevel: LogLevel.Warning);
                        await ReAuthenticateAsync();
                    }
                    catch (Exception ex)
                    {
                        await ex.LogAndReportErrorAsync<CredentialViewModel>();
                    }
                    finally
                    {
                        IsBusy = false;
                        IsDirty = false;
                    }
                }
            }

            /// <summary>
            /// Reopens the editor through the router for the same credential; errors are only
            /// logged, because an async void method has no caller to pass them to.
            /// </summary>
            public override async void Refresh()
            {
                try
                {
                    await Router.GoToAsync<CredentialEditViewModel, Credential>(_credential);
                }
                catch (Exception e)
                {
                    await e.LogAndReportErrorAsync<CredentialEditViewModel>();
                }
        }

        /// <summary>
        /// Adding to the collection does not raise a change for the CustomFields property itself,
        /// so the form is marked dirty here; a null result from the dialog adds nothing.
        /// </summary>
        public async Task AddCustomFieldCommand()
        {
            var customField = await Dialogs.ShowCustomFieldDialog();
            if (customField is not null)
            {
                CustomFields.Add(customField);
                IsDirty = true;
            }
        }

        /// <summary>
        /// Only a non-blank generated value replaces the password, and that assignment marks the
        /// form dirty through OnPropertyChanged.
        /// </summary>
        public async Task GeneratePasswordCommand()
        {
            // Open dialog and set "_password" to what is generated
            var generatedPassword = await Dialogs.ShowPasswordGenerator(LocalizableStrings.CredentialEditView_GenerateNewPasswordDialogTitle);

            if (!string.IsNullOrWhiteSpace(generatedPassword))
                Password = generatedPassword;
        }

        /// <summary>
        /// Nothing is removed unless the user confirms; the removal is marked dirty by hand for the
        /// same reason as adding.
        /// </summary>
        public async Task DeleteCustomFieldCommand(CustomField field)
        {
            if (!await Dialogs.ShowConfirmation(LocalizableStrings.CredentialEditView_DeleteCustomFieldConfirmMessage, LocalizableStrings.CredentialEditView_DeleteCustomFieldConfirmTitle))
                return;

            CustomFields.Remove(field);
            IsDirty = true;
        }
        /// <summary>
        /// Navigates to the folder view without an argument.
        /// </summary>
        public ICommand GoToTopCommand => new AsyncRelayCommand(async () =>
        {
            Router.GoTo<FolderViewModel>();
        });

        /// <summary>
        /// A null id is ignored. The credential's own id reopens this editor, and any other id
        /// opens the folder view for that id.
        /// </summary>
        public async void NavigateToBreadcrumbCommand(Guid? id)
        {
            try
            {
                if (id == null)
                    return;

                if (id == _credential?.Id)
                    await Router.GoToAsync<CredentialEditViewModel, Credential>(_credential);
                else
                    await Router.GoToAsync<FolderViewModel, Guid>(id.Value);
            }
            catch (Exception e)
            {
                await e.LogAndReportErrorAsync<CredentialEditViewModel>();
            }
        }

        /// <summary>
        /// Leaving is allowed straight away when nothing has changed; with unsaved changes, the
        /// answer to the confirmation decides.
        /// </summary>
        public override async Task<bool> OnNavigateBack()
        {
            return IsDirty
                ? await Dialogs.ShowConfirmation(LocalizableStrings.CredentialEditView_UnsavedChangesNavigationMessage, LocalizableStrings.CredentialEditView_UnsavedChangesNavigationTitle)
                : true;
        }
    }
}
