/*
 * Sets the main view's menu captions from translations, keeps the focused text box above the
 * on-screen keyboard, and forwards menu and tab actions to the MainViewModel. On load it localizes
 * the menu, then listens for input pane state changes. When the pane opens, each page holding the
 * focused text box gets extra bottom padding and a scroll animation. When it closes, PaddingCache
 * restores that padding and the animation is removed. The menu handlers call the view model and
 * then close the menu flyout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Markup.Xaml;
using Avalonia.VisualTree;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Resources;
using PasswordServer.Client.ViewModels;

namespace PasswordServer.Client.Views;

public partial class MainView : PrisavoView
{
    public MainView()
    {
        InitializeComponent();
        Loaded += OnLoaded;
    }

    /// <summary>
    /// Bottom padding a page had before the keyboard opened, keyed by the page. An entry is added
    /// on open and removed on close, so the dictionary stays empty while the keyboard is hidden.
    /// </summary>
    private Dictionary<UserControl, Thickness> PaddingCache { get; } = new();

    private System.Threading.Timer? _waitTimer;

    /// <summary>
    /// Yields the content of tab items whose content is a ContentControl. Every item in Tabs must
    /// be a TabItem, because Cast throws on any other type.
    /// </summary>
    private IEnumerable<ContentControl> TabContent => Tabs.Items.Cast<TabItem>()
        .Where(item => item.Content != null && item.Content is ContentControl)
        .Select(item => (ContentControl)item.Content);

    /// <summary>
    /// Last input pane state handled. It is null until the first event, so the first change of
    /// either kind always passes the duplicate check.
    /// </summary>
    private Avalonia.Controls.Platform.InputPaneState? CurrentState { get; set; }

    /// <summary>
    /// Sets the locale on the view model first, so the lookups below read the new language. Each
    /// button's Name is its translation key. A button with no name, or with no translation, keeps
    /// its current content.
    /// </summary>
    public async Task LocalizeMainMenu()
    {
        if (DataContext is MainViewModel vm)
        {
            await vm.SetLocaleAsync();
        }
        foreach (var child in MainMenuItems.Children)
        {
            if (child is Button button)
            {
                var name = button.Name;
                if (!string.IsNullOrEmpty(name))
                {
                    var localizedText = TranslationSource.Instance[name];
                    if (!string.IsNullOrEmpty(localizedText))
                    {
                        button.Content = localizedText;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Localizes the menu, then takes a snapshot of the pages and subscribes to the input pane.
    /// There is no pane subscription on platforms where TopLevel or InputPane is null.
    /// </summary>
    private async void OnLoaded(object? sender, RoutedEventArgs e)
    {
        await LocalizeMainMenu();
        
        var inputPane = App.Current.TopLevel?.InputPane;

        // Taken once at load, so tabs added later are not adjusted. GlobalContent is placed first
        // so it is checked like the tab pages.
        var tabs = TabContent.ToList();
        tabs.Insert(0, GlobalContent);
        if (inputPane != null)
        {
            inputPane.StateChanged += (o, args) =>
            {
                // Skip duplicate state changes
                if (args.NewState == CurrentState)
                {
                    return;
                }
                CurrentState = args.NewState;

                if (args.NewState == Avalonia.Controls.Platform.InputPaneState.Open)
                {
                    foreach (var tab in tabs)
                    {
                        // Only the first logical child of each page is examined, and only when it
                        // is a UserControl.
                        if (tab.GetLogicalChildren().FirstOrDefault() is UserControl userControl)
                        {
                            // Only a page whose subtree holds the keyboard-focused text box is
                            // padded. Other pages keep their layout.
                            var focusedTextBox = userControl.FindDescendantOfType<TextBox>(box => box.IsKeyboardFocusWithin);
                            if (focusedTextBox != null)
                            {
                                // The new bottom padding is the keyboard height minus delta plus
                                // the old bottom padding. With a keyboard 300 high ending at 800,
                                // a control ending at 760 and an old bottom padding of 10, delta
                                // is 40 and the new padding is 270.
                                var delta = args.EndRect.Bottom - userControl.Bounds.Bottom;
                                var scrollViewer = userControl.FindDescendantOfType<ScrollViewer>();

                                // Stored before the change, so that closing the keyboard can
                                // restore the exact earlier thickness.
                                PaddingCache.Add(userControl, userControl.Padding);
                                userControl.Padding = new Thickness(
                                    userControl.Padding.Left, 
                                    userControl.Padding.Top, 
                                    userControl.Padding.Right, 
                                    args.EndRect.Height - delta + userControl.Padding.Bottom);

                                if (scrollViewer != null)
                                {
                                    // add transition for scroll
                                    scrollViewer.Transitions = new Transitions
                                    {
                                        new VectorTransition
                                        {
                                            Property = ScrollViewer.OffsetProperty,
                                            Duration = args.AnimationDuration,
                                            Easing = (Easing)(args.Easing ?? new LinearEasing()),
                                        }
                                    };

                                    // This is a one-shot timer, since the infinite period stops it
                                    // repeating. It fires after the keyboard animation ends, once
                                    // the padding is in place. The callback runs off the UI
                                    // thread, so it must go through the dispatcher. The field
                                    // keeps the timer from being collected before it fires.
                                    _waitTimer = new System.Threading.Timer((state) =>
                                        {
                                            Avalonia.Threading.Dispatcher.UIThread.Invoke(() =>
                                            {
                                                // The target rect starts at the box origin and is
                                                // twice the box height. This brings into view the
                                                // box and a strip below it of the same height.
                                                focusedTextBox.BringIntoView(new Rect(new Size(focusedTextBox.Bounds.Width, focusedTextBox.Bounds.Height * 2)));
                                            });
                                        }, null, args.AnimationDuration, System.Threading.Timeout.InfiniteTimeSpan);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Any state other than Open counts as closing and undoes the padding on every
                    // page.
                    foreach (var tab in tabs)
                    {
                        if (tab.GetLogicalChildren().FirstOrDefault() is UserControl userControl)
                        {
                            var scrollViewer = userControl.FindDescendantOfType<ScrollViewer>();
                            
                            // Controls that had no focused box were never cached, and they keep
                            // their padding.
                            userControl.Padding = PaddingCache.TryGetValue(userControl, out var padding) ? padding : userControl.Padding;
                            // Removing a key that is absent does nothing, so pages that were never
                            // cached are fine here.
                            PaddingCache.Remove(userControl);
                            if (scrollViewer != null)
                            {
                                // Clears the animation so that ordinary scrolling after the
                                // keyboard closes is immediate.
                                scrollViewer.Transitions = null;
                            }
                        }
                    }
                }
            };
        }
    }

    /// <summary>
    /// This handler and the ones below assume the DataContext is a MainViewModel. They close the
    /// flyout after the action so the menu does not stay open.
    /// </summary>
    public void NextThemeVariant(object? sender, RoutedEventArgs args)
    {
        (DataContext as MainViewModel)!.NextThemeVariant(sender as Button);
        MenuButton.Flyout?.Hide();
    }

    public void WorkOffline(object? sender, RoutedEventArgs args)
    {
        (DataContext as MainViewModel)!.WorkOffline();
        MenuButton.Flyout?.Hide();
    }

    public void WorkOnline(object? sender, RoutedEventArgs args)
    {
        (DataContext as MainViewModel)!.WorkOnline();
        MenuButton.Flyout?.Hide();
    }

    public void ShareLogs(object? sender, RoutedEventArgs args)
    {
        (DataContext as MainViewModel)!.ShareLogs();
        MenuButton.Flyout?.Hide();
    }

    public void DesktopSize(object? sender, RoutedEventArgs args)
    {
        (DataContext as MainViewModel)!.DesktopSize();
        MenuButton.Flyout?.Hide();
    }

    public void MobileSize(object? sender, RoutedEventArgs args)
    {
        (DataContext as MainViewModel)!.MobileSize();
        MenuButton.Flyout?.Hide();
    }

    private void SelectingItemsControl_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (DataContext is MainViewModel vm)
        {
            if (sender is TabControl tabControl)
            {
                // SelectedIndex is -1 when no tab is selected, and that value is passed on as is.
                vm.TabChanged(tabControl.SelectedIndex);
            }
        }
    }
}
