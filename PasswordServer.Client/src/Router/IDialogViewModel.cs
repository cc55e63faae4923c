using PasswordServer.Client.ViewModels.Dialogs;
using System.Threading.Tasks;

namespace PasswordServer.Client.Router
{
    /// <summary>
    /// Dialog view models receive the OK and Cancel presses. OnClose does nothing unless an
    /// implementation overrides it.
    /// </summary>
    public interface IDialogViewModel : IViewModel
    {
        Task OnOkButtonPressedAsync(DialogEventArgs args);
        void OnCancelButtonPressed(DialogEventArgs args);

        public void OnClose() { }
    }

    /// <summary>
    /// A dialog that is initialized with settings before it is shown.
    /// </summary>
    public interface IDialogViewModel<TSettings> : IDialogViewModel, IViewModel<TSettings>
    {
    }

    /// <summary>
    /// TReturn is covariant, so a dialog with a derived result can be used where a base result is
    /// expected.
    /// </summary>
    public interface IDialogViewModel<TSettings, out TReturn> : IDialogViewModel<TSettings>
    {
        TReturn Result { get; }
    }
}
