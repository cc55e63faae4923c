/*
 * Confirmation dialog view model for an offline package. InitializeAsync copies the credential
 * count, attachment size and decryption time estimate from OfflinePackageMetadata into observable
 * properties for display. Ok sets Result to true and Cancel sets it to false.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using Prisavo.Client.Authentication;
using PasswordServer.Client.Api.Data;
using PasswordServer.Client.Router;
using PasswordServer.Client.Services.Interfaces;

namespace PasswordServer.Client.ViewModels.Dialogs;

public partial class OfflineConfirmationDialogViewModel : ViewModelBase, IDialogViewModel<OfflinePackageMetadata, bool>
{
    [ObservableProperty] private int _numberOfCredentials;
    
    /// <summary>
    /// Taken from AttachmentsSize alone, so the figure covers attachments and not the credential
    /// data.
    /// </summary>
    [ObservableProperty] private long _estimatedFileSize;
    
    [ObservableProperty] private TimeSpan? _estimatedTimeToComplete;

    public OfflineConfirmationDialogViewModel(
        HistoryRouterStack<ViewModelBase> router,
        IOfflineAccountAuthenticationService accountAuthenticationService,
        IToastService toastService)
        : base(router, accountAuthenticationService, toastService)
    {
    }

    /// <summary>
    /// This handler never sets args.Cancel, so pressing Ok always confirms.
    /// </summary>
    public Task OnOkButtonPressedAsync(DialogEventArgs args)
    {
        this.Result = true;

        return Task.CompletedTask;
    }

    public void OnCancelButtonPressed(DialogEventArgs args)
    {
        this.Result = false;
    }

    /// <summary>
    /// Each value is copied once; later changes to the metadata object are not reflected here.
    /// </summary>
    public Task InitializeAsync(OfflinePackageMetadata settings)
    {
        this.NumberOfCredentials = settings.NumberOfCredentials;
        this.EstimatedFileSize = settings.AttachmentsSize;
        this.EstimatedTimeToComplete = settings.DecryptCredentialEstimate;

        return Task.CompletedTask;
    }

    public bool Result { get; set; }
}
