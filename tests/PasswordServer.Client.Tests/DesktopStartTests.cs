/*
 * Checks the desktop window without a server: it opens on the sign-in view bound to a
 * SignInViewModel, and switching the theme variant gives the menu button's icon a different image
 * source.
 */
using Avalonia.Controls;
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

    [AvaloniaFact(Timeout = 120_000)]
    public async Task A_theme_change_recolours_the_icons()
    {
        var menu = (Image)AppSession.WaitForView<MainView>(AppSession.ShowMainWindow()).FindControl<Button>("MenuButton")!.Content!;
        var dark = menu.Source;

        // A fresh Button fills the sender argument the method takes.
        AppSession.Main.NextThemeVariant(new Button());
        try
        {
            // The source captured before the switch is the reference, so the wait ends once the
            // icon has been rebuilt for the new theme.
            await AppSession.WaitFor(() => menu.Source != dark, "the icon in the light theme's colour");
        }
        finally
        {
            AppSession.Main.NextThemeVariant(new Button());
        }
    }
}
