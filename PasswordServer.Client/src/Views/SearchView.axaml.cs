/*
 * Avalonia view code-behind whose constructor builds its XAML-defined controls.
 */
using Avalonia.Markup.Xaml;
using PasswordServer.Client.ViewModels;

namespace PasswordServer.Client.Views;

public partial class SearchView : PrisavoView
{
    public SearchView()
    {
        InitializeComponent();
    }
}
