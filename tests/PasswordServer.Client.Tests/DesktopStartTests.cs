using Avalonia.Headless.XUnit;
using PasswordServer.Client.ViewModels;
using PasswordServer.Client.Views;

namespace PasswordServer.Client.Tests;

public class DesktopStartTests
{
    [AvaloniaFact(Timeout = 120_000)]
    public void Opens_on_the_sign_in_view()
    {
        var window = AppSession.ShowMainWindow();

        var signIn = AppSession.WaitForView<SignInAuthCodeView>(window);

        Assert.IsType<SignInViewModel>(signIn.DataContext);
    }
}
