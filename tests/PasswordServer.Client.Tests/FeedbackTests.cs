/*
 * Checks the feedback form and the About page in the signed-in app. The feedback test points the
 * app's FeedbackUrl setting at the started test server and submits an empty form to see both
 * required-field messages. It then sends two messages and reads them from the server's
 * FeedbackInbox service, the second with logs and device info turned off. The About test checks
 * the application name and a version text built from the app assembly's version. Both sign out in
 * finally.
 */
using Avalonia.Headless.XUnit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using PasswordServer.Client.Resources;
using PasswordServer.Client.ViewModels;
using PasswordServer.Client.ViewModels.Dialogs;
using PasswordServer.Replacement;

namespace PasswordServer.Client.Tests;

public class FeedbackTests
{
    [AvaloniaFact(Timeout = 120_000)]
    public async Task Feedback_asks_for_name_and_message_then_arrives_with_the_logs_or_without()
    {
        var url = await AppSession.StartServerAsync();
        AppSession.ShowMainWindow();
        await AppSession.SignInAsync(url);
        // The setting that points the feedback service at this machine.
        AppSession.Service<IConfiguration>()["FeedbackUrl"] = url;

        try
        {
            // A fresh Button fills the sender argument the navigation method takes.
            AppSession.Main.NavigateFeedback(new Avalonia.Controls.Button());
            var feedback = await AppSession.WaitFor(() => AppSession.Main.ActiveViewModel as FeedbackViewModel, "the feedback form");

            // Nothing is filled in yet, so the one message box must name both the name and the
            // message as required.
            feedback.SubmitFeedbackCommand.Execute(null);
            var missing = await AppSession.DialogAsync();
            var text = ((MessageBoxViewModel)missing.Content!).Message;
            Assert.Contains(LocalizableStrings.FeedbackView_NameRequired, text);
            Assert.Contains(LocalizableStrings.FeedbackView_MessageRequired, text);
            missing.OkButtonCommand();

            feedback.Name = "Alice";
            feedback.Email = "alice@example.org";
            feedback.Message = "The generator is great";
            feedback.SubmitFeedbackCommand.Execute(null);

            var inbox = AppSession.ServerAt(url).Services.GetRequiredService<FeedbackInbox>();
            // Delivery is asynchronous; WaitFor polls the inbox until an entry holding the message
            // text turns up, then returns it for the sender check.
            var arrived = await AppSession.WaitFor(() => inbox.FirstOrDefault(f => f.Contains("The generator is great")), "the feedback at the server");
            Assert.Contains("Alice", arrived);

            // Sent, the form closes. Without any logs it goes as the message alone.
            await AppSession.WaitFor(() => AppSession.Main.ActiveViewModel is FolderViewModel, "the folders");
            AppSession.Main.NavigateFeedback(new Avalonia.Controls.Button());
            feedback = await AppSession.WaitFor(() => AppSession.Main.ActiveViewModel as FeedbackViewModel, "the feedback form again");
            (feedback.Name, feedback.Message) = ("Alice", "Offline works too");
            (feedback.IncludeLogs, feedback.IncludeExtendedLogs, feedback.IncludeDeviceInfo) = (false, false, false);
            feedback.SubmitFeedbackCommand.Execute(null);
            // Only arrival is checked here, found by its message text.
            await AppSession.WaitFor(() => inbox.FirstOrDefault(f => f.Contains("Offline works too")), "the feedback without logs at the server");
        }
        finally
        {
            await AppSession.SignOutAsync();
        }
    }

    [AvaloniaFact(Timeout = 120_000)]
    public async Task About_names_the_desktop_app_and_its_version()
    {
        var url = await AppSession.StartServerAsync();
        AppSession.ShowMainWindow();
        await AppSession.SignInAsync(url);

        try
        {
            AppSession.Main.NavigateAbout(new Avalonia.Controls.Button());
            // ApplicationInfo can be filled after the view model appears, so the wait also
            // requires it to be set.
            var about = await AppSession.WaitFor(() => AppSession.Main.ActiveViewModel as AboutViewModel is { ApplicationInfo: not null } a ? a : null, "About");

            Assert.Equal(LocalizableStrings.AboutPage_ApplicationNameDesktopClient, about.ApplicationInfo.Name);
            // The expected text is formatted from the App assembly's version, so the check follows
            // whatever version the build stamps.
            Assert.Equal(string.Format(LocalizableStrings.AboutPage_VersionText, typeof(App).Assembly.GetName().Version), about.ApplicationInfo.Version);
        }
        finally
        {
            await AppSession.SignOutAsync();
        }
    }
}
