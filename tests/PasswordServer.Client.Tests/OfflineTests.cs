/*
 * Drives the headless app against a started server to check offline mode from start to finish. The
 * first test confirms going offline and is refused by the password policy when nothing is typed.
 * It then sets an offline password and reads the tree and a secret back through the data-access
 * services. After that it signs out, signs back in offline and returns online. The second test
 * turns on automatic offline sync before signing in, so the sign-in itself asks for the offline
 * password. Both tests go back online and sign out in their finally, because the static AppSession
 * is shared.
 */
using Avalonia.Headless.XUnit;
using PasswordServer.Client.DataAccess.Interfaces;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Services.Interfaces;
using PasswordServer.Client.ViewModels;
using PasswordServer.Client.ViewModels.Dialogs;

namespace PasswordServer.Client.Tests;

public class OfflineTests
{
    [AvaloniaFact(Timeout = 120_000)]
    public async Task Working_offline_keeps_the_tree_and_secrets_on_the_device()
    {
        var url = await AppSession.StartServerAsync();
        AppSession.ShowMainWindow();
        await AppSession.SignInAsync(url);

        try
        {
            AppSession.Main.WorkOffline();
            var confirm = await AppSession.DialogAsync();
            // The confirmation reports how many credentials the offline copy will hold; 4 is the
            // count this user has on the started server.
            Assert.Equal(4, ((OfflineConfirmationDialogViewModel)confirm.Content!).NumberOfCredentials);
            confirm.OkButtonCommand();
            var prompt = await AppSession.DialogAsync(confirm);
            var password = (PasswordPromptDialogViewModel)prompt.Content!;
            // The server's policy: at least 8 characters, with lower and upper case and a digit;
            // nothing typed is refused.
            prompt.OkButtonCommand();
            // The policy message shows that the refusal left the prompt open, so the same dialog
            // is submitted again below with a valid password.
            await AppSession.WaitFor(() => password.ErrorMessage, "the policy refusal");
            // Offline#2026 meets the policy above: 12 characters, with upper case, lower case and
            // digits.
            password.Password = "Offline#2026";
            prompt.OkButtonCommand();
            await AppSession.WaitFor(() => AppSession.Main.IsOffline, "offline");

            // Once offline, these services are read directly; getting the mail server's password
            // back shows that the secrets were copied, not only the names.
            var data = AppSession.Service<ICredentialDataAccess>();
            var root = await AppSession.Service<ICredentialGroupDataAccess>().GetRootCredentialGroup();
            // Sorted before comparing, so only the set of group names is checked, not the order
            // they are stored in.
            Assert.Equal(["Servers", "Web"], root.Children.Select(c => c.Name).Order());
            var servers = await AppSession.Service<ICredentialGroupDataAccess>().GetCredentialGroup(root.Children.Single(c => c.Name == "Servers").Id);
            var mail = servers.Credentials.Single(c => c.Name == "Mail server");
            Assert.Equal("M@il-Serv3r", await data.GetCredentialPassword(mail.Id));

            // Signed out, the user comes back offline with the offline password; a wrong one is refused.
            await AppSession.SignOutAsync();
            var signIn = await AppSession.WaitFor(() => AppSession.Main.GlobalContent as SignInViewModel, "the sign-in view");
            // Started but not awaited: it completes only after the offline sign-in dialog below is
            // answered.
            var signingIn = signIn.SignInOffline();
            var offline = await AppSession.DialogAsync(prompt);
            var entry = (OfflineSignInDialogViewModel)offline.Content!;
            // The dialog comes prefilled with the user and server that own the offline copy.
            Assert.Equal(("alice", url), (entry.Username, entry.Server));
            entry.Password = "Wrong#2026";
            offline.OkButtonCommand();
            await AppSession.WaitFor(() => entry.ErrorMessage, "the refusal");
            entry.Password = "Offline#2026";
            offline.OkButtonCommand();
            await signingIn;
            // Tab 0 is the folder view; the wait below needs it loaded and non-empty.
            AppSession.Main.TabChanged(0);
            await AppSession.WaitFor(() => AppSession.Main.HomeContent as FolderViewModel is { IsBusy: false, Items.Count: > 0 } f ? f : null, "the offline folders");
            Assert.True(AppSession.Main.IsOffline);

            // Online again (signed in offline, there is no session: the user signs in), the server answers.
            AppSession.Main.WorkOnline();
            // An offline sign-in leaves no server session, so going online needs a fresh sign-in
            // before the service reports being online.
            await AppSession.SignInAsync(url);
            Assert.False(await AppSession.Service<IOfflineService>().IsOfflineAsync());
        }
        finally
        {
            AppSession.Main.WorkOnline();
            await AppSession.WaitFor(() => !AppSession.Main.IsOffline, "online");
            await AppSession.SignOutAsync();
        }
    }

    [AvaloniaFact(Timeout = 120_000)]
    public async Task With_automatic_sync_each_sign_in_refreshes_the_offline_copy()
    {
        var url = await AppSession.StartServerAsync();
        AppSession.ShowMainWindow();
        // Set before signing in, so the sign-in itself raises the offline password prompt awaited
        // below.
        await AppSession.Service<ISettingsProvider>().SetIsAutomaticOfflineSyncAsync(true);
        var offline = AppSession.Service<IOfflineService>();

        try
        {
            await AppSession.SignInAsync(url);
            var prompt = await AppSession.DialogAsync();
            var password = (PasswordPromptDialogViewModel)prompt.Content!;
            (password.Password, password.ConfirmPassword) = ("Automatic#2026", "Automatic#2026");
            prompt.OkButtonCommand();
            // Polls up to 500 times at 20 ms each, about 10 seconds, and stops early once the key
            // stored by the sync checks out.
            for (var i = 0; i < 500 && !await offline.IsValidOfflineKeyAsync(url, "alice", "Automatic#2026"); i++) await Task.Delay(20);

            // Switches offline through the service with the same credentials, skipping the dialogs
            // that the first test goes through.
            await offline.WorkOfflineAsync(url, "alice", "Automatic#2026");
            var servers = (await AppSession.Service<ICredentialGroupDataAccess>().GetRootCredentialGroup()).Children.Single(c => c.Name == "Servers");
            var mail = (await AppSession.Service<ICredentialGroupDataAccess>().GetCredentialGroup(servers.Id)).Credentials.Single(c => c.Name == "Mail server");
            Assert.Equal("M@il-Serv3r", await AppSession.Service<ICredentialDataAccess>().GetCredentialPassword(mail.Id));
        }
        finally
        {
            // Turned off again so that later sign-ins do not prompt for an offline password.
            await AppSession.Service<ISettingsProvider>().SetIsAutomaticOfflineSyncAsync(false);
            await offline.WorkOnlineAsync();
            await AppSession.SignOutAsync();
        }
    }
}
