/*
 * Wraps IDialogService.ShowDialog in typed helpers, one per dialog: each picks the dialog view
 * model, builds its settings object from the arguments, and fixes the result type and button
 * labels. Callers await the returned task for the user's answer, whose meaning (bool, string,
 * tuple or object) depends on the dialog. ShowConfirmation funnels into ShowMessageBox, which
 * decides which buttons appear from the texts it was actually given.
 */
using PasswordServer.Client.Helpers;
using PasswordServer.Client.ViewModels;
using PasswordServer.Client.ViewModels.Dialogs;
using PasswordServer.Client.Api.Data;
using PasswordServer.Client.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using PasswordServer.Client.Resources;

namespace PasswordServer.Client.Extensions
{
    public static class DialogExtensions
    {
        /// <summary>
        /// Passes the package metadata straight through as the dialog settings and returns the
        /// dialog's bool result.
        /// </summary>
        public static async Task<bool> ShowOfflineConfirmationDialog(
            this IDialogService dialogService,
            OfflinePackageMetadata metadata)
        {
            return await dialogService.ShowDialog<OfflineConfirmationDialogViewModel, OfflinePackageMetadata, bool>(
                metadata);
        }
        /// <summary>
        /// Packs the arguments into PasswordPromptSettings and returns the dialog's string result;
        /// policy enforcement defaults to on, while confirmation and reveal default to off.
        /// </summary>
        public static async Task<string> ShowPasswordPrompt(
            this IDialogService dialog,
            string prompt,
            string placeholder,
            string title = null,
            bool requireConfirmation = false,
            bool revealPassword = false,
            bool enforcePolicy = true)
        {
            return await dialog.ShowDialog<PasswordPromptDialogViewModel, PasswordPromptSettings, string>(
                new PasswordPromptSettings
                {
                    Title = title,
                    Description = prompt,
                    Placeholder = placeholder,
                    RequireConfirmation = requireConfirmation,
                    RevealPassword = revealPassword,
                    EnforcePasswordPolicy = enforcePolicy
                });
        }

        /// <summary>
        /// Without a title the localized delete-folder title is used; the tuple carries whether the
        /// user confirmed plus the dialog's message.
        /// </summary>
        public static async Task<(bool Confirmed, string Message)> ShowDeleteFolderDialog(this IDialogService dialog, string prompt, string title = null)
        {
            return await dialog.ShowDialog<DeleteFolderDialogViewModel, DeleteFolderConfig, (bool Confirmed, string Message)>(
                new DeleteFolderConfig()
                {
                    Title = title ?? LocalizableStrings.FolderView_DeleteFolderConfirmTitle,
                    Message = prompt
                });
        }

        /// <summary>
        /// Relabels the OK button as saving the chosen password to the entry.
        /// </summary>
        public static async Task<string> ShowPasswordGenerator(this IDialogService dialog, string title = null)
        {
            return await dialog.ShowDialog<PasswordGeneratorDialogViewModel, PasswordGeneratorDialogSettings, string>(
                new()
                {
                    Title = title,
                },
                okText: LocalizableStrings.PasswordGeneratorDialog_SaveSelectionToEntryLabel);
        }

        /// <summary>
        /// A null username or server becomes an empty string, so the dialog settings do not hold
        /// null for either.
        /// </summary>
        public static async Task<OfflineSignInResult> ShowOfflineSignIn(this IDialogService dialog, string message, string username = null, string server = null)
        {
            return await dialog.ShowDialog<OfflineSignInDialogViewModel, OfflineSignInSettings, OfflineSignInResult>(
                new()
                {
                    Message = message,
                    Username = username ?? string.Empty,
                    Server = server ?? string.Empty
                });
        }

        /// <summary>
        /// CustomField is both the dialog input, which may be null, and its result.
        /// </summary>
        public static async Task<CustomField> ShowCustomFieldDialog(this IDialogService dialog, CustomField settings = null)
        {
            return await dialog.ShowDialog<CustomFieldDialogViewModel, CustomField, CustomField>(settings);
        }

        /// <summary>
        /// Only okText and cancelText that the caller actually supplied count toward which buttons
        /// show; the localized defaults fill in the labels afterwards.
        /// </summary>
        public static async Task<bool> ShowMessageBox(this IDialogService dialog, string message, string title = null,
            string okText = null, string cancelText = null, bool splitLines = false)
        {
            var hasOkButtonText = !string.IsNullOrEmpty(okText);
            var hasCancelButtonText = !string.IsNullOrEmpty(cancelText);
            okText ??= LocalizableStrings.MessageBox_Ok;
            cancelText ??= LocalizableStrings.MessageBox_Cancel;
            title ??= LocalizableStrings.MessageBox_Title;
            // show OK button if this is not just a confirm dialog
            var showOkButton = hasOkButtonText || !hasOkButtonText && !hasCancelButtonText;
            var result = await dialog.ShowDialog<MessageBoxViewModel, MessageBoxConfig, bool>(
                new MessageBoxConfig
                {
                    Message = message,
                    Title = title,
                    SplitLines = splitLines
                },
                title: title,
                okText: okText,
                ok: showOkButton,
                cancelText: cancelText,
                cancel: hasCancelButtonText);
            return result;
        }

        public static async Task<bool> ShowConfirmation(this IDialogService dialog, string message, string title = null,
            string okText = null, string cancelText = null)
        {
            // Both labels are supplied, so when the localized defaults are non-empty this is the
            // two-button OK/Cancel form of ShowMessageBox.
            return await ShowMessageBox(dialog, message, title, okText ??= LocalizableStrings.MessageBox_Ok, cancelText ?? LocalizableStrings.MessageBox_Cancel);
        }

        /// <summary>
        /// Shows a single Close button and no cancel, so nothing is returned.
        /// </summary>
        public static async Task ShowAttachmentListDialog(this IDialogService dialog, Guid credentialId, IEnumerable<Attachment> attachments, bool isEditable)
        {
            await dialog.ShowDialog<AttachmentListDialogViewModel, AttachmentDialogSettings>(
                new()
                {
                    CredentialId = credentialId,
                    Attachments = attachments,
                    Editable = isEditable
                },
                okText: LocalizableStrings.AttachmentListDialog_Close,
                cancel: false);
        }

        /// <summary>
        /// Returns the dialog's string result; the pin length defaults to 6.
        /// </summary>
        public static async Task<string> ShowSetupWorkspaceDialog(this IDialogService dialog, int pinLength = 6)
        {
            return await dialog.ShowDialog<SetupWorkspaceDialogViewModel, SetupWorkspaceSettings, string>(
                new()
                {
                    PinLength = pinLength
                },
                okText: LocalizableStrings.SetupWorkspaceDialog_OkText);
        }
        /// <summary>
        /// Unlike setup, the pin length is required here and the dialog shows an explicit Cancel
        /// button.
        /// </summary>
        public static async Task<bool> ShowUnlockWorkspaceDialog(this IDialogService dialog, int pinLength)
        {
            return await dialog.ShowDialog<UnlockWorkspaceDialogViewModel, UnlockWorkspaceSettings, bool>(
                new()
                {
                    PinLength = pinLength
                },
                okText: LocalizableStrings.UnlockWorkspace_OkText,
                cancelText: LocalizableStrings.MessageBox_Cancel,
                cancel: true);
        }
        /// <summary>
        /// Asks a yes/no question about the pending certificate; true means Yes.
        /// </summary>
        public static async Task<bool> ShowAcceptCertificateDialog(this IDialogService dialog, TempCert data)
        {
            return await dialog.ShowDialog<UntrustedCertificateDialogViewModel, TempCert, bool>(
                data,
                title: LocalizableStrings.CertificateHelper_UntrustedCertificateAlertTitle,
                ok: true,
                okText: LocalizableStrings.MessageBox_Yes,
                cancel: true,
                cancelText: LocalizableStrings.MessageBox_No
            );
        }
    }
}
