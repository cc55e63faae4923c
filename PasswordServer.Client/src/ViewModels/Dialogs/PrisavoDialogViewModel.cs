/*
 * Holds the state of the frame that wraps every dialog, for the frame view to bind to.
 * InitializeAsync copies the title, the button flags and texts, the full-screen flag and the inner
 * dialog's view model from one DialogSettings into observable properties. The OK and Cancel
 * commands each raise an event with a new DialogEventArgs, and subscribers get that instance to
 * set Cancel on.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Prisavo.Client.Authentication;
using PasswordServer.Client.Router;
using PasswordServer.Client.Services.Interfaces;

namespace PasswordServer.Client.ViewModels.Dialogs;

/// <summary>
/// The frame every dialog is shown in: the title, the inner dialog's view model as content, and the
/// OK and Cancel buttons, which raise the events the dialog service waits on.
/// </summary>
public partial class PrisavoDialogViewModel : ViewModelBase
{
    /// <summary>
    /// Each of these fields becomes a generated property that raises change notification, so the
    /// frame view follows any new settings.
    /// </summary>
    [ObservableProperty] private bool _showOkButton;
    [ObservableProperty] private string _okButtonText = string.Empty;
    [ObservableProperty] private bool _showCancelButton;
    [ObservableProperty] private string _cancelButtonText = string.Empty;
    [ObservableProperty] private bool _fullScreen;
    [ObservableProperty] private ViewModelBase? _content;

    public PrisavoDialogViewModel(HistoryRouterStack<ViewModelBase> router,
        IOfflineAccountAuthenticationService accountProvider,
        IToastService toastService)
        : base(router, accountProvider, toastService)
    {
    }

    public event EventHandler<DialogEventArgs>? OnOkButtonPressed;
    public event EventHandler<DialogEventArgs>? OnCancelButtonPressed;

    public Task InitializeAsync(DialogSettings settings)
    {
        Title = settings.Title;
        ShowOkButton = settings.ShowOkButton;
        OkButtonText = settings.OkButtonText;
        ShowCancelButton = settings.ShowCancelButton;
        CancelButtonText = settings.CancelButtonText;
        FullScreen = settings.FullScreen;
        Content = settings.Content;
        return Task.CompletedTask;
    }

    /// <summary>
    /// The null-conditional call makes a click with no subscriber do nothing.
    /// </summary>
    public void OkButtonCommand() => OnOkButtonPressed?.Invoke(this, new DialogEventArgs());

    public void CancelButtonCommand() => OnCancelButtonPressed?.Invoke(this, new DialogEventArgs());
}
