/*
 * Signs in to the replacement server through the headless app, then sets the static API version to
 * 6 so the app treats the server as older. It checks that the new-server-version announcement
 * counts as unread high priority, is the only item in the announcements view, and stops counting
 * as unread once shown. The finally block restores version 7 and signs out, because the app and
 * its static settings carry over to later tests.
 */
using Avalonia.Headless.XUnit;
using PasswordServer.Client.Api;
using PasswordServer.Client.Resources;
using PasswordServer.Client.Services.Interfaces;
using PasswordServer.Client.ViewModels;

namespace PasswordServer.Client.Tests;

public class AnnouncementsTests
{
    [AvaloniaFact(Timeout = 120_000)]
    public async Task An_announcement_for_an_older_server_is_listed_then_read()
    {
        var url = await AppSession.StartServerAsync();
        AppSession.ShowMainWindow();
        await AppSession.SignInAsync(url);
        var announcements = AppSession.Service<IAnnouncementService>();
        // The replacement server speaks the newest API; an older one (as the app assumes before a
        // server answers, e.g. signed in offline) has the new-server-version announcement.
        ApiSettings.ApiVersion = 6;

        try
        {
            Assert.True(await announcements.HasUnreadHighPriorityAnnouncement());
            AppSession.Main.NavigateAnnouncements(new Avalonia.Controls.Button());
            // The probe gives null until the announcements view model is active and holds at least
            // one item, so WaitFor keeps running the UI thread for up to 20 s.
            var shown = await AppSession.WaitFor(() => AppSession.Main.ActiveViewModel as AnnouncementsViewModel is { Announcements.Count: > 0 } a ? a : null, "the announcements");

            Assert.Equal(LocalizableStrings.Announcement_NewServerVersion_Title, Assert.Single(shown.Announcements).Title);
            // Seen, it is read.
            for (var i = 0; i < 500 && await announcements.HasUnreadHighPriorityAnnouncement(); i++) await Task.Delay(20);
            // The loop above polls for up to 500 × 20 ms, about 10 s, so this assertion fails only
            // if the flag stays set that long.
            Assert.False(await announcements.HasUnreadHighPriorityAnnouncement());
        }
        finally
        {
            ApiSettings.ApiVersion = 7;
            await AppSession.SignOutAsync();
        }
    }
}
