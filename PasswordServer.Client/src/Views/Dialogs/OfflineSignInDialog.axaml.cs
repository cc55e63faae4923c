/*
 * Code-behind for an Avalonia user control whose content is defined in XAML.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace PasswordServer.Client.Views.Dialogs
{
    public partial class OfflineSignInDialog : UserControl
    {
        public OfflineSignInDialog()
        {
            // Loads the XAML layout into this control.
            InitializeComponent();
        }
    }
}
