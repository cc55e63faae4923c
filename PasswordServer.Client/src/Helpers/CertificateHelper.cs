/*
 * Holds the details of a server certificate that failed validation until the user decides on it.
 * Accepting the certificate stores its hash in settings, and IsCertTrusted later compares incoming
 * hashes against that stored value. StoreUntrustedCertificate must run before
 * HandleUntrustedCertificate; otherwise the dialog shows a default TempCert with null fields.
 */
using Microsoft.Extensions.Logging;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Services.Interfaces;
using PasswordServer.Client.Resources;
using System;
using System.Threading.Tasks;

namespace PasswordServer.Client.Helpers;

/// <summary>
/// Represents a temp cert that holds data before trust is validated
/// </summary>
public struct TempCert
{
    public string Issuer { get; set; }
    public string Subject { get; set; }
    public string CertHash { get; set; }
    public string EffectiveDateString { get; set; }
    public string ExpirationDateString { get; set; }
}

public static class CertificateHelper
{
    /// <summary>
    /// Static, so only the most recently stored certificate is remembered, and it is shared across
    /// all callers.
    /// </summary>
    private static TempCert _untrustedCert;
    public static void StoreUntrustedCertificate(string issuer, string subject, string certHash, string effectiveDateString, string expirationDateString)
    {
        _untrustedCert = new TempCert
        {
            Issuer = issuer,
            Subject = subject,
            CertHash = certHash,
            EffectiveDateString = effectiveDateString,
            ExpirationDateString = expirationDateString,
        };
    }
    /// <summary>
    /// Shows the pending certificate and persists its hash only when the user answers Yes; the
    /// answer is returned either way.
    /// </summary>
    public static async Task<bool> HandleUntrustedCertificate(ISettingsProvider settings, IDialogService dialogService)
    {
        var accept = await dialogService.ShowAcceptCertificateDialog(_untrustedCert);
        if (accept)
        {
            await settings.SetTrustedCertHashAsync(_untrustedCert.CertHash);
        }
        return accept;
    }

    /// <summary>
    /// Returns true if the cert has been previously accepted
    /// </summary>
    /// <exception cref="NullReferenceException"></exception>
    public static async Task<bool> IsCertTrusted(ISettingsProvider settings, string incomingCertHash)
    {
        if (settings == null)
        {
            throw new NullReferenceException(string.Format(LocalizableStrings.CertificateHelper_IsCertTrustedNullReferenceMessage, nameof(settings)));
        }
        // A hash that is empty or only whitespace is rejected the same way as null.
        if (incomingCertHash == null || incomingCertHash.Trim() == "")
        {
            throw new NullReferenceException(string.Format(LocalizableStrings.CertificateHelper_IsCertTrustedNullReferenceMessage, nameof(incomingCertHash)));
        }

        //check for trusted cert
        var storedCert = await settings.GetTrustedCertHashAsync();

        // Trust needs an exact, case-sensitive match with a non-blank stored hash, so with nothing
        // stored every certificate is untrusted.
        if (string.IsNullOrWhiteSpace(storedCert) || !storedCert.Equals(incomingCertHash))
        {
            //if the hash doesn't match, the cert cannot be trusted
            return false;
        }
        return true;
    }
}
