/*
 * Builds an HttpClient with a fixed base address whose requests pass through
 * AuthenticatedHttpHandler, which supplies the current access token and retries once after a 401.
 */
using Microsoft.Extensions.Logging;

namespace Prisavo.Client.Authentication
{
    public class AuthenticatedHttpClient : LoggingHttpClient
    {
        public AuthenticatedHttpClient(IAccountAuthenticationService accountAuthenticationService, string baseAddress,
            ILoggerProvider logger)
            : this(baseAddress,
                new AuthenticatedHttpHandler(accountAuthenticationService, logger))
        {
        }

        public AuthenticatedHttpClient(string baseAddress, HttpMessageHandler handler) : base(baseAddress, handler)
        {
        }
    }
}
