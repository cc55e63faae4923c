/*
 * Shows a toast with an icon and wrapped text through the main view's notification manager. It
 * then moves the manager's top margin so the toast sits a fixed distance above the bottom of the
 * view. The notification type picks the panel's style class, and an unknown type throws before
 * anything is shown.
 */
using Avalonia.Controls;
using Avalonia.Controls.Notifications;
using Avalonia.Layout;
using Material.Icons;
using Material.Icons.Avalonia;
using PasswordServer.Client.Services.Interfaces;
using PasswordServer.Client.ViewModels;
using PasswordServer.Client.Views;
using System;

namespace PasswordServer.Client.Services.Implementations;

public class ToastService : IToastService
{
    private MainView? _mainView;

    /// <summary>
    /// Cached after the first non-null lookup; until the main view exists, toasts are dropped
    /// without error.
    /// </summary>
    private MainView? MainView => _mainView ??= (App.Current.MainView ?? null);

    // duration is given in seconds
    public void ShowToast(NotificationType type, string text, double duration)
    {
        var panel = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            VerticalAlignment = VerticalAlignment.Center,
            Width = 350
        };
        panel.Children.Add(new MaterialIcon());
        panel.Children.Add(new TextBlock { Text = text, VerticalAlignment = VerticalAlignment.Center, TextWrapping = Avalonia.Media.TextWrapping.Wrap, Width = 300 });

        panel.Classes.Add(type switch
        {
            NotificationType.Success => "Success",
            NotificationType.Error => "Error",
            NotificationType.Information => "Info",
            NotificationType.Warning => "Warning",
            _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
        });

        // The duration is converted from seconds.
        MainView?.NotificationManager.Show(panel, type, TimeSpan.FromSeconds(duration));

        // Calculate the topMargin based on the height of the screen (different from client to client).
        var height = MainView?.Bounds.Height;
        if (height != null)
        {
            // Distance from the bottom: a view 800 high gets a top margin of 730, or 680 when the
            // main view model shows tabs.
            var padding = 70;
            if (MainView!.DataContext is MainViewModel { ShowTabs: true })
            {
                padding = 120;
            }
            if (height != null)
            {
                MainView.NotificationManager.Margin = new Avalonia.Thickness(0, height.Value - padding, 0, 0);
            }
        }
    }
}
