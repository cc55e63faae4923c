/*
 * Checks when the app offers to report a critical error. Critical lines are written through the
 * app's logger, and the test waits until the shared log text shows them before calling
 * ReportCriticalError and answering the prompt found in the window. A cancelled prompt yields
 * false, and no prompt comes again without a new critical error. After Never is chosen, later
 * crashes are no longer offered.
 */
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
    /// <summary>The report prompt shown now (another than <paramref name="answered"/>, which may still be closing).</summary>
    private static Task<ErrorReportingDialogViewModel> Prompt(object? answered = null) => AppSession.WaitFor(() => AppSession.ShowMainWindow().GetVisualDescendants()
        .OfType<ErrorReportingDialog>().Select(d => d.DataContext).OfType<ErrorReportingDialogViewModel>().FirstOrDefault(d => d != answered), "the report prompt");

    [AvaloniaFact(Timeout = 120_000)]
    public async Task A_critical_error_is_offered_for_report_once_and_never_after_never()
    {
        AppSession.ShowMainWindow();
        var logger = AppSession.Service<ILogger<App>>();
        var reporting = AppSession.Service<IErrorReportingService>();

        var logs = AppSession.Service<ILogShareProvider>();
        // Logged once the shared log text holds the line.
        async Task Crash(string text)
        {
            logger.LogCritical(text);
            // Polls up to 100 times, 20 ms apart, for about two seconds, until the log text of the
            // last 30 days holds the line; the loop ends quietly if it never does, so the first
            // crash is asserted right after.
            for (var i = 0; i < 100 && !(await logs.GenerateLogTextAsync(LogLevel.Information, DateTimeOffset.Now.AddDays(-30))).Contains(text); i++)
            {
                await Task.Delay(20);
            }
        }

        await Crash("The first crash");
        Assert.Contains("The first crash", await logs.GenerateLogTextAsync(LogLevel.Information, DateTimeOffset.Now.AddDays(-30)));
        // Not awaited until the prompt has been answered, since the task completes only then.
        var asking = reporting.ReportCriticalError();
        var prompt = await Prompt();
        prompt.CancelButtonCommand();
        Assert.False(await asking);
        // No new critical error since the answer: no prompt.
        Assert.False(await reporting.ReportCriticalError());

        await Crash("The second crash");
        asking = reporting.ReportCriticalError();
        (await Prompt(prompt)).NeverButtonCommand();
        Assert.False(await asking);
        await Crash("The third crash");
        // The third crash is logged and waited for, yet the call returns false without any prompt,
        // as Never was chosen.
        Assert.False(await reporting.ReportCriticalError());
    }
}
