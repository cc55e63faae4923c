/*
 * Carries an optional payload object for a custom dialog event.
 */
namespace PasswordServer.Client.Router;
public class CustomDialogEventArgs
{
    public object? Data;
}
