/*
 * Edits the name of a credential group and shows a direct web-app link for it. InitializeAsync
 * must run first: it stores the group, copies its name into FolderName and resolves the link
 * through the settings provider. IsNew, saving and Refresh all read that stored group. Saving
 * writes FolderName onto the group, adds it when its Id is empty or updates it otherwise, then
 * shows a toast and navigates back. The link can also be copied to the clipboard or opened in a
 * browser.
 */
using Avalonia.Input.Platform;
using System.Windows.Input;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Prisavo.Client.Authentication;
using PasswordServer.Client.Api.Data;
using PasswordServer.Client.Controls;
using PasswordServer.Client.DataAccess.Interfaces;
using PasswordServer.Client.Exceptions;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.MarkupExtensions;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Resources;
using static PasswordServer.Client.Resources.Enums;
using PasswordServer.Client.Router;
using PasswordServer.Client.Services.Interfaces;

namespace PasswordServer.Client.ViewModels;

public partial class FolderEditViewModel : IndexedViewModelBase, IViewModel<CredentialGroup>
{
    /// <summary>
    /// Set only by InitializeAsync; it must be assigned before IsNew, SaveCommand or Refresh use
    /// it.
    /// </summary>
    private CredentialGroup _group;
    [ObservableProperty]
    private string _folderName;
    [ObservableProperty]
    private string _webAppLink;

    public override TabIndex Index => TabIndex.Home;
    /// <summary>
    /// A group whose Id is Guid.Empty has not been stored yet, so saving adds it rather than
    /// updating it.
    /// </summary>
    public bool IsNew => _group.Id == Guid.Empty;

    private ICredentialGroupDataAccess CredentialGroupDataAccess { get; }
    private IBrowserService BrowserService { get; }
    private ISettingsProvider SettingsProvider { get; }

    public FolderEditViewModel(HistoryRouterStack<ViewModelBase> router, IOfflineAccountAuthenticationService accountAuthenticationService, ICredentialGroupDataAccess credentialGroupDataAccess, IToastService toastService, IBrowserService browserService, ISettingsProvider settingsProvider) : base(router, accountAuthenticationService, toastService)
    {
        CredentialGroupDataAccess = credentialGroupDataAccess;
        BrowserService = browserService;
        SettingsProvider = settingsProvider;
        Title = LocalizableStrings.FolderEditView_Title;
        FolderName = "";
        WebAppLink = "";
        // SaveCommand is read once here, so the toolbar button keeps that one command instance for
        // the life of the view.
        ToolbarContent = new SpinnerButton
        {
            Content = SuperSvgImageExtension.FromSvg("/Assets/Icons/PP_Mobile2_Icons_Save.svg", "Icon", "NavBar"),
            Classes = { "Flat" },
            Command = SaveCommand
        };
    }

    public ICommand SaveCommand
    {
        get
        {
            return new AsyncRelayCommand(async () =>
            {
                try
                {
                    IsBusy = true;

                    // The name is set before the branch so both the add and the update send the
                    // edited value.
                    _group.Name = FolderName;
                    if (IsNew)
                    {
                        await CredentialGroupDataAccess.AddCredentialGroup(_group);
                    }
                    else
                    {
                        await CredentialGroupDataAccess.UpdateCredentialGroup(_group);
                    }

                    ToastService.ToastSuccess(LocalizableStrings.FolderEditView_FolderSaved);
                    Router.Back(true);
                }
                catch (ReAuthenticationRequiredException e)
                {
                    // Unlike the feedback form, save failures here show no error toast; they are
                    // only logged, and an authentication error also starts a new sign-in.
                    await e.LogAndReportErrorAsync<FolderEditViewModel>();
                    await ReAuthenticateAsync();
                }
                catch (Exception e)
                {
                    await e.LogAndReportErrorAsync<FolderEditViewModel>();
                }
                finally
                {
                    IsBusy = false;
                }
            });
        }
    }

    /// <summary>
    /// It is async void to match the overridden void method, so errors must be caught here because
    /// no caller can observe a task.
    /// </summary>
    public override async void Refresh()
    {
        try
        {
            // The view is reopened by navigating to this type again with the current group as its
            // argument.
            await Router.GoToAsync<FolderEditViewModel, CredentialGroup>(_group);
        }
        catch (Exception e)
        {
            await e.LogAndReportErrorAsync<FolderEditViewModel>();
        }
    }

    public async Task CopyWebAppLinkCommand()
    {
        // An empty link is copied as is; only opening skips blank links.
        await CopyToClipboard(WebAppLink);
    }

    public async Task OpenWebAppLinkCommand()
    {
        if (string.IsNullOrWhiteSpace(WebAppLink)) return;
        try
        {
            await BrowserService.OpenAsync(WebAppLink);
        }
        catch (Exception e)
        {
            await e.LogAndReportErrorAsync<CredentialViewModel>();
        }
    }

    private async Task CopyToClipboard(string text)
    {
        // Copying does nothing when there is no top-level window or it has no clipboard.
        if (App.Current.TopLevel is { Clipboard: not null } topLevel)
        {
            await topLevel.Clipboard.SetTextAsync(text);
        }
    }

    /// <summary>
    /// The name is assigned before the awaited link lookup, so FolderName is already set while the
    /// link is still being resolved.
    /// </summary>
    public async Task InitializeAsync(CredentialGroup settings)
    {
        _group = settings;
        FolderName = settings.Name;
        WebAppLink = await settings.GetDirectWebAppLink(SettingsProvider);
    }
}
