/*
 * Avalonia user control whose constructor only loads the controls declared in its paired XAML.
 */
using Avalonia.Controls;

namespace PasswordServer.Client.Views.Dialogs;
public partial class UnlockWorkspaceDialog : UserControl {

    public UnlockWorkspaceDialog() {
        this.InitializeComponent();
    }
}
