/*
 * Avalonia main window code-behind whose constructor builds the layout declared in its XAML.
 */
using Avalonia.Controls;

namespace PasswordServer.Client.Views;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
    }
}
