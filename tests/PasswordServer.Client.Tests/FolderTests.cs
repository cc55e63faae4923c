using Avalonia.Headless.XUnit;
using PasswordServer.Client.Api.Data;
using PasswordServer.Client.ViewModels;
using PasswordServer.Client.ViewModels.Dialogs;

namespace PasswordServer.Client.Tests;

public class FolderTests
{
    private static Task<FolderViewModel> Folder(string name) =>
        AppSession.WaitFor(() => AppSession.Main.HomeContent is FolderViewModel { IsBusy: false } f && f.Items.Any(i => i.Name == name) ? f : null, name);

    [AvaloniaFact(Timeout = 120_000)]
    public async Task A_folder_is_created_renamed_opened_in_the_web_app_and_deleted()
    {
        var url = await AppSession.StartServerAsync();
        AppSession.ShowMainWindow();
        var root = await AppSession.SignInAsync(url);

        try
        {
            root.FolderAddCommand();
            var add = await AppSession.WaitFor(() => AppSession.Main.HomeContent as FolderEditViewModel, "the new folder");
            add.FolderName = "Printers";
            add.SaveCommand.Execute(null);
            root = await Folder("Printers");

            var printers = (CredentialGroup)root.Items.Single(i => i.Name == "Printers").Data!;
            await root.SubfolderEditCommand(printers);
            var edit = await AppSession.WaitFor(() => AppSession.Main.HomeContent as FolderEditViewModel is { FolderName: "Printers" } e ? e : null, "the folder to rename");
            edit.FolderName = "Office printers";
            edit.SaveCommand.Execute(null);
            root = await Folder("Office printers");
            Assert.DoesNotContain(root.Items, i => i.Name == "Printers");

            printers = (CredentialGroup)root.Items.Single(i => i.Name == "Office printers").Data!;
            await root.OpenFolderInWebAppCommand(printers);
            Assert.Equal($"{url}WebClient/Main?itemId={printers.Id}", await AppSession.OpenedUrlAsync());

            var deleting = root.SubfolderDeleteCommand(printers);
            var confirm = await AppSession.DialogAsync();
            ((DeleteFolderDialogViewModel)confirm.Content!).Comment = "moved to the new office";
            confirm.OkButtonCommand();
            await deleting;
            root = await Folder("Servers");
            Assert.DoesNotContain(root.Items, i => i.Name == "Office printers");
        }
        finally
        {
            await AppSession.SignOutAsync();
        }
    }
}
