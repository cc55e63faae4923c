using Avalonia.Headless.XUnit;
using PasswordServer.Client.DataAccess.Interfaces;
using PasswordServer.Client.ViewModels;
using PasswordServer.Client.ViewModels.Dialogs;

namespace PasswordServer.Client.Tests;

public class OfflineTests
{
    [AvaloniaFact]
    public async Task Working_offline_keeps_the_tree_and_secrets_on_the_device()
    {
        var url = await AppSession.StartServerAsync();
        AppSession.ShowMainWindow();
        await AppSession.SignInAsync(url);

        try
        {
            AppSession.Main.WorkOffline();
            var confirm = await AppSession.DialogAsync();
            Assert.Equal(4, ((OfflineConfirmationDialogViewModel)confirm.Content!).NumberOfCredentials);
            confirm.OkButtonCommand();
            var prompt = await AppSession.DialogAsync(confirm);
            var password = (PasswordPromptDialogViewModel)prompt.Content!;
            // The server's policy: at least 8 characters, with lower and upper case and a digit.
            password.Password = "short";
            prompt.OkButtonCommand();
            await AppSession.WaitFor(() => password.ErrorMessage, "the policy refusal");
            password.Password = "Offline#2026";
            prompt.OkButtonCommand();
            await AppSession.WaitFor(() => AppSession.Main.IsOffline, "offline");

            var data = AppSession.Service<ICredentialDataAccess>();
            var root = await AppSession.Service<ICredentialGroupDataAccess>().GetRootCredentialGroup();
            Assert.Equal(["Servers", "Web"], root.Children.Select(c => c.Name).Order());
            var servers = await AppSession.Service<ICredentialGroupDataAccess>().GetCredentialGroup(root.Children.Single(c => c.Name == "Servers").Id);
            var mail = servers.Credentials.Single(c => c.Name == "Mail server");
            Assert.Equal("M@il-Serv3r", await data.GetCredentialPassword(mail.Id));
        }
        finally
        {
            AppSession.Main.WorkOnline();
            await AppSession.WaitFor(() => !AppSession.Main.IsOffline, "online");
            await AppSession.SignOutAsync();
        }
    }
}
