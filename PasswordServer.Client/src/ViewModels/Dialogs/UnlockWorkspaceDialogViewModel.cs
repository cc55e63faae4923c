/*
 * Checks the workspace PIN before the dialog can close with success. The OK handler first compares
 * the PIN's length with the PinLength from UnlockWorkspaceSettings, and only then asks
 * IWorkspaceLifecycleService to check the value. A failure sets IsInvalidPin for the view, cancels
 * the press and clears the entry for a new try.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Prisavo.Client.Authentication;
using PasswordServer.Client.Router;
using PasswordServer.Client.Services.Interfaces;

namespace PasswordServer.Client.ViewModels.Dialogs;

public class UnlockWorkspaceSettings
{
    public int PinLength { get; set; }
}

/// <summary>
/// Asks for the workspace PIN; a short or wrong PIN shows the error and keeps the dialog open.
/// </summary>
public partial class UnlockWorkspaceDialogViewModel : ViewModelBase, IDialogViewModel<UnlockWorkspaceSettings, bool>
{
    [ObservableProperty] private string _pin = string.Empty;
    [ObservableProperty] private int _pinLength;
    [ObservableProperty] private bool _isInvalidPin;

    private IWorkspaceLifecycleService WorkspaceLifecycleService { get; }

    public UnlockWorkspaceDialogViewModel(HistoryRouterStack<ViewModelBase> router,
        IOfflineAccountAuthenticationService accountProvider,
        IToastService toastService,
        IWorkspaceLifecycleService workspaceLifecycleService)
        : base(router, accountProvider, toastService)
    {
        WorkspaceLifecycleService = workspaceLifecycleService;
        Title = Resources.LocalizableStrings.UnlockWorkspace_Title;
    }

    public bool Result { get; private set; }

    public Task InitializeAsync(UnlockWorkspaceSettings settings)
    {
        PinLength = settings.PinLength;
        return Task.CompletedTask;
    }

    public async Task OnOkButtonPressedAsync(DialogEventArgs args)
    {
        // The && short-circuits, so a PIN shorter than PinLength never reaches CheckPinValueAsync.
        // With PinLength 4, "12" gives false at once. "1234" gives whatever the service returns.
        Result = (Pin ?? string.Empty).Length >= PinLength && await WorkspaceLifecycleService.CheckPinValueAsync(Pin!);
        IsInvalidPin = !Result;
        args.Cancel = !Result;
        if (!Result)
        {
            // Clearing the entry after a failed check makes the user type the whole PIN again.
            Pin = string.Empty;
        }
    }

    public void OnCancelButtonPressed(DialogEventArgs args)
    {
        Result = false;
    }
}
