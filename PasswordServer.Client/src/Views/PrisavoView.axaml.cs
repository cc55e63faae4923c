/*
 * Passes this control's Loaded and Unloaded events on to its view model, so a ViewModelBase
 * DataContext gets OnLoad(false) when the control attaches and OnUnload when it detaches.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using PasswordServer.Client.ViewModels;

namespace PasswordServer.Client.Views;

public class PrisavoView : UserControl
{
    public PrisavoView()
    {
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    private void OnUnloaded(object? sender, RoutedEventArgs e)
    {
        // Any other DataContext, including null, is ignored.
        if (DataContext is ViewModelBase vm)
        {
            vm.OnUnload();
        }
    }

    private void OnLoaded(object? sender, RoutedEventArgs e)
    {
        if (DataContext is ViewModelBase vm)
        {
            vm.OnLoad(false);
        }
    }
}
