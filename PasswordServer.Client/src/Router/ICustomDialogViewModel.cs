/*
 * Dialog view model that raises OnButtonPressed with CustomDialogEventArgs;
 * IDialogService.ShowCustomDialog accepts such models.
 */
namespace PasswordServer.Client.Router
{
    public interface ICustomDialogViewModel : IViewModel
    {
        event EventHandler<CustomDialogEventArgs> OnButtonPressed;
    }
}
