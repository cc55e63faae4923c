/*
 * Routes API calls through the authenticated base handler over an HttpClientHandler with a custom
 * server certificate check. A certificate with no policy errors passes. One with chain errors
 * passes only if the user has already trusted its hash. Otherwise the certificate's details are
 * recorded through CertificateHelper and the connection is refused. SendAsync then turns the
 * resulting transport failures into the client's own exception types.
 */
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Prisavo.Client.Authentication;
using PasswordServer.Client.Exceptions;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Helpers;
using PasswordServer.Client.Providers.Interfaces;

namespace PasswordServer.Client.Api;

public class ApiRequestHandler  : AuthenticatedHttpHandler
{
    /// <summary>
    /// Only stored here, for use by derived handlers.
    /// </summary>
    protected IApiSettings AppApiSettings { get; }

    /// <summary>
    /// The callback is static because it is passed in the base constructor call, before the
    /// instance exists, so it gets its services from App.Current.Host rather than from this object.
    /// </summary>
    public ApiRequestHandler(IAccountAuthenticationService accountAuthenticationService, ILoggerProvider logger, IApiSettings apiSettings) : 
        base(accountAuthenticationService, logger, new HttpClientHandler() {ServerCertificateCustomValidationCallback = ServerCertificateCustomValidationCallback})
    {
        AppApiSettings = apiSettings;
    }

    private static bool ServerCertificateCustomValidationCallback(HttpRequestMessage message, X509Certificate2? certificate,
        X509Chain? chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
    {
        if (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
        {
            return true;
        }

        // Blocks on the async trust lookup because the callback must return synchronously. It runs
        // for every failed handshake, not only chain errors, and a null certificate passes a null
        // hash.
        var isCertTrusted = CertificateHelper.IsCertTrusted(App.Current.Host?.Services.GetRequiredService<ISettingsProvider>(), certificate?.GetCertHashString()).GetAwaiter().GetResult();

        var logger = App.Current.Host.Services.GetRequiredService<ILogger<ApiRequestHandler>>();

        // Errors without the chain flag, such as a name mismatch alone, skip this block and are
        // refused.
        if ((sslPolicyErrors & System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors) != 0)
        {
            if (chain != null && chain.ChainStatus != null)
            {
                var sb = new System.Text.StringBuilder();

                foreach (var status in chain.ChainStatus)
                {
                    // UntrustedRoot entries never go into the error text. When the hash is trusted
                    // they only produce a warning.
                    if ((status.Status == X509ChainStatusFlags.UntrustedRoot))
                    {
                        if (isCertTrusted)
                        {
                            logger.LogWarning("{Message}", "Untrusted root certificate found, User needs to trust this certificate");
                        }
                    }
                    else
                    {
                        // Every other non-clean status adds a line, so the error below is logged
                        // only when something beyond an untrusted root was found.
                        if (status.Status != X509ChainStatusFlags.NoError)
                        {
                            sb.Append(status.StatusInformation + "\n"); 
                        }
                    }
                }

                if (sb.Length > 0)
                {
                    logger.LogError("{Message}", "SSL Errors Found: \n" + sb.ToString().Trim());
                }
            }

            // A user-trusted hash overrides the chain errors.
            if (isCertTrusted)
            {
                return true;
            }
            
            // Records issuer, subject, hash and validity dates of the refused certificate before
            // the handshake fails.
            CertificateHelper.StoreUntrustedCertificate(certificate.Issuer, certificate.Subject,
                certificate.GetCertHashString(), certificate.GetEffectiveDateString(),
                certificate.GetExpirationDateString());
        }

        // All other errors are denied, even if cert is trusted
        return false;
    }

    /// <summary>
    /// A TLS handshake the certificate check refused becomes an UntrustedCertificateException, and a
    /// host that can't be reached a ServerHostNotFoundException, as the sign-in screen expects.
    /// </summary>
    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        // Other HttpRequestExceptions propagate unchanged. The TLS case passes on only the
        // message, while the host case keeps the original as the inner exception.
        try
        {
            return await base.SendAsync(request, cancellationToken);
        }
        catch (HttpRequestException ex) when (ex.HttpRequestError == HttpRequestError.SecureConnectionError)
        {
            throw new UntrustedCertificateException(ex.Message);
        }
        catch (HttpRequestException ex) when (ex.HttpRequestError is HttpRequestError.NameResolutionError or HttpRequestError.ConnectionError)
        {
            throw new ServerHostNotFoundException(ex.Message, ex);
        }
    }
}
