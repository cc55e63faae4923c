/*
 * Exercises credentials in the signed-in app against a started test server. OpenServersAsync signs
 * in and waits for the loaded Servers folder, Item picks a credential out of a folder listing, and
 * Totp computes the expected one-time code locally so the app's displayed code can be checked. The
 * first test reads the fields, reveals and copies the password and copies the code through the
 * window's clipboard. The second creates, edits and deletes a credential, checking what was stored
 * through ICredentialDataAccess and the local database of saved actions. Each test signs out in
 * finally.
 */
using System.Security.Cryptography;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Input.Platform;
using PasswordServer.Client.Api.Data;
using PasswordServer.Client.DataAccess.DataModel;
using PasswordServer.Client.DataAccess.Interfaces;
using PasswordServer.Client.Resources;
using PasswordServer.Client.ViewModels;
using PasswordServer.Client.ViewModels.Dialogs;

namespace PasswordServer.Client.Tests;

public class CredentialTests
{
    /// <summary>
    /// The folder is returned only once it is titled Servers, not busy and has items, so callers
    /// can look entries up at once.
    /// </summary>
    private static async Task<FolderViewModel> OpenServersAsync(string url)
    {
        var root = await AppSession.SignInAsync(url);
        root.NavigateToFolderCommand(root.Items.Single(i => i.Name == "Servers").Id);
        return await AppSession.WaitFor(() => AppSession.Main.HomeContent is FolderViewModel { Title: "Servers", IsBusy: false } f
            && f.Items.Count > 0 ? f : null, "the Servers folder");
    }

    /// <summary>
    /// Single throws when the name is absent or appears twice; the cast assumes the entry's data is
    /// a credential, not a folder.
    /// </summary>
    private static Credential Item(FolderViewModel folder, string name) => (Credential)folder.Items.Single(i => i.Name == name).Data!;

    // RFC 6238 with HMAC-SHA1, for the seed's secret JBSWY3DPEHPK3PXP ("Hello!" DE AD BE EF).
    private static string Totp(long step)
    {
        // Each char's code becomes one byte, keeping values above 127 as single bytes rather than
        // UTF-8 pairs. The counter is the step as 8 bytes, reversed into big-endian order on a
        // little-endian host.
        var hash = HMACSHA1.HashData("Hello!\u00DE\u00AD\u00BE\u00EF".Select(c => (byte)c).ToArray(),
            BitConverter.GetBytes(step).Reverse().ToArray());
        // The low four bits of the last hash byte choose where four bytes are read: a last byte of
        // 0x5A gives offset 10, reading bytes 10 to 13, and the largest offset, 15, still ends at
        // byte 18 of the 20.
        var offset = hash[^1] & 0xF;
        // Masking the first byte with 0x7F drops the top bit, so the 31-bit value is never
        // negative and neither is the modulo below.
        var value = ((hash[offset] & 0x7F) << 24) | (hash[offset + 1] << 16) | (hash[offset + 2] << 8) | hash[offset + 3];
        // D6 pads with leading zeros, so a value of 1234 gives "001234", always six digits like
        // the app's code.
        return (value % 1_000_000).ToString("D6");
    }

    [AvaloniaFact(Timeout = 120_000)]
    public async Task A_credential_is_shown_revealed_copied_and_its_totp_code_is_right()
    {
        var url = await AppSession.StartServerAsync();
        var window = AppSession.ShowMainWindow();
        var servers = await OpenServersAsync(url);

        try
        {
            servers.NavigateToCredentialCommand(Item(servers, "Mail server"));
            var mail = await AppSession.WaitFor(() => AppSession.Main.HomeContent as CredentialViewModel is { Title: "Mail server" } c ? c : null, "the credential");

            Assert.Equal(("postmaster", "https://mail.example", "Admin console", "mail"), (mail.Username, mail.Url, mail.Notes, mail.Tags));
            Assert.Contains(mail.CustomFields, f => f.Name == "Console port" && f.Value == "8443");
            // Steps are 30-second windows of Unix time, and the app may have computed its code in
            // the previous window; at 61 seconds the step is 2, so codes for steps 2 and 1 are
            // both accepted.
            var step = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 30;
            // Spaces are removed from the displayed code before comparing, so only its digits
            // matter.
            Assert.Contains(mail.TotpCode.Replace(" ", ""), new[] { Totp(step), Totp(step - 1) });

            await mail.RevealPasswordCommand();
            Assert.True(mail.PasswordRevealed);
            Assert.Equal("M@il-Serv3r", mail.Password);
            await mail.CopyPasswordCommand();
            // Reading the headless window's clipboard back checks the exact text copied, not just
            // that a copy happened.
            Assert.Equal("M@il-Serv3r", await TopLevel.GetTopLevel(window)!.Clipboard!.TryGetTextAsync());
            await mail.CopyTOTPCodeCommand();
            // The copied code is compared with the displayed one minus its spaces, so the
            // clipboard holds only the digits.
            Assert.Equal(mail.TotpCode.Replace(" ", ""), await TopLevel.GetTopLevel(window)!.Clipboard!.TryGetTextAsync());
        }
        finally
        {
            await AppSession.SignOutAsync();
        }
    }

    [AvaloniaFact(Timeout = 120_000)]
    public async Task A_credential_is_created_with_a_generated_password_edited_and_deleted()
    {
        var url = await AppSession.StartServerAsync();
        AppSession.ShowMainWindow();
        var servers = await OpenServersAsync(url);
        var data = AppSession.Service<ICredentialDataAccess>();

        try
        {
            await servers.CredentialAddCommand();
            var add = await AppSession.WaitFor(() => AppSession.Main.HomeContent as CredentialEditViewModel, "the new credential");
            add.Username = "admin";

            // A missing name: the server refuses, the user is told, the editor stays.
            add.SaveCommand.Execute(null);
            // Saving without a name brings up two dialogs in turn; the first is dismissed, and the
            // second must be the error whose message carries the HTTP 400 status.
            var reported = await AppSession.DialogAsync();
            reported.OkButtonCommand();
            var refused = await AppSession.DialogAsync(reported);
            Assert.Equal(LocalizableStrings.MessageBox_Title_Error, refused.Title);
            Assert.Contains("400", ((MessageBoxViewModel)refused.Content!).Message);
            refused.OkButtonCommand();
            // Assert.Same shows the same editor instance is still shown, so the username already
            // entered is kept for the retry.
            Assert.Same(add, AppSession.Main.HomeContent);

            add.Name = "Router";
            // Not awaited yet: the command completes only after its dialog is closed, so the
            // dialog is driven first and the task awaited afterwards.
            var generating = add.GeneratePasswordCommand();
            var generator = await AppSession.DialogAsync(refused);
            var choice = (PasswordGeneratorDialogViewModel)generator.Content!;
            await AppSession.WaitFor(() => choice.PasswordList.Count > 0, "generated passwords");
            // Choosing the second entry rather than the first shows that the selection, not a
            // default, ends up as the password.
            choice.SelectedPassword = choice.PasswordList[1];
            generator.OkButtonCommand();
            await generating;
            Assert.Equal(choice.PasswordList[1].Password, add.Password);

            // Like the generator, this command finishes only once its dialog is confirmed, so it
            // is awaited after OK.
            var adding = add.AddCustomFieldCommand();
            var field = await AppSession.DialogAsync(generator);
            ((CustomFieldDialogViewModel)field.Content!).Name = "Serial";
            ((CustomFieldDialogViewModel)field.Content!).Value = "R-1";
            field.OkButtonCommand();
            await adding;
            add.SaveCommand.Execute(null);
            // Saving returns to a folder; waiting for a non-busy one that lists Router makes sure
            // the reload has finished before the item is looked up.
            servers = await AppSession.WaitFor(() => AppSession.Main.HomeContent is FolderViewModel { IsBusy: false } f && f.Items.Any(i => i.Name == "Router") ? f : null, "Router");

            // Reading back through the data access checks what the server stored rather than what
            // the view shows.
            var router = await data.GetCredential(Item(servers, "Router").Id);
            Assert.Equal(("admin", "Router", "R-1"), (router.Username, router.Name, router.CustomUserFields["Serial"]));
            // Saved with no tags, it comes back with none.
            Assert.Empty(router.Tags);
            // The password comes from its own request and must equal the one the generator put
            // into the editor.
            Assert.Equal(add.Password, await data.GetCredentialPassword(router.Id));

            await servers.CredentialEditCommand(Item(servers, "Router"));
            var edit = await AppSession.WaitFor(() => AppSession.Main.HomeContent as CredentialEditViewModel is { Name: "Router", IsBusy: false } e ? e : null, "the editor");
            edit.Url = "https://router.example";
            adding = edit.AddCustomFieldCommand();
            var port = await AppSession.DialogAsync(field);
            ((CustomFieldDialogViewModel)port.Content!).Name = "Port";
            ((CustomFieldDialogViewModel)port.Content!).Value = "22";
            port.OkButtonCommand();
            await adding;
            // Leaving with unsaved changes asks first; the user stays.
            var leaving = edit.OnNavigateBack();
            (await AppSession.DialogAsync(port)).CancelButtonCommand();
            // False means leaving was cancelled, so the editor with its unsaved URL and field is
            // still there for the save below.
            Assert.False(await leaving);
            edit.SaveCommand.Execute(null);
            servers = await AppSession.WaitFor(() => AppSession.Main.HomeContent as FolderViewModel is { IsBusy: false } f ? f : null, "the folder");
            router = await data.GetCredential(router.Id);
            // Serial from the first save is still present beside the new Port, so editing keeps
            // existing custom fields.
            Assert.Equal(("https://router.example", "R-1", "22"), (router.Url, router.CustomUserFields["Serial"], router.CustomUserFields["Port"]));

            // Not awaited until the confirmation dialog has been answered.
            var deleting = servers.CredentialDeleteCommand(Item(servers, "Router"));
            var confirm = await AppSession.DialogAsync();
            confirm.OkButtonCommand();
            await deleting;
            // The folder reloads after the delete, so the wait polls until no item named Router is
            // listed.
            await AppSession.WaitFor(() => AppSession.Main.HomeContent is FolderViewModel { IsBusy: false } f && f.Items.All(i => i.Name != "Router") ? f : null, "Router gone");
            // Deleted on the server, it is not kept to be deleted there again.
            Assert.DoesNotContain(await AppSession.Service<Prisavo.Client.SQLite.IDatabase>().ReadAsync<SavedActionData>(), a => a.ItemId == router.Id);
        }
        finally
        {
            await AppSession.SignOutAsync();
        }
    }
}
