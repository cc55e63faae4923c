/*
 * Avalonia user control code-behind; the constructor only builds the layout from its paired
 * markup.
 */
using Avalonia.Controls;
using Microsoft.Extensions.DependencyInjection;
using PasswordServer.Client.ViewModels.Dialogs;

namespace PasswordServer.Client.Views.Dialogs
{
    public partial class AttachmentListDialog : UserControl
    {
        public AttachmentListDialog()
        {
            // Loads the markup, so the control has its content and named elements.
            InitializeComponent();
        }
    }
}
