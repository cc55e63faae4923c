/*
 * Backs a dialog that lists one credential's attachments and lets the user save them to disk,
 * upload a new file and delete existing ones. The dialog host calls InitializeAsync first, which
 * copies the credential id, the attachment list and the edit flag from AttachmentDialogSettings
 * into observable properties. The add, download and delete handlers then use that credential id
 * and keep Attachments in step with the data-access calls. All three handlers handle errors the
 * same way: a ReAuthenticationRequiredException closes the dialog, is logged as a warning and
 * starts sign-in again, and any other exception is logged and reported as an error.
 */
using Avalonia.Controls;
using Avalonia.Platform.Storage;
using CommunityToolkit.Mvvm.ComponentModel;
using DialogHostAvalonia;
using Microsoft.Extensions.Logging;
using PasswordServer.Client.Api.Data;
using PasswordServer.Client.DataAccess.Interfaces;
using PasswordServer.Client.Exceptions;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Router;
using PasswordServer.Client.Services.Interfaces;
using Prisavo.Client.Authentication;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PasswordServer.Client.ViewModels.Dialogs
{
    /// <summary>
    /// Settings handed to InitializeAsync: Editable becomes IsEditable, and Attachments seeds the
    /// list.
    /// </summary>
    public struct AttachmentDialogSettings
    {
        public Guid CredentialId { get; set; }
        public bool Editable { get; set; }

        public IEnumerable<Attachment> Attachments { get; set; }
    }

    public partial class AttachmentListDialogViewModel : ViewModelBase,
        IDialogViewModel<AttachmentDialogSettings>
    {
        [ObservableProperty] private Guid _credentialId;

        /// <summary>
        /// Created once in the constructor and then changed in place through Reset, Add and Remove
        /// rather than replaced, so views stay bound to the same instance.
        /// </summary>
        [ObservableProperty] private SmartObservableCollection<Attachment> _attachments;

        [ObservableProperty] private bool _isEditable;

        private IAttachmentsDataAccess AttachmentsDataAccess { get; }

        public AttachmentListDialogViewModel(HistoryRouterStack<ViewModelBase> router,
            IOfflineAccountAuthenticationService accountProvider,
            IAttachmentsDataAccess attachmentsDataAccess,
            IToastService toastService)
            : base(router, accountProvider, toastService)
        {
            AttachmentsDataAccess = attachmentsDataAccess;
            Title = Resources.LocalizableStrings.AttachmentListDialog_Title;
            Attachments = new SmartObservableCollection<Attachment>();
        }

        public Task InitializeAsync(AttachmentDialogSettings settings)
        {
            // AddAttachment later stamps this id on new uploads and passes it to the data access.
            CredentialId = settings.CredentialId;
            Attachments.Reset(settings.Attachments);
            IsEditable = settings.Editable;
            return Task.CompletedTask;
        }

        /// <summary>
        /// OK has nothing to commit, because uploads and deletions are sent at once by their own
        /// handlers.
        /// </summary>
        public Task OnOkButtonPressedAsync(DialogEventArgs args)
        {
            return Task.CompletedTask;
        }

        public void OnCancelButtonPressed(DialogEventArgs args)
        {
        }

        public async Task DownloadAttachment(Attachment attachment)
        {
            try
            {
                // A null attachment returns without any message.
                if (attachment == null) return;

                // GetAttachment is run through Task.Run so its work stays off the UI thread.
                var attachmentData = await Task.Run(() =>
                    AttachmentsDataAccess.GetAttachment(attachment.CredentialObjectId, attachment.AttachmentId));

                // Missing data or missing bytes become FileDownloadErrorException, which the
                // generic catch below logs and reports.
                if (attachmentData?.FileData == null)
                {
                    throw new FileDownloadErrorException();
                }

                var lifetime = App.Current.TopLevel?.StorageProvider;

                IStorageFile? fileToWrite = null;

                // If the storage provider can save, a save picker opens with the attachment's name
                // and extension as defaults. Otherwise the user picks a folder, and the file is
                // created there under the attachment's name.
                if (lifetime.CanSave)
                {
                    fileToWrite = await lifetime.SaveFilePickerAsync(new ()
                    {
                        DefaultExtension = System.IO.Path.GetExtension(attachmentData.FileName),
                        SuggestedFileName = attachmentData.FileName
                    });
                }
                else
                {
                    var folder = await lifetime.OpenFolderPickerAsync(new FolderPickerOpenOptions()
                        { AllowMultiple = false });
                    // An empty folder selection ends the download without writing anything.
                    if (!folder.Any())
                    {
                        return;
                    }

                    fileToWrite = await folder[0].CreateFileAsync(attachmentData.FileName);
                }

                // A null file, as when the save picker returns nothing, also ends quietly.
                if(fileToWrite == null)
                {
                    return;
                }

                await fileToWrite.WriteAllBytesAsync(attachmentData.FileData);
            }
            catch (ReAuthenticationRequiredException ex)
            {
                // The dialog is closed before ReAuthenticateAsync navigates to the sign-in view.
                DialogHost.Close(null);
                await ex.LogAndReportErrorAsync<AttachmentListDialogViewModel>(null, null, false,
                    LogLevel.Warning);
                await ReAuthenticateAsync();
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<AttachmentListDialogViewModel>(null, null, false,
                    LogLevel.Error);
            }
        }

        public async Task AddAttachment()
        {
            try
            {
                // Only one file can be picked, and a null or empty result is handled just below.
                var files = await App.Current.TopLevel?.StorageProvider.OpenFilePickerAsync(new()
                {
                    AllowMultiple = false
                })!;

                if (files == null || !files.Any())
                {
                    return;
                }

                var file = files[0];
                var fileData = await file.ReadAllBytesAsync();

                // FileSize is the number of bytes read, for example 2048 for a 2 KiB file.
                Attachment attachment = new Attachment
                {
                    CredentialObjectId = this.CredentialId,
                    FileData = fileData,
                    FileSize = fileData.Length,
                    FileName = file.Name,
                };

                // The id returned by the data access is stored on the local object before it is
                // listed, so a later DeleteAttachment on this entry sends that id.
                attachment.AttachmentId = await AttachmentsDataAccess.AddAttachment(this.CredentialId, attachment);
                
                // The list changes only after the upload call returns. If the call throws, the
                // catch blocks run and the list stays as it was.
                Attachments.Add(attachment);
                
                ToastService.ToastSuccess(Resources.LocalizableStrings.AttachmentListDialog_UploadSuccessful);
            }
            catch (ReAuthenticationRequiredException ex)
            {
                DialogHost.Close(null);
                await ex.LogAndReportErrorAsync<AttachmentListDialogViewModel>(null, null, false,
                    LogLevel.Warning);
                await ReAuthenticateAsync();
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<AttachmentListDialogViewModel>(null, null, false,
                    LogLevel.Error);
            }
        }

        public async Task DeleteAttachment(Attachment attachment)
        {
            try
            {
                if (attachment == null) return;

                // The entry is removed and the success toast shown only if this delete completes
                // without throwing.
                await AttachmentsDataAccess.DeleteAttachment(attachment.AttachmentId);
                
                Attachments.Remove(attachment);
                
                ToastService.ToastSuccess(Resources.LocalizableStrings.AttachmentListDialog_DeleteSuccessful);
            }
            catch (ReAuthenticationRequiredException ex)
            {
                DialogHost.Close(null);
                await ex.LogAndReportErrorAsync<AttachmentListDialogViewModel>(null, null, false,
                    LogLevel.Warning);
                await ReAuthenticateAsync();
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<AttachmentListDialogViewModel>(null, null, false,
                    LogLevel.Error);
            }
        }
    }
}
