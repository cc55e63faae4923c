/*
 * Plain holder for a dialog's message and title text, both unset until assigned.
 */
namespace PasswordServer.Client.ViewModels.Dialogs;

public class DeleteFolderConfig
{
    public string Message { get; set; } = null!;

    public string Title { get; set; } = null!;
}
