/*
 * Goes through the whole PIN lock flow in one test. Choosing application security in settings
 * opens a PIN setup dialog, and the folder view is then opened on Servers. The workspace is locked
 * by hand and unlocked, and the test then waits for the auto-lock after shortening its timeout.
 * Each unlock must return the user to the Servers folder. The finally turns the lock off again and
 * sets a longer timeout.
 */
using Avalonia.Headless.XUnit;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.ViewModels;
using PasswordServer.Client.ViewModels.Dialogs;

namespace PasswordServer.Client.Tests;

public class WorkspaceLockTests
{
    [AvaloniaFact(Timeout = 120_000)]
    public async Task A_pin_is_set_the_workspace_locked_and_unlocked_with_it_back_on_the_folder_left_and_it_locks_itself_after_the_timeout()
    {
        var url = await AppSession.StartServerAsync();
        AppSession.ShowMainWindow();
        await AppSession.SignInAsync(url);
        SettingsViewModel? settings = null;

        try
        {
            AppSession.Main.TabChanged(3);
            // Once the settings show their stored values (the language is read last).
            settings = await AppSession.WaitFor(() => AppSession.Main.SettingsContent as SettingsViewModel is { SelectedLanguage: not null } s ? s : null, "the settings");
            // Setting this option is what opens the PIN setup dialog awaited next.
            settings.WorkspaceSecurityOption = WorkspaceSecurityOption.ApplicationSecurity;
            var setup = await AppSession.DialogAsync();
            var pin = (SetupWorkspaceDialogViewModel)setup.Content!;
            pin.Pin = "1234";
            setup.OkButtonCommand();
            // A PIN shorter than its length is refused: the dialog stays.
            Assert.Equal(string.Empty, pin.Result);
            // Six digits are accepted where four were refused.
            pin.Pin = "123456";
            setup.OkButtonCommand();
            // The main view takes on the option only after a valid PIN has been set.
            await AppSession.WaitFor(() => AppSession.Main.WorkspaceSecurityOption == WorkspaceSecurityOption.ApplicationSecurity, "the PIN option");

            AppSession.Main.TabChanged(0);
            var root = await AppSession.WaitFor(() => AppSession.Main.ActiveViewModel as FolderViewModel, "the folders");
            root.NavigateToFolderCommand(root.Items.Single(i => i.Name == "Servers").Id);
            await AppSession.WaitFor(() => AppSession.Main.ActiveViewModel as FolderViewModel is { Title: "Servers", IsBusy: false } f ? f : null, "Servers");

            AppSession.Main.LockWorkspace(new Avalonia.Controls.Button());
            var unlock = await AppSession.DialogAsync(setup);
            var entry = (UnlockWorkspaceDialogViewModel)unlock.Content!;
            // A different six-digit PIN must be refused before the right one unlocks.
            entry.Pin = "654321";
            unlock.OkButtonCommand();
            await AppSession.WaitFor(() => entry.IsInvalidPin, "the wrong PIN refused");
            entry.Pin = "123456";
            unlock.OkButtonCommand();

            // Unlocked, the user is back on the folder they left.
            await AppSession.WaitFor(() => AppSession.Main.ActiveViewModel as FolderViewModel is { Title: "Servers", IsBusy: false, Items.Count: > 0 } f ? f : null, "Servers again");
            Assert.True(AppSession.Main.ShowTabs);

            // Left alone for the auto-lock timeout, the workspace locks by itself.
            settings.AutoLockTimeout = 1;
            // The auto-lock dialog is given up to 90 seconds to appear after the timeout is set to
            // 1.
            var autoLock = await AppSession.DialogAsync(unlock, seconds: 90);
            ((UnlockWorkspaceDialogViewModel)autoLock.Content!).Pin = "123456";
            autoLock.OkButtonCommand();
            await AppSession.WaitFor(() => AppSession.Main.ActiveViewModel as FolderViewModel is { Title: "Servers", IsBusy: false } f ? f : null, "Servers after the auto-lock");
        }
        finally
        {
            // settings stays null if the wait for the settings view failed, and there is then
            // nothing to undo.
            if (settings != null)
            {
                // Puts back a timeout of 15 and no lock, so later sessions are not locked by this
                // test's settings.
                settings.AutoLockTimeout = 15;
                settings.WorkspaceSecurityOption = WorkspaceSecurityOption.NoLock;
            }
            await AppSession.SignOutAsync();
        }
    }
}
