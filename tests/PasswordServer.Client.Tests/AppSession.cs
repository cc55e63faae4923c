using System.Net.Http;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Headless;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using PasswordServer.Client.Desktop;
using PasswordServer.Client.ViewModels;
using PasswordServer.Client.Views;

[assembly: AvaloniaTestApplication(typeof(PasswordServer.Client.Tests.AppSession))]
[assembly: CollectionBehavior(DisableTestParallelization = true)]
// One app for the run, as a user has one: the app caches its views for the process.
[assembly: AvaloniaTestIsolation(AvaloniaTestIsolationLevel.PerAssembly)]

namespace PasswordServer.Client.Tests;

/// <summary>
/// The app as Program builds it, on the headless platform, with its own home folder; the replacement
/// server on a free loopback port; and a browser played through the xdg-open the app starts.
/// </summary>
public static class AppSession
{
    private static readonly string Home = Directory.CreateTempSubdirectory("client-tests").FullName;
    private static readonly string OpenedUrls = Path.Combine(Home, "opened-urls");

    public static AppBuilder BuildAvaloniaApp()
    {
        Environment.SetEnvironmentVariable("HOME", Home);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
        Directory.CreateDirectory(Path.Combine(Home, ".config"));
        Directory.CreateDirectory(Path.Combine(Home, ".local", "share"));
        var bin = Directory.CreateDirectory(Path.Combine(Home, "bin")).FullName;
        File.WriteAllText(Path.Combine(bin, "xdg-open"), $"#!/bin/sh\nprintf '%s\\n' \"$1\" >> '{OpenedUrls}'\n");
        File.SetUnixFileMode(Path.Combine(bin, "xdg-open"), (UnixFileMode)0b111_101_101);
        Environment.SetEnvironmentVariable("PATH", $"{bin}:{Environment.GetEnvironmentVariable("PATH")}");
        var builder = AppBuilder.Configure<App>()
            .UseHeadless(new AvaloniaHeadlessPlatformOptions())
            .WithInterFont()
            .AfterSetup(Program.RegisterPlatformDependencies);
        // The desktop lifetime App opens its window under, held without being started.
        typeof(AppBuilder).GetField("_lifetime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!
            .SetValue(builder, new ClassicDesktopStyleApplicationLifetime());
        return builder;
    }

    public static T Service<T>() where T : notnull => App.Current.Host.Services.GetRequiredService<T>();

    public static MainViewModel Main => Service<MainViewModel>();

    private static readonly Dictionary<string, WebApplication> Servers = [];

    /// <summary>
    /// The replacement server with the example seed data (extra settings as "--Name", "value"), started
    /// once for the run: what a test leaves running in the app may still call it afterwards.
    /// </summary>
    public static async Task<string> StartServerAsync(params string[] settings)
    {
        if (!Servers.TryGetValue(string.Join(" ", settings), out var server))
        {
            server = PasswordServer.Replacement.ServerProgram.Build([
                "--urls", "http://127.0.0.1:0", "--contentRoot", AppContext.BaseDirectory, "--SeedFile", "seed.json", .. settings]);
            await server.StartAsync();
            Servers[string.Join(" ", settings)] = server;
        }
        return server.Urls.First() + "/";
    }

    public static WebApplication ServerAt(string url) => Servers.Values.Single(s => s.Urls.First() + "/" == url);

    /// <summary>Runs the UI thread until the condition holds.</summary>
    public static async Task<T> WaitFor<T>(Func<T?> probe, string what, int seconds = 20)
    {
        for (var i = 0; i < seconds * 50; i++)
        {
            Dispatcher.UIThread.RunJobs();
            if (probe() is { } found && !Equals(found, false))
                return found;
            await Task.Delay(20);
        }
        throw new TimeoutException($"Waited in vain for {what} (shown: {Main.GlobalContent?.GetType().Name}, {Main.HomeContent?.GetType().Name}, tab {Main.SelectedTab}, {(Main.HomeContent as FolderViewModel)?.Items.Count})");
    }

    public static T WaitForView<T>(Visual root) where T : Visual =>
        WaitFor(() => root.GetVisualDescendants().OfType<T>().FirstOrDefault(), typeof(T).Name).GetAwaiter().GetResult();

    private static MainWindow? _window;

    /// <summary>
    /// The one main window, as App opens it under the desktop lifetime (which the headless platform
    /// holds without starting it).
    /// </summary>
    public static MainWindow ShowMainWindow()
    {
        if (_window == null)
        {
            var desktop = (ClassicDesktopStyleApplicationLifetime)App.Current.ApplicationLifetime!;
            for (var i = 0; i < 1000 && desktop.MainWindow == null; i++)
            {
                Dispatcher.UIThread.RunJobs();
                Thread.Sleep(20);
            }
            _window = (MainWindow)desktop.MainWindow!;
            _window.Show();
        }
        return _window;
    }

    /// <summary>The URL the app last had the browser open.</summary>
    public static Task<string> OpenedUrlAsync() => Task.Run(async () =>
    {
        // The browser has opened the URL once its line is written whole.
        for (var i = 0; i < 500 && !(File.Exists(OpenedUrls) && File.ReadAllText(OpenedUrls).EndsWith('\n')); i++) await Task.Delay(20);
        var lines = File.ReadAllLines(OpenedUrls);
        File.Delete(OpenedUrls);
        return lines.Last();
    });

    /// <summary>
    /// Plays the browser the app opened: follows the sign-in URL to the server's form, posts it with each
    /// password in turn until the server sends the browser back to the app. Returns the pages shown instead.
    /// </summary>
    public static async Task<List<string>> PlayBrowserAsync(string user, params string[] passwords)
    {
        var url = await OpenedUrlAsync();
        // The browser's user accepts the server's self-signed certificate.
        using var browser = new HttpClient(new HttpClientHandler
        {
            AllowAutoRedirect = false, ServerCertificateCustomValidationCallback = (_, _, _, _) => true
        });
        var page = await browser.GetAsync(url);
        var formUrl = new Uri(new Uri(url), page.Headers.Location!);
        var shown = new List<string>();
        if ((await browser.GetAsync(formUrl)).Headers.Location is { } refused)
        {
            await browser.GetAsync(refused);
            return shown;
        }
        foreach (var password in passwords)
        {
            var answer = await browser.PostAsync(formUrl, new FormUrlEncodedContent(
                new Dictionary<string, string> { ["username"] = user, ["password"] = password }));
            if (answer.Headers.Location is { } back)
            {
                await browser.GetAsync(back);
                break;
            }
            shown.Add(await answer.Content.ReadAsStringAsync());
        }
        return shown;
    }

    /// <summary>The dialog the app shows now, in its frame (another than <paramref name="answered"/>).</summary>
    public static Task<PasswordServer.Client.ViewModels.Dialogs.PrisavoDialogViewModel> DialogAsync(object? answered = null, int seconds = 20) =>
        WaitFor(() => ShowMainWindow().GetVisualDescendants().OfType<PasswordServer.Client.Views.Dialogs.PrisavoDialog>()
            .Select(d => d.DataContext).OfType<PasswordServer.Client.ViewModels.Dialogs.PrisavoDialogViewModel>().FirstOrDefault(d => d != answered), "a dialog", seconds);

    /// <summary>Signs in from the sign-in view, as the user does; ends on the folder view.</summary>
    public static async Task<FolderViewModel> SignInAsync(string url, string user = "alice", string password = "alice-password")
    {
        var signIn = await WaitFor(() => Main.GlobalContent as SignInViewModel, "the sign-in view");
        signIn.Server = url;
        var signingIn = signIn.SignIn();
        Assert.Empty(await PlayBrowserAsync(user, password));
        await signingIn;
        // The first sign-in shows the settings to review; the user then picks the home tab.
        Main.TabChanged(0);
        return await WaitFor(() => Main.HomeContent as FolderViewModel is { Items.Count: > 0 } folder ? folder : null, "the folder view");
    }

    /// <summary>Signs out from the menu, once the screens have finished loading, as a user would.</summary>
    public static async Task SignOutAsync()
    {
        for (int settled = 0, i = 0; settled < 10 && i < 500; i++, settled = Main.HomeContent?.IsBusy == true || Main.ActiveViewModel?.IsBusy == true ? 0 : settled + 1)
        {
            Dispatcher.UIThread.RunJobs();
            await Task.Delay(20);
        }
        await Main.LogoutAndNavigateToSignIn(new Avalonia.Controls.Button());
    }
}
