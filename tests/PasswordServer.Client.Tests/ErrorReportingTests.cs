using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using Microsoft.Extensions.Logging;
using PasswordServer.Client.Logging;
using PasswordServer.Client.Services.Interfaces;
using PasswordServer.Client.ViewModels.Dialogs;
using PasswordServer.Client.Views.Dialogs;

namespace PasswordServer.Client.Tests;

public class ErrorReportingTests
{
    private static Task<ErrorReportingDialogViewModel> Prompt() => AppSession.WaitFor(() => AppSession.ShowMainWindow().GetVisualDescendants()
        .OfType<ErrorReportingDialog>().Select(d => d.DataContext).OfType<ErrorReportingDialogViewModel>().FirstOrDefault(), "the report prompt");

    [AvaloniaFact]
    public async Task A_critical_error_is_offered_for_report_once_and_never_after_never()
    {
        AppSession.ShowMainWindow();
        var logger = AppSession.Service<ILogger<App>>();
        var reporting = AppSession.Service<IErrorReportingService>();

        logger.LogCritical("The first crash");
        // The shared log text holds the logged line.
        var logs = AppSession.Service<ILogShareProvider>();
        for (var i = 0; i < 100 && !(await logs.GenerateLogTextAsync(LogLevel.Information, DateTimeOffset.Now.AddDays(-30))).Contains("The first crash"); i++)
        {
            await Task.Delay(20);
        }
        Assert.Contains("The first crash", await logs.GenerateLogTextAsync(LogLevel.Information, DateTimeOffset.Now.AddDays(-30)));
        var asking = reporting.ReportCriticalError();
        (await Prompt()).CancelButtonCommand();
        Assert.False(await asking);
        // No new critical error since the answer: no prompt.
        Assert.False(await reporting.ReportCriticalError());

        logger.LogCritical("The second crash");
        asking = reporting.ReportCriticalError();
        (await Prompt()).NeverButtonCommand();
        Assert.False(await asking);
        logger.LogCritical("The third crash");
        Assert.False(await reporting.ReportCriticalError());
    }
}
