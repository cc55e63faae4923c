/*
 * Code-behind whose constructor only loads the view's XAML-defined layout through
 * InitializeComponent.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Material.Colors;
using PasswordServer.Client.ViewModels;

namespace PasswordServer.Client.Views;

public partial class AnnouncementsView : PrisavoView
{
    public AnnouncementsView()
    {
        this.InitializeComponent();
    }
}
