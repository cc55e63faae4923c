/*
 * Checks folder handling in the signed-in app against a test server. Folder waits for a non-busy
 * folder view that lists a given name, and AddFolderAsync creates a folder and returns the
 * reloaded view that lists it. The tests rename a subfolder, open it in the web app and delete it
 * with a comment, then list the favourites. The last deletes the open folder, which must bring
 * back the same parent view without it. Each test signs out in finally.
 */
using Avalonia.Headless.XUnit;
using PasswordServer.Client.Api.Data;
using PasswordServer.Client.ViewModels;
using PasswordServer.Client.ViewModels.Dialogs;

namespace PasswordServer.Client.Tests;

public class FolderTests
{
    /// <summary>
    /// The name doubles as the WaitFor description, so a timeout names the entry that never
    /// appeared.
    /// </summary>
    private static Task<FolderViewModel> Folder(string name) =>
        AppSession.WaitFor(() => AppSession.Main.HomeContent is FolderViewModel { IsBusy: false } f && f.Items.Any(i => i.Name == name) ? f : null, name);

    private static async Task<FolderViewModel> AddFolderAsync(FolderViewModel folder, string name)
    {
        // The editor is not returned; it is picked up by waiting for it to become the home
        // content.
        folder.FolderAddCommand();
        var add = await AppSession.WaitFor(() => AppSession.Main.HomeContent as FolderEditViewModel, "the new folder");
        add.FolderName = name;
        add.SaveCommand.Execute(null);
        return await Folder(name);
    }

    [AvaloniaFact(Timeout = 120_000)]
    public async Task A_folder_is_created_renamed_opened_in_the_web_app_and_deleted()
    {
        var url = await AppSession.StartServerAsync();
        AppSession.ShowMainWindow();
        var root = await AppSession.SignInAsync(url);

        try
        {
            root = await AddFolderAsync(root, "Printers");

            var printers = (CredentialGroup)root.Items.Single(i => i.Name == "Printers").Data!;
            await root.SubfolderEditCommand(printers);
            var edit = await AppSession.WaitFor(() => AppSession.Main.HomeContent as FolderEditViewModel is { FolderName: "Printers" } e ? e : null, "the folder to rename");
            edit.FolderName = "Office printers";
            edit.SaveCommand.Execute(null);
            root = await Folder("Office printers");
            // Only the new name was waited for; the old one being absent shows the folder was
            // renamed, not added a second time.
            Assert.DoesNotContain(root.Items, i => i.Name == "Printers");

            printers = (CredentialGroup)root.Items.Single(i => i.Name == "Office printers").Data!;
            await root.OpenFolderInWebAppCommand(printers);
            // The expected address is the server url followed directly by WebClient/Main and the
            // folder's id, so it relies on url ending with a slash.
            Assert.Equal($"{url}WebClient/Main?itemId={printers.Id}", await AppSession.OpenedUrlAsync());

            // Not awaited until the confirmation's comment is set and OK pressed.
            var deleting = root.SubfolderDeleteCommand(printers);
            var confirm = await AppSession.DialogAsync();
            ((DeleteFolderDialogViewModel)confirm.Content!).Comment = "moved to the new office";
            confirm.OkButtonCommand();
            await deleting;
            // Servers is a seeded entry that stays, so seeing it shows the root has reloaded
            // before the deleted folder's absence is checked.
            root = await Folder("Servers");
            Assert.DoesNotContain(root.Items, i => i.Name == "Office printers");
        }
        finally
        {
            await AppSession.SignOutAsync();
        }
    }

    [AvaloniaFact(Timeout = 120_000)]
    public async Task Favourites_lists_the_favourite_entries_without_a_favourites_tile()
    {
        var url = await AppSession.StartServerAsync();
        AppSession.ShowMainWindow();
        var root = await AppSession.SignInAsync(url);

        try
        {
            // Navigation uses the favourites group id rather than an item's id; waiting for Mail
            // server shows the list has loaded.
            root.NavigateToFolderCommand(FolderViewModel.FavouriteGroupId);
            var favourites = await Folder("Mail server");

            // The exact sequence requires just the two seeded favourites, in this order, with no
            // tile for the favourites group itself.
            Assert.Equal(["Mail server", "Shop admin"], favourites.Items.Select(i => i.Name));
        }
        finally
        {
            await AppSession.SignOutAsync();
        }
    }

    [AvaloniaFact(Timeout = 120_000)]
    public async Task Deleting_the_open_folder_goes_back_to_its_parent_without_it()
    {
        var url = await AppSession.StartServerAsync();
        AppSession.ShowMainWindow();
        var root = await AppSession.SignInAsync(url);

        try
        {
            root = await AddFolderAsync(root, "Scanners");
            root.NavigateToFolderCommand(root.Items.Single(i => i.Name == "Scanners").Id);
            var scanners = await AppSession.WaitFor(() => AppSession.Main.HomeContent as FolderViewModel is { Title: "Scanners", IsBusy: false } f ? f : null, "Scanners");

            var deleting = scanners.FolderDeleteCommand();
            (await AppSession.DialogAsync()).OkButtonCommand();
            await deleting;

            // Assert.Same shows that deleting the open folder returns to the existing parent view
            // model rather than a new one.
            Assert.Same(root, await Folder("Servers"));
            Assert.DoesNotContain(root.Items, i => i.Name == "Scanners");
        }
        finally
        {
            await AppSession.SignOutAsync();
        }
    }
}
