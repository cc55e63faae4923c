/*
 * Shows the details of a certificate so the user can decide whether to trust it. InitializeAsync
 * copies the issuer, the subject, the hash and the validity strings from a TempCert into read-only
 * properties for the view. OK sets Result to true and Cancel sets it to false, and neither press
 * keeps the dialog open.
 */
using Prisavo.Client.Authentication;
using PasswordServer.Client.Helpers;
using PasswordServer.Client.Router;
using PasswordServer.Client.Services.Interfaces;

namespace PasswordServer.Client.ViewModels.Dialogs;

/// <summary>
/// Shows a certificate the system does not trust; Yes (OK) trusts it, No doesn't.
/// </summary>
public class UntrustedCertificateDialogViewModel : ViewModelBase, IDialogViewModel<TempCert, bool>
{
    public UntrustedCertificateDialogViewModel(HistoryRouterStack<ViewModelBase> router,
        IOfflineAccountAuthenticationService accountProvider,
        IToastService toastService)
        : base(router, accountProvider, toastService)
    {
    }

    public string Issuer { get; private set; } = string.Empty;
    public string Subject { get; private set; } = string.Empty;
    public string Thumbprint { get; private set; } = string.Empty;
    public string NotBefore { get; private set; } = string.Empty;
    public string NotAfter { get; private set; } = string.Empty;

    /// <summary>
    /// False until OK is pressed, so closing without OK reads as not trusted.
    /// </summary>
    public bool Result { get; private set; }

    public Task InitializeAsync(TempCert settings)
    {
        Issuer = settings.Issuer;
        Subject = settings.Subject;
        // The view shows the certificate's CertHash under the name Thumbprint.
        Thumbprint = settings.CertHash;
        NotBefore = settings.EffectiveDateString;
        NotAfter = settings.ExpirationDateString;
        return Task.CompletedTask;
    }

    public Task OnOkButtonPressedAsync(DialogEventArgs args)
    {
        Result = true;
        return Task.CompletedTask;
    }

    public void OnCancelButtonPressed(DialogEventArgs args)
    {
        Result = false;
    }
}
