/*
 * View model that holds a settable, nullable IDialogControl for requesting OK or cancel.
 */
using PasswordServer.Client.ViewModels.Dialogs;

namespace PasswordServer.Client.Router;

public interface IDialogControlViewModel : IViewModel
{
    IDialogControl? DialogControl { get; set; }
}
