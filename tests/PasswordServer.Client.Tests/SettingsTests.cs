/*
 * Changes each user setting through the settings view, then checks the stored values through a
 * second SettingsProvider that acts as a restart. That provider opens SecureStorage under the
 * device id joined to the app's assembly name, so it reads the same store as the running app. The
 * language choice is checked on TranslationSource's culture, and the finally writes the earlier
 * values back.
 */
using System.Globalization;
using Avalonia.Headless.XUnit;
using PasswordServer.Client.Desktop;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Providers.Implementations;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Resources;
using PasswordServer.Client.ViewModels;

namespace PasswordServer.Client.Tests;

public class SettingsTests
{
    [AvaloniaFact(Timeout = 120_000)]
    public async Task Each_setting_changed_is_kept_after_a_restart_and_the_language_follows_the_choice()
    {
        var url = await AppSession.StartServerAsync();
        AppSession.ShowMainWindow();
        await AppSession.SignInAsync(url);
        AppSession.Main.TabChanged(3);
        // A non-null SelectedLanguage is taken as the sign that the stored values have loaded.
        var settings = await AppSession.WaitFor(() => AppSession.Main.SettingsContent as SettingsViewModel is { SelectedLanguage: not null } s ? s : null, "the settings");
        // The server signed in to is remembered, and listed.
        Assert.Contains(url, settings.ServerList);

        // Kept as one tuple so the finally can restore exactly these values in a single
        // deconstructing assignment.
        var stored = (settings.AutoLockTimeout, settings.AutomaticOfflineSync, settings.SyncOfflineAttachments, settings.ExperimentalBreadcrumbsEnabled, settings.NeverReportErrors);

        try
        {
            settings.AutoLockTimeout = 7;
            settings.AutomaticOfflineSync = true;
            settings.SyncOfflineAttachments = true;
            settings.ExperimentalBreadcrumbsEnabled = false;
            settings.NeverReportErrors = true;
            // Removes the server just signed in to from the remembered list; the restarted
            // provider must then not list it.
            await settings.DeleteServerEntry(url);
            settings.SelectedLanguage = "de";
            await AppSession.WaitFor(() => TranslationSource.Instance.CurrentCulture?.Name == "de", "German");

            // A restart reads the same storage afresh.
            var storage = new SecureStorage();
            storage.Initialize($"{await AppSession.Service<IDeviceInfoProvider>().GetDeviceId()}.{typeof(App).Assembly.GetName().Name}");
            var restarted = new SettingsProvider(storage);
            // The language is stored last. The running app may be rewriting the file while it is
            // read here, so a read that meets it half-written is tried again.
            for (var i = 0; i < 500 && await ReadLanguageOrNull(restarted) != "de"; i++) await Task.Delay(20);
            Assert.True(await restarted.IsNeverReportCriticalSet());
            Assert.Equal(7, await restarted.GetAutoLockTimeoutAsync());
            Assert.True(await restarted.IsAutomaticOfflineSyncAsync());
            Assert.True(await restarted.SyncOfflineAttachmentsAsync());
            Assert.False(await restarted.IsBreadcrumbsFeatureEnabledAsync());
            Assert.DoesNotContain(url, await restarted.GetServerList());
            Assert.Equal("de", await restarted.GetSelectedLanguageAsync());

            // Device settings go back to the machine's language.
            settings.SelectedLanguage = ISettingsProvider.DeviceSettingsLanguageCode;
            await AppSession.WaitFor(() => Equals(TranslationSource.Instance.CurrentCulture, CultureInfo.InstalledUICulture), "the machine's language");
            // The resource class's culture must follow as well, or its strings would still come
            // out in German.
            Assert.Equal(CultureInfo.InstalledUICulture, LocalizableStrings.Culture);
        }
        finally
        {
            (settings.AutoLockTimeout, settings.AutomaticOfflineSync, settings.SyncOfflineAttachments, settings.ExperimentalBreadcrumbsEnabled, settings.NeverReportErrors) = stored;
            await AppSession.SignOutAsync();
        }
    }

    /// <summary>
    /// Returns null instead of throwing when the settings file is met half-written, so the polling
    /// loop simply tries again; any other exception still fails the test.
    /// </summary>
    private static async Task<string?> ReadLanguageOrNull(SettingsProvider settings)
    {
        try
        {
            return await settings.GetSelectedLanguageAsync();
        }
        catch (System.Text.Json.JsonException)
        {
            return null;
        }
    }
}
