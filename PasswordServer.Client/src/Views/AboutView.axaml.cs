/*
 * Avalonia view code-behind whose constructor only loads the view's AXAML-defined layout.
 */
using Avalonia.Controls;

namespace PasswordServer.Client.Views;

public partial class AboutView : PrisavoView
{
    public AboutView()
    {
        // Without this call the view would show none of its markup-declared controls.
        InitializeComponent();
    }
}
