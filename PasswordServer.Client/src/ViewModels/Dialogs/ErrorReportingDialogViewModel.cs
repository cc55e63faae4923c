/*
 * Dialog view model in which each of three button commands maps to one ErrorReportingResult value:
 * Never to Never, Ok to Yes, Cancel to No. Each command stores that value in Result, then raises
 * OnButtonPressed with the same value as the event data.
 */
using System;
using Prisavo.Client.Authentication;
using PasswordServer.Client.Router;
using PasswordServer.Client.Services.Interfaces;

namespace PasswordServer.Client.ViewModels.Dialogs;

public class ErrorReportingDialogViewModel : ViewModelBase, ICustomDialogViewModel
{
    public ErrorReportingDialogViewModel(
        HistoryRouterStack<ViewModelBase> router,
        IOfflineAccountAuthenticationService accountProvider,
        IToastService toastService)
        : base(router, accountProvider, toastService)
    {
    }

    public ErrorReportingResult Result { get; set; }

    /// <summary>
    /// The invocation is null-conditional, so a press with no subscriber only updates Result.
    /// </summary>
    public event EventHandler<CustomDialogEventArgs>? OnButtonPressed;

    public void NeverButtonCommand()
    {
        this.Result = ErrorReportingResult.Never;
        this.OnButtonPressed?.Invoke(this, new CustomDialogEventArgs { Data = this.Result });
    }

    public void OkButtonCommand()
    {
        this.Result = ErrorReportingResult.Yes;
        this.OnButtonPressed?.Invoke(this, new CustomDialogEventArgs { Data = this.Result });
    }

    public void CancelButtonCommand()
    {
        this.Result = ErrorReportingResult.No;
        this.OnButtonPressed?.Invoke(this, new CustomDialogEventArgs { Data = this.Result });
    }
}
