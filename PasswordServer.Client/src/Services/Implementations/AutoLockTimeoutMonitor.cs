/*
 * Locks the workspace after a period with no pointer activity on the main view. Register stores
 * the view and listens for changes to the timeout setting. When the stored timeout in minutes is
 * non-zero, it starts a one-shot timer that every pointer move or press restarts. A setting change
 * replaces the timer, or for zero detaches the pointer handlers; Unregister and Dispose detach the
 * handlers and release the timer. When the timer fires, the lock is posted to the UI thread.
 */
using System.Timers;
using Avalonia.Input;
using Avalonia.Threading;
using Microsoft.Extensions.Logging;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Services.Interfaces;
using Timer = System.Timers.Timer;

namespace PasswordServer.Client.Services.Implementations;

public class AutoLockTimeoutMonitor : IAutoLockTimeoutMonitor, IDisposable
{
    public AutoLockTimeoutMonitor(ISettingsProvider settingsProvider, IWorkspaceLifecycleService workspaceLifecycleService)
    {
        SettingsProvider = settingsProvider;
        WorkspaceLifecycleService = workspaceLifecycleService;
    }

    private ISettingsProvider SettingsProvider { get; }

    private IWorkspaceLifecycleService WorkspaceLifecycleService { get; }
    
    private Timer? TimeoutTimer { get; set; }

    private InputElement? MainView { get; set; }

    /// <summary>
    /// Being async void, failures are caught and reported here rather than reaching the caller.
    /// </summary>
    public async void Register(InputElement mainView)
    {
        try
        {
            MainView = mainView;
            // Subscribed before the zero check, so a later change from zero to a value can still
            // start the timer.
            SettingsProvider.AutoLockTimeoutChanged += SettingsProviderOnAutoLockTimeoutChanged;

            var autoLockTimeout = await SettingsProvider.GetAutoLockTimeoutAsync();

            // Zero means auto-lock is off, so neither a timer nor pointer handlers are set up.
            if (autoLockTimeout == 0)
            {
                return;
            }

            StartTimer(autoLockTimeout);
            MainView.PointerMoved += MainViewOnPointerMoved;
            MainView.PointerPressed += MainViewOnPointerMoved;
        }
        catch (Exception e)
        {
            await e.LogAndReportErrorAsync<AutoLockTimeoutMonitor>(logLevel: LogLevel.Error);
        }
    }

    public async void Unregister(InputElement mainView)
    {
        try
        {
            MainView = mainView;
            SettingsProvider.AutoLockTimeoutChanged -= SettingsProviderOnAutoLockTimeoutChanged;
            var value = await SettingsProvider.GetAutoLockTimeoutAsync();

            if (value == 0)
            {
                return;
            }

            // Handlers are removed only for a non-zero timeout, the same case in which Register
            // attached them.
            MainView.PointerMoved -= MainViewOnPointerMoved;
            MainView.PointerPressed -= MainViewOnPointerMoved;
            // Disposing stops the timer, so it cannot lock after logout or a lock.
            TimeoutTimer?.Dispose();
            TimeoutTimer = null;
        }
        catch (Exception e)
        {
            await e.LogAndReportErrorAsync<AutoLockTimeoutMonitor>(logLevel: LogLevel.Error);
        }
    }

    private void SettingsProviderOnAutoLockTimeoutChanged(object? sender, int timeout)
    {
        // Before Register there is no view to watch, so a setting change is ignored.
        if (MainView == null)
        {
            return;
        }

        if (TimeoutTimer != null)
        {
            TimeoutTimer.Stop();
            // The old timer's handler is removed so it can no longer lock; a new timer is created
            // below.
            TimeoutTimer.Elapsed -= OnTimeoutTimerOnElapsed;
        }

        if (timeout == 0)
        {
            MainView.PointerMoved -= MainViewOnPointerMoved;
            MainView.PointerPressed -= MainViewOnPointerMoved;
            TimeoutTimer = null;
            return;
        }

        // A null timer means the pointer handlers are not attached yet, so they are added here
        // once and never doubled.
        if (TimeoutTimer == null)
        {
            MainView.PointerMoved += MainViewOnPointerMoved;
            MainView.PointerPressed += MainViewOnPointerMoved;
        }

        StartTimer(timeout);
    }

    private void StartTimer(int timeoutMinutes)
    {
        // For example, a timeout of 5 gives a 300000 ms interval; AutoReset false makes the timer
        // fire only once.
        TimeoutTimer = new Timer(TimeSpan.FromMinutes(timeoutMinutes));
        TimeoutTimer.AutoReset = false;
        TimeoutTimer.Elapsed += OnTimeoutTimerOnElapsed;
        TimeoutTimer.Start();
    }

    /// <summary>
    /// Runs on a timer thread, so the lock is posted to the UI thread.
    /// </summary>
    private void OnTimeoutTimerOnElapsed(object? sender, ElapsedEventArgs args)
    {
        Dispatcher.UIThread.Post(WorkspaceLifecycleService.LockWorkspace);
    }

    private void MainViewOnPointerMoved(object? sender, PointerEventArgs e)
    {
        // Stop followed by Start restarts the countdown from the full interval, so each pointer
        // move or press postpones the lock.
        TimeoutTimer?.Stop();
        TimeoutTimer?.Start();
    }
    
    public async void Dispose()
    {
        try
        {
            // The last running time is saved before the timer and the handlers are released.
            await SettingsProvider.SetLastRunningTime(DateTimeOffset.Now);
            
            if (TimeoutTimer != null)
            {
                TimeoutTimer.Elapsed -= OnTimeoutTimerOnElapsed;
                TimeoutTimer.Dispose();
            }
            
            if (MainView != null)
            {
                MainView.PointerMoved -= MainViewOnPointerMoved;
                MainView.PointerPressed -= MainViewOnPointerMoved;
            }

        }
        catch (Exception e)
        {
            // Errors raised here are only written to the console.
            Console.WriteLine(e.ToString());
        }
    }
}
