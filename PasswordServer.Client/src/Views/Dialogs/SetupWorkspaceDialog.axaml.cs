/*
 * Avalonia user control whose constructor only loads the controls declared in its paired XAML.
 */
using Avalonia.Controls;

namespace PasswordServer.Client.Views.Dialogs;
public partial class SetupWorkspaceDialog : UserControl {

    public SetupWorkspaceDialog() {
        this.InitializeComponent();
    }
}
