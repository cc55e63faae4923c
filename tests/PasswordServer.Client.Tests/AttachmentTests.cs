/*
 * Drives the signed-in desktop app against a test server started through AppSession to check a
 * credential's attachments. The first test opens a seeded credential and checks that the read-only
 * attachment dialog only lists. It then adds a file through the attachments data access, reads it
 * back, and deletes it from the editable dialog the editor opens. The second test starts a server
 * of its own and stops it once the credential view is open, so the next list request fails and an
 * error dialog must appear. Each test signs out in a finally block, leaving the shared session
 * signed out for the next test.
 */
using System.Text;
using Avalonia.Headless.XUnit;
using PasswordServer.Client.Api.Data;
using PasswordServer.Client.DataAccess.Interfaces;
using PasswordServer.Client.ViewModels;
using PasswordServer.Client.ViewModels.Dialogs;

namespace PasswordServer.Client.Tests;

public class AttachmentTests
{
    /// <summary>
    /// The timeout is in milliseconds, giving each test 120 seconds to cover server start, sign-in
    /// and every wait on view model state.
    /// </summary>
    [AvaloniaFact(Timeout = 120_000)]
    public async Task Attachments_are_listed_added_downloaded_and_deleted_and_the_read_only_view_only_lists()
    {
        var url = await AppSession.StartServerAsync();
        AppSession.ShowMainWindow();
        var root = await AppSession.SignInAsync(url);
        var attachments = AppSession.Service<IAttachmentsDataAccess>();

        try
        {
            root.NavigateToFolderCommand(root.Items.Single(i => i.Name == "Servers").Id);
            // Navigation replaces the home content, so the wait needs the Servers title, a
            // finished load and at least one item before Single can look up seeded entries.
            var servers = await AppSession.WaitFor(() => AppSession.Main.HomeContent is FolderViewModel { Title: "Servers", IsBusy: false } f
                && f.Items.Count > 0 ? f : null, "the Servers folder");
            // Data holds the API object behind the list item; the cast relies on the seeded Mail
            // server entry being a credential rather than a group.
            var mail = (Credential)servers.Items.Single(i => i.Name == "Mail server").Data!;

            // The read-only credential view lists the files and offers no add or delete.
            servers.NavigateToCredentialCommand(mail);
            var view = await AppSession.WaitFor(() => AppSession.Main.HomeContent as CredentialViewModel is { Title: "Mail server" } c ? c : null, "the credential");
            view.ViewAttachmentsCommand.Execute(null);
            var listing = await AppSession.DialogAsync();
            var readOnly = (AttachmentListDialogViewModel)listing.Content!;
            Assert.False(readOnly.IsEditable);
            // Single throws if more than one attachment is listed, so this also checks that the
            // seeded 41-byte file is the only one at this point.
            Assert.Equal(("readme.txt", 41L), (readOnly.Attachments.Single().FileName, readOnly.Attachments.Single().FileSize));
            listing.OkButtonCommand();

            // Added as the editor's list adds it: the file's bytes, uploaded, then listed with their size.
            var bytes = Encoding.UTF8.GetBytes("router admin: see the label underneath");
            // The returned id is what later finds exactly this file in the listings and in the
            // editor's dialog.
            var id = await attachments.AddAttachment(mail.Id, new Attachment { CredentialObjectId = mail.Id, FileName = "label.txt", FileData = bytes, FileSize = bytes.Length });
            Assert.Contains(await attachments.GetAttachments(mail.Id), a => a.AttachmentId == id && a.FileSize == bytes.Length);
            // Comparing the byte arrays checks that the content survives the round trip, not just
            // the size reported in the listing.
            Assert.Equal(bytes, (await attachments.GetAttachment(mail.Id, id)).FileData);

            await view.EditCommand();
            var edit = await AppSession.WaitFor(() => AppSession.Main.HomeContent as CredentialEditViewModel is { Name: "Mail server", IsBusy: false } e ? e : null, "the editor");
            edit.ViewAttachmentsCommand.Execute(null);
            listing = await AppSession.DialogAsync(listing);
            var editable = (AttachmentListDialogViewModel)listing.Content!;
            Assert.True(editable.IsEditable);
            // The delete goes through the editable dialog's view model, while the assertion below
            // reads the server's list through the data access rather than the dialog's collection.
            await editable.DeleteAttachment(editable.Attachments.Single(a => a.AttachmentId == id));
            listing.OkButtonCommand();
            Assert.DoesNotContain(await attachments.GetAttachments(mail.Id), a => a.AttachmentId == id);
        }
        finally
        {
            await AppSession.SignOutAsync();
        }
    }

    [AvaloniaFact(Timeout = 120_000)]
    public async Task A_list_that_cannot_be_fetched_is_reported()
    {
        // A server of its own (the same settings, given again), as it is stopped once the credential is open.
        var url = await AppSession.StartServerAsync("--ServerVersion", "9.5.0");
        AppSession.ShowMainWindow();
        var root = await AppSession.SignInAsync(url);

        try
        {
            root.NavigateToFolderCommand(root.Items.Single(i => i.Name == "Servers").Id);
            var servers = await AppSession.WaitFor(() => AppSession.Main.HomeContent is FolderViewModel { Title: "Servers", IsBusy: false } f
                && f.Items.Count > 0 ? f : null, "the Servers folder");
            servers.NavigateToCredentialCommand((Credential)servers.Items.Single(i => i.Name == "Backup server").Data!);
            var view = await AppSession.WaitFor(() => AppSession.Main.HomeContent as CredentialViewModel is { Title: "Backup server" } c ? c : null, "the credential");
            // The view has already loaded while the server ran, so only the attachment list
            // request meets the stopped server.
            await AppSession.ServerAt(url).StopAsync();

            view.ViewAttachmentsCommand.Execute(null);
            var reported = await AppSession.DialogAsync();
            // The title is compared with the localized resource, so the check holds in whatever
            // culture the resources resolve to.
            Assert.Equal(PasswordServer.Client.Resources.LocalizableStrings.MessageBox_Title_Error, reported.Title);
            reported.OkButtonCommand();
        }
        finally
        {
            await AppSession.SignOutAsync();
        }
    }
}
