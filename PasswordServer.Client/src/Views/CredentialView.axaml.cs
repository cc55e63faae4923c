/*
 * Code-behind for the credential view that passes the entry menu's delete and attachments clicks
 * to the bound CredentialViewModel, then closes that menu.
 */
using System.Web;
using Avalonia.Controls;
using Avalonia.Interactivity;
using CommunityToolkit.Mvvm.Input;
using Material.Icons;
using Material.Icons.Avalonia;
using PasswordServer.Client.Controls;
using PasswordServer.Client.Helpers;
using PasswordServer.Client.ViewModels;

namespace PasswordServer.Client.Views;

public partial class CredentialView : PrisavoView
{
    public CredentialView()
    {
        InitializeComponent();
    }

    public void HandleTOTPTimer(object? sender, System.EventArgs args)
    {
    }

    public void CredentialDelete(object sender, RoutedEventArgs args)
    {
        (DataContext as CredentialViewModel).DeleteCommand();
        // Hides the menu only after the action has run; the null check skips hiding when the
        // button has no flyout.
        EntryPrimaryMenuButton.Flyout?.Hide();
    }

    public void ViewAttachments(object sender, RoutedEventArgs args)
    {
        (DataContext as CredentialViewModel).ViewAttachmentsCommand.Execute(null);
        EntryPrimaryMenuButton.Flyout?.Hide();
    }
}
