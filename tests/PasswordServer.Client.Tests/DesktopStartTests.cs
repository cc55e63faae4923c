using Avalonia;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Microsoft.Extensions.DependencyInjection;
using PasswordServer.Client.Desktop;
using PasswordServer.Client.ViewModels;
using PasswordServer.Client.Views;

[assembly: AvaloniaTestApplication(typeof(PasswordServer.Client.Tests.DesktopStartTests))]

namespace PasswordServer.Client.Tests;

public class DesktopStartTests
{
    // The app as Program builds it, on the headless platform.
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<App>()
            .UseHeadless(new AvaloniaHeadlessPlatformOptions())
            .WithInterFont()
            .AfterSetup(Program.RegisterPlatformDependencies);

    public static MainWindow ShowMainWindow()
    {
        var window = new MainWindow { DataContext = App.Current.Host.Services.GetRequiredService<MainViewModel>() };
        window.Show();
        return window;
    }

    public static T WaitFor<T>(Visual root) where T : Visual
    {
        for (var i = 0; i < 500; i++)
        {
            Dispatcher.UIThread.RunJobs();
            if (root.GetVisualDescendants().OfType<T>().FirstOrDefault() is { } found)
                return found;
            Thread.Sleep(20);
        }
        throw new TimeoutException($"No {typeof(T).Name} appeared");
    }

    [AvaloniaFact]
    public void Opens_on_the_sign_in_view()
    {
        var window = ShowMainWindow();

        var signIn = WaitFor<SignInAuthCodeView>(window);

        Assert.IsType<SignInViewModel>(signIn.DataContext);
    }
}
