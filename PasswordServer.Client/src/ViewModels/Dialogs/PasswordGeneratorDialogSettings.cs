/*
 * Carries only a title for a password generator dialog.
 */
namespace PasswordServer.Client.ViewModels.Dialogs;

public class PasswordGeneratorDialogSettings
{
    public string Title { get; set; }
}
