/*
 * Exercises online sign-in through the headless main window against a started server. Extra
 * arguments to StartServerAsync shape each case: a short token lifetime, a refused client, or an
 * HTTPS address. PlayBrowserAsync plays the browser login with a user name and passwords in turn,
 * and returns the login pages that were shown again. Sign-in calls are started first and awaited
 * only after the dialogs or the browser they wait on have been answered.
 */
using Avalonia.Headless.XUnit;
using PasswordServer.Client.Api.Authentication;
using PasswordServer.Client.Data;
using PasswordServer.Client.Exceptions;
using PasswordServer.Client.Resources;
using PasswordServer.Client.ViewModels.Dialogs;
using PasswordServer.Client.ViewModels;
using Prisavo.Client.Authentication;

namespace PasswordServer.Client.Tests;

public class SignInTests
{
    [AvaloniaFact(Timeout = 120_000)]
    public async Task Sign_in_lands_on_the_root_folder_and_sign_out_returns_to_sign_in()
    {
        var url = await AppSession.StartServerAsync();
        AppSession.ShowMainWindow();

        var root = await AppSession.SignInAsync(url);

        // The root view lists Favourites ahead of the two groups found at the root.
        Assert.Equal(["Favourites", "Servers", "Web"], root.Items.Select(i => i.Name));
        await AppSession.SignOutAsync();
        await AppSession.WaitFor(() => AppSession.Main.GlobalContent as SignInViewModel, "the sign-in view");
        // Signing out must also log the authentication service out, not only show the sign-in view
        // again.
        Assert.False(AppSession.Service<IOfflineAccountAuthenticationService>().IsLoggedIn);
    }

    [AvaloniaFact(Timeout = 120_000)]
    public async Task Opening_a_subfolder_shows_its_items_and_breadcrumbs()
    {
        var url = await AppSession.StartServerAsync();
        AppSession.ShowMainWindow();
        var root = await AppSession.SignInAsync(url);

        try
        {
            root.NavigateToFolderCommand(root.Items.Single(i => i.Name == "Servers").Id);
            var servers = await AppSession.WaitFor(() => AppSession.Main.HomeContent is FolderViewModel { Title: "Servers", RootName: "Root", Items.Count: > 0 } f ? f : null, "the Servers folder");

            // Groups come before entries, and each kind is in name order.
            Assert.Equal(["Databases", "Backup server", "Mail server"], servers.Items.Select(i => i.Name));
            Assert.Equal([FolderViewItemType.Group, FolderViewItemType.Entry, FolderViewItemType.Entry], servers.Items.Select(i => i.Type));
            // Root > Servers >: Root is the top link, the rest is laid out right to left.
            Assert.Equal([">", "Servers", ">"], servers.Breadcrumbs.Select(b => b.Text));
            // The "Servers" crumb carries that folder's id, so clicking it would navigate there.
            Assert.Equal(root.Items.Single(i => i.Name == "Servers").Id, servers.Breadcrumbs[1].FolderId);
        }
        finally
        {
            await AppSession.SignOutAsync();
        }
    }

    [AvaloniaFact(Timeout = 120_000)]
    public async Task A_wrong_password_shows_the_form_again_and_the_right_one_signs_in()
    {
        var url = await AppSession.StartServerAsync();
        AppSession.ShowMainWindow();
        var signIn = await AppSession.WaitFor(() => AppSession.Main.GlobalContent as SignInViewModel, "the sign-in view");
        signIn.Server = url;

        // Not awaited yet: the sign-in waits on the browser, which PlayBrowserAsync drives with
        // the wrong password and then the right one.
        var signingIn = signIn.SignIn();
        var pages = await AppSession.PlayBrowserAsync("alice", "wrong", "alice-password");
        await signingIn;

        // Exactly one page was shown again, the one after the wrong password, and it carries the
        // error text.
        Assert.Contains("The user name or password is wrong.", Assert.Single(pages));
        Assert.True(AppSession.Service<IOfflineAccountAuthenticationService>().IsLoggedIn);
        await AppSession.SignOutAsync();
    }

    [AvaloniaFact(Timeout = 120_000)]
    public async Task A_stored_refresh_token_brings_the_session_back()
    {
        var url = await AppSession.StartServerAsync();
        AppSession.ShowMainWindow();
        await AppSession.SignInAsync(url);
        var auth = AppSession.Service<IOfflineAccountAuthenticationService>();

        try
        {
            // What a restart loses: the access token in memory.
            await auth.ClearAccessToken();

            // The refresh token the service keeps must yield a new, non-empty access token.
            Assert.False(string.IsNullOrEmpty(await auth.GetOrRefreshAccessToken()));
        }
        finally
        {
            await AppSession.SignOutAsync();
        }
    }

    [AvaloniaFact(Timeout = 120_000)]
    public async Task A_session_the_server_no_longer_accepts_asks_to_sign_in_again_and_returns()
    {
        // Access tokens live 3 seconds, so the wait below for the app's token to run out stays
        // short.
        var url = await AppSession.StartServerAsync("--AccessTokenLifetimeSeconds", "3");
        AppSession.ShowMainWindow();
        await AppSession.SignInAsync(url);
        var auth = AppSession.Service<IOfflineAccountAuthenticationService>();

        try
        {
            // Someone else uses the app's refresh token up, and the access token runs out.
            using var other = new HttpClient();
            var used = await other.PostAsync(url + "connect/token", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["client_id"] = AppSession.Service<PasswordServer.Client.Api.IApiSettings>().AppIdentifier,
                ["grant_type"] = "refresh_token",
                ["refresh_token"] = (await ((AuthCodeAccountAuthenticationService)auth).GetRefreshTokenAsync())!
            }));
            Assert.True(used.IsSuccessStatusCode);
            await AppSession.WaitFor(() => auth.AccessToken == null, "the access token to run out");

            // Moving to tab 1 needs the server, which now refuses the session, so the
            // session-timeout message box appears.
            AppSession.Main.TabChanged(1);
            var dialog = await AppSession.DialogAsync();
            Assert.Equal(LocalizableStrings.ServerSessionTimeout, ((MessageBoxViewModel)dialog.Content!).Message);
            dialog.OkButtonCommand();
            var signIn = await AppSession.WaitFor(() => AppSession.Main.GlobalContent as SignInViewModel, "the sign-in view");

            // The sign-in view keeps the server address that was in use.
            Assert.Equal(url, signIn.Server);
            var signingIn = signIn.SignIn();
            // Empty: no page was shown again, because the right password was used.
            Assert.Empty(await AppSession.PlayBrowserAsync("alice", "alice-password"));
            await signingIn;
            // After the new sign-in the app returns to the tab the user was opening, Search, with
            // the tabs shown.
            await AppSession.WaitFor(() => AppSession.Main is { ShowTabs: true, SelectedTab: 1, ActiveViewModel: SearchViewModel }, "the Search tab again");
        }
        finally
        {
            await AppSession.SignOutAsync();
        }
    }

    [AvaloniaFact(Timeout = 120_000)]
    public async Task A_server_that_refuses_this_app_restricts_sign_in()
    {
        var url = await AppSession.StartServerAsync("--RefusedClients:0", "{LINUX-APP-IDENTIFIER-PLACEHOLDER}");
        AppSession.ShowMainWindow();
        var signIn = await AppSession.WaitFor(() => AppSession.Main.GlobalContent as SignInViewModel, "the sign-in view");
        signIn.Server = url;
        await AppSession.Service<PasswordServer.Client.Providers.Interfaces.ISettingsProvider>().SetServerVersion("9.5.0");

        // Called on the service instead of the view, so the exception it throws can be asserted.
        var authenticating = AppSession.Service<IOfflineAccountAuthenticationService>().AuthenticateAsync(url);
        await AppSession.PlayBrowserAsync("alice", "alice-password");

        await Assert.ThrowsAsync<AppRestrictedException>(() => authenticating);
    }

    [AvaloniaFact(Timeout = 120_000)]
    public async Task An_unknown_server_is_reported_and_stops_sign_in()
    {
        AppSession.ShowMainWindow();
        var signIn = await AppSession.WaitFor(() => AppSession.Main.GlobalContent as SignInViewModel, "the sign-in view");
        signIn.Server = "http://127.0.0.1:9"; // nothing listens on the discard port

        var signingIn = signIn.SignIn();
        var dialog = await AppSession.DialogAsync();

        Assert.Equal(LocalizableStrings.SignInView_ServerNotFoundErrorTitle, dialog.Title);
        dialog.OkButtonCommand();
        // Sign-in finishes once the error is acknowledged, and leaves no session.
        await signingIn;
        Assert.False(AppSession.Service<IOfflineAccountAuthenticationService>().IsLoggedIn);
    }

    [AvaloniaFact(Timeout = 120_000)]
    public async Task An_untrusted_certificate_is_asked_about_refused_then_trusted()
    {
        // Port 0 lets the server choose a free port; the app must ask about the server's HTTPS
        // certificate.
        var url = await AppSession.StartServerAsync("--urls", "https://127.0.0.1:0");
        AppSession.ShowMainWindow();
        var signIn = await AppSession.WaitFor(() => AppSession.Main.GlobalContent as SignInViewModel, "the sign-in view");
        signIn.Server = url;

        var refusing = signIn.SignIn();
        var question = await AppSession.DialogAsync();
        Assert.IsType<UntrustedCertificateDialogViewModel>(question.Content);
        // Refusing the certificate brings one more dialog, acknowledged with OK, before the
        // sign-in attempt ends.
        question.CancelButtonCommand();
        (await AppSession.DialogAsync(question)).OkButtonCommand();
        await refusing;
        Assert.False(AppSession.Service<IOfflineAccountAuthenticationService>().IsLoggedIn);

        // Second attempt: pressing OK on the certificate question accepts the certificate, and the
        // browser login then succeeds.
        var trusting = signIn.SignIn();
        (await AppSession.DialogAsync()).OkButtonCommand();
        Assert.Empty(await AppSession.PlayBrowserAsync("alice", "alice-password"));
        await trusting;
        Assert.True(AppSession.Service<IOfflineAccountAuthenticationService>().IsLoggedIn);
        await AppSession.SignOutAsync();
    }
}
