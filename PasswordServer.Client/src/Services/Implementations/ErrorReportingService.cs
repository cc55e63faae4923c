/*
 * Hooks process-wide exception events to log failures, and later decides whether to ask the user
 * to report new critical log entries. Initialize must be called for the handlers to be attached.
 * ReportCriticalError checks persisted settings and builds critical log text relative to the last
 * report time. It then shows ErrorReportingDialogViewModel through the dialog service and records
 * the choice, returning true only when the user chose Yes.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PasswordServer.Client.Logging;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Services.Interfaces;
using PasswordServer.Client.ViewModels.Dialogs;

namespace PasswordServer.Client.Services.Implementations;

public class ErrorReportingService : IErrorReportingService
{
    private readonly ILogShareProvider _logShareProvider;
    private readonly ILogger _logger;
    private readonly ISettingsProvider _settingsProvider;
    private readonly IDialogService _dialogService;

    public ErrorReportingService(ILogger<ErrorReportingService> logger,
        ILogShareProvider logShareProvider,
        ISettingsProvider settingsProvider,
        IDialogService dialogService)
    {
        _logger = logger;
        _logShareProvider = logShareProvider;
        _settingsProvider = settingsProvider;
        _dialogService = dialogService;
    }

    public void Initialize()
    {
        AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
        TaskScheduler.UnobservedTaskException += TaskSchedulerOnUnobservedTaskException;
    }

    public async Task<bool> ReportCriticalError()
    {
        if (await _settingsProvider.IsNeverReportCriticalSet())
        {
            return false;
        }

        var lastReportedCriticalTime = await _settingsProvider.GetLastReportedCritical();

        // Both Yes and No below move the stored report time to now, so the next call passes a
        // later time to this generator.
        var logText = await _logShareProvider.GenerateLogTextAsync(LogLevel.Critical, lastReportedCriticalTime);

        if (string.IsNullOrEmpty(logText))
        {
            // No new Criticals
            return false;
        }

        var dialogVm = App.Current.Host!.Services.GetService<ErrorReportingDialogViewModel>()!;

        var result = await _dialogService.ShowCustomDialog(dialogVm);

        // Never sets the persistent opt-out that is checked at the top of this method. Any other
        // Result value falls through to false without touching settings.
        switch (result.Result)
        {
            case ErrorReportingResult.Never:
                await _settingsProvider.SetNeverReportCritical(true);
                return false;
            case ErrorReportingResult.No:
                await _settingsProvider.SetLastReportedCritical(DateTimeOffset.Now);
                return false;
            case ErrorReportingResult.Yes:
                await _settingsProvider.SetLastReportedCritical(DateTimeOffset.Now);
                return true;
        }

        return false;
    }

    /// <summary>
    /// Logs every inner exception of the aggregate at Error level, with a fixed prefix before its
    /// message.
    /// </summary>
    private void TaskSchedulerOnUnobservedTaskException(object? sender, UnobservedTaskExceptionEventArgs e)
    {
        foreach (var inner in e.Exception.InnerExceptions)
        {
            _logger.LogError(inner, "{Message}", "A Task Exception was Unobserved\n" + inner.Message);
        }
    }

    /// <summary>
    /// Exception objects that are not Exception instances are ignored. When the runtime reports
    /// that the process is terminating, the application host is disposed after the critical entry
    /// is logged.
    /// </summary>
    private void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs args)
    {
        if (args.ExceptionObject is not Exception e) return;
        _logger.LogCritical(e, "{Message}", "An Unhandled Exception Occurred\n" + e.Message);

        if (args.IsTerminating)
        {
            App.Current.Host!.Dispose();
        }
    }
}
