/*
 * Holds the password and its confirmation for the set-password screen, both starting empty. The
 * screen shows under the Home tab, and Refresh re-navigates to this view model through the router.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using PasswordServer.Client.Services.Interfaces;
using Prisavo.Client.Authentication;
using PasswordServer.Client.Router;
using PasswordServer.Client.Resources;
using Microsoft.Extensions.Logging;
using static PasswordServer.Client.Resources.Enums;

namespace PasswordServer.Client.ViewModels;

public partial class SetPasswordViewModel : IndexedViewModelBase
{
    [ObservableProperty]
    private string _password;

    [ObservableProperty]
    private string _confirmPassword;

    public override TabIndex Index => TabIndex.Home;

    public SetPasswordViewModel(
        HistoryRouterStack<ViewModelBase> router,
        IOfflineAccountAuthenticationService accountAuthenticationService,
        IToastService toastService) : base(router, accountAuthenticationService, toastService)
    {
        Title = LocalizableStrings.SetPasswordView_Title;
        Password = string.Empty;
        ConfirmPassword = string.Empty;
    }

    public override void Refresh()
    {
        // Refreshing means asking the router to show this view model type again.
        Router.GoTo<SetPasswordViewModel>();
    }

    private async Task SyncCommand()
    {
    }
}
