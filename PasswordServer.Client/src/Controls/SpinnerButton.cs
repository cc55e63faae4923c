/*
 * Turns a Button into a three-state control whose initial, in-progress and complete contents are
 * stacked in one grid and switched by visibility. A click shows the in-progress content, hides the
 * main view's busy spinner and starts a one-shot timer. The timer's tick is marshalled to the UI
 * thread as a routed event. Ticks every 5 ms keep waiting while Command cannot execute. The
 * control then shows the complete content, runs ExecutionCompleteCommand, restores the busy
 * spinner and, 2000 ms later, returns to the initial content.
 */
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Material.Icons;
using Material.Icons.Avalonia;
using PasswordServer.Client.MarkupExtensions;
using Timer = System.Timers.Timer;

namespace PasswordServer.Client.Controls;

public class SpinnerButton : Button
{
    /// <summary>
    /// Replaced by each StartTimer call, so only the latest instance is ever stopped.
    /// </summary>
    private Timer _spinTimer;

    /// <summary>
    /// Reuses Button's styles and template instead of needing its own.
    /// </summary>
    protected override Type StyleKeyOverride => typeof(Button);

    public SpinnerButton()
    {
        // Built on Initialized so that XAML-set properties are already applied. When
        // InitialContent is unset, the existing Content is moved into it; plain content such as
        // text is shown in a TextBlock.
        this.Initialized += (sender, args) =>
        {
            var grid = new Grid();

            if (InitialContent != null)
            {
                grid.Children.Add(InitialContent);
            }
            else if (Content != null)
            {
                InitialContent = Content as Control ?? new TextBlock { Text = Content.ToString() };
                Content = null;
                grid.Children.Add(InitialContent);
            }

            // When no in-progress content is set, a rotating reload SVG with these classes is
            // used.
            InProgressContent ??= SuperSvgImageExtension.FromSvg(
                "/Assets/Icons/PP_Mobile2_Icons_Reload.svg", [
                    "Icon",
                    "NavBar",
                    "AnimateRotate"
                ]);

            if (InProgressContent != null)
            {
                grid.Children.Add(InProgressContent);
                InProgressContent.IsVisible = false;
            }

            if (CompleteContent == null)
            {
                // When no complete content is set, a 32x32 check icon is used.
                CompleteContent = new MaterialIcon { Kind = MaterialIconKind.Check, Width = 32, Height = 32};
            }

            if (CompleteContent != null)
            {
                grid.Children.Add(CompleteContent);
                CompleteContent.IsVisible = false;
            }

            // All children share one grid cell, so they overlap and visibility alone decides which
            // is shown.
            Content = grid;
        };

        // The button handles its own timer event, which keeps every state change on the UI thread.
        this.SpinTimer += SpinTimerOnElapsed;
    }

    /// <summary>
    /// Direct routing raises it only on this button, without bubbling to parents.
    /// </summary>
    private static readonly RoutedEvent<RoutedEventArgs> SpinTimerEvent =
        RoutedEvent.Register<SpinnerButton, RoutedEventArgs>(nameof(SpinTimer),
            RoutingStrategies.Direct);

    public static readonly StyledProperty<Control?> InitialContentProperty = AvaloniaProperty.Register<SpinnerButton, Control?>(
        nameof(InitialContent));

    public Control? InitialContent
    {
        get => GetValue(InitialContentProperty);
        set => SetValue(InitialContentProperty, value);
    }

    public static readonly StyledProperty<Control?> InProgressContentProperty = AvaloniaProperty.Register<SpinnerButton, Control?>(
        nameof(InProgressContent));

    public Control? InProgressContent
    {
        get => GetValue(InProgressContentProperty);
        set => SetValue(InProgressContentProperty, value);
    }

    public static readonly StyledProperty<Control?> CompleteContentProperty = AvaloniaProperty.Register<SpinnerButton, Control?>(
        nameof(CompleteContent));

    public Control? CompleteContent
    {
        get => GetValue(CompleteContentProperty);
        set => SetValue(CompleteContentProperty, value);
    }

    public static readonly StyledProperty<ICommand?> ExecutionCompleteCommandProperty = AvaloniaProperty.Register<SpinnerButton, ICommand?>(
        nameof(ExecutionCompleteCommand));

    public ICommand? ExecutionCompleteCommand
    {
        get => GetValue(ExecutionCompleteCommandProperty);
        set => SetValue(ExecutionCompleteCommandProperty, value);
    }

    public event EventHandler<RoutedEventArgs> SpinTimer
    {
        add => AddHandler(SpinTimerEvent, value);
        remove => RemoveHandler(SpinTimerEvent, value);
    }

    protected override void OnClick()
    {
        // The state cycle runs only when both initial and in-progress content exist. Otherwise the
        // button behaves like a plain Button.
        if (InitialContent != null && InProgressContent != null)
        {
            InitialContent.IsVisible = false;
            InProgressContent.IsVisible = true;
            if (App.Current.MainView != null)
            {
                App.Current.MainView.BusySpinner.IsVisible = false;
            }
            // The timer starts before base.OnClick executes Command, so the first check happens
            // about 5 ms later.
            StartTimer(5);
            base.OnClick();
        }
        else
        {
            base.OnClick();
        }
    }

    /// <summary>
    /// System.Timers.Timer fires on a pool thread, hence the dispatcher post. AutoReset false gives
    /// exactly one tick per call.
    /// </summary>
    private void StartTimer(double millis)
    {
        _spinTimer = new Timer(TimeSpan.FromMilliseconds(millis)) { AutoReset = false };
        _spinTimer.Elapsed += (o, e) =>
        {
            Avalonia.Threading.Dispatcher.UIThread.Post(() =>
            {
                RaiseEvent(new RoutedEventArgs(SpinTimerEvent));
            });

        };
        _spinTimer.Start();
    }

    private void SpinTimerOnElapsed(object? sender, RoutedEventArgs e)
    {
        try
        {
            // While the command reports it cannot execute, for example while it is still running,
            // another 5 ms wait follows. With no Command the comparison is false, so the cycle
            // moves straight on.
            if (InProgressContent!.IsVisible)
            {
                if (Command?.CanExecute(CommandParameter) == false)
                {
                    StartTimer(5);
                    return;
                }
            }

            // First tick after the command finishes: the complete content is shown, the completion
            // command runs with a null parameter, and the next tick comes 2000 ms later.
            if (CompleteContent != null && InProgressContent!.IsVisible)
            {
                InProgressContent.IsVisible = false;
                CompleteContent.IsVisible = true;
                if (ExecutionCompleteCommand?.CanExecute(null) ?? false)
                {
                    ExecutionCompleteCommand.Execute(null);
                }
                if (App.Current.MainView != null)
                {
                    App.Current.MainView.BusySpinner.IsVisible = true;
                }
                StartTimer(2000);
            }
            else
            {
                // Reached on the tick after the complete state, or straight away when there is no
                // complete content. It restores the initial content and ends the cycle.
                InProgressContent!.IsVisible = false;
                InitialContent!.IsVisible = true;
                if (CompleteContent != null)
                {
                    CompleteContent.IsVisible = false;
                }

                _spinTimer.Stop();
            }
        }
        catch
        {
            // Any exception stops the timer and leaves visibility as it currently stands.
            _spinTimer.Stop();
        }
    }
}
