using Avalonia.Controls;

namespace PasswordServer.Client.Views.Dialogs;

/// <summary>
/// The frame of every dialog: title, the inner dialog, OK and Cancel.
/// </summary>
public partial class PrisavoDialog : UserControl
{
    public PrisavoDialog()
    {
        InitializeComponent();
    }
}
