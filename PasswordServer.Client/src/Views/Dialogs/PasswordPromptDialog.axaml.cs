/*
 * Code-behind for the password prompt dialog, which only loads its markup.
 */
using Avalonia.Controls;

namespace PasswordServer.Client.Views.Dialogs;

public partial class PasswordPromptDialog : UserControl
{
    public PasswordPromptDialog()
    {
        this.InitializeComponent();
    }
}
