using PasswordServer.Client.Router;
using PasswordServer.Client.Services.Interfaces;
using Prisavo.Client.Authentication;

namespace PasswordServer.Client.ViewModels.Dialogs;

/// <summary>
/// The generator shown as a dialog: the Generate tab's options and stored settings; OK hands back
/// the selected password, Cancel nothing.
/// </summary>
public class PasswordGeneratorDialogViewModel : GeneratorViewModel, IDialogViewModel<PasswordGeneratorDialogSettings, string>
{
    public PasswordGeneratorDialogViewModel(ISecureStorage storage, HistoryRouterStack<ViewModelBase> router,
        IOfflineAccountAuthenticationService accountProvider, IToastService toastService)
        : base(storage, router, accountProvider, toastService)
    {
    }

    public Task InitializeAsync(PasswordGeneratorDialogSettings settings) => InitializeAsync(settings.Title);

    public Task OnOkButtonPressedAsync(DialogEventArgs args)
    {
        Result = SelectedPassword?.Password!;
        return Task.CompletedTask;
    }

    public void OnCancelButtonPressed(DialogEventArgs args)
    {
        Result = null!;
    }
}
