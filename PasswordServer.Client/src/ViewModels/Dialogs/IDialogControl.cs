/*
 * Lets a view model ask its dialog to close with OK or cancel.
 */
namespace PasswordServer.Client.ViewModels.Dialogs;

public interface IDialogControl
{
    void RequestOk();
    void RequestCancel();
}
