/*
 * Avalonia user control code-behind whose visual content comes from the paired markup.
 */
using Avalonia.Controls;

namespace PasswordServer.Client.Views.Dialogs;

public partial class UntrustedCertificateDialog : UserControl
{
    public UntrustedCertificateDialog()
    {
        // Builds the markup-defined content; named children exist only after this.
        InitializeComponent();
    }
}
