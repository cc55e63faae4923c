/*
 * Asks for a new workspace PIN of a set minimum length. InitializeAsync takes that length from
 * SetupWorkspaceSettings. The OK handler either accepts the typed PIN as Result or marks the press
 * cancelled.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Prisavo.Client.Authentication;
using PasswordServer.Client.Router;
using PasswordServer.Client.Services.Interfaces;

namespace PasswordServer.Client.ViewModels.Dialogs;

public class SetupWorkspaceSettings
{
    public int PinLength { get; set; }
}

/// <summary>
/// Asks for a new workspace PIN; a PIN shorter than PinLength keeps the dialog open. Cancel gives
/// an empty result, which means the setup was aborted.
/// </summary>
public partial class SetupWorkspaceDialogViewModel : ViewModelBase, IDialogViewModel<SetupWorkspaceSettings, string>
{
    [ObservableProperty] private string _pin = string.Empty;
    [ObservableProperty] private int _pinLength;

    public SetupWorkspaceDialogViewModel(HistoryRouterStack<ViewModelBase> router,
        IOfflineAccountAuthenticationService accountProvider,
        IToastService toastService)
        : base(router, accountProvider, toastService)
    {
        Title = Resources.LocalizableStrings.SetupWorkspaceDialog_Title;
    }

    /// <summary>
    /// Stays empty until OK accepts a PIN, and is emptied again on Cancel.
    /// </summary>
    public string Result { get; private set; } = string.Empty;

    public Task InitializeAsync(SetupWorkspaceSettings settings)
    {
        PinLength = settings.PinLength;
        return Task.CompletedTask;
    }

    public Task OnOkButtonPressedAsync(DialogEventArgs args)
    {
        // The PIN is only accepted when it is long enough, and a null PIN counts as empty. With
        // PinLength 6, "1234" gives 4 < 6, so Cancel is true and Result stays empty. "123456" is
        // accepted.
        args.Cancel = (Pin ?? string.Empty).Length < PinLength;
        Result = args.Cancel ? string.Empty : Pin!;
        return Task.CompletedTask;
    }

    public void OnCancelButtonPressed(DialogEventArgs args)
    {
        Result = string.Empty;
    }
}
