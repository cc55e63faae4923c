namespace PasswordServer.Client.ViewModels.Dialogs;

/// <summary>
/// A dialog view model sets Cancel to keep the dialog open.
/// </summary>
public class DialogEventArgs : EventArgs
{
    public bool Cancel { get; set; }
}
