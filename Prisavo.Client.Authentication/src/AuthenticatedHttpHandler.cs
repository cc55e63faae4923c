/*
 * Puts the service's current access token into any request that already carries an Authorization
 * header, then sends it through the logging handler. If such a request gets a 401, the handler
 * clears the token, obtains a new one and sends a copy that was cloned before the first send. If
 * that refresh or resend throws, the original 401 response is returned. Requests with no
 * Authorization header pass through unchanged and are never retried.
 */
using System.Net;
using System.Net.Http.Headers;
using Microsoft.Extensions.Logging;
using Prisavo.Client.Authentication.Extensions;

namespace Prisavo.Client.Authentication
{
    public class AuthenticatedHttpHandler : HttpLoggingHandler
    {
        public AuthenticatedHttpHandler(IAccountAuthenticationService authenticationService, ILoggerProvider logger,
            HttpMessageHandler? handler = null) : base(logger, handler)
        {
            AuthenticationService = authenticationService;
        }

        private IAccountAuthenticationService AuthenticationService { get; }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request,
            CancellationToken cancellationToken)
        {
            // Cloned before sending so the retry has its own message and its own buffered body.
            var retryMessage = await request.CloneMessageAsync();
            var auth = request.Headers.Authorization;
            if (auth != null)
            {
                // Keeps the caller's scheme and replaces only the parameter, using the cached
                // token when one exists.
                var accessToken = AuthenticationService.AccessToken ?? await AuthenticationService.GetOrRefreshAccessToken();
                request.Headers.Authorization = new AuthenticationHeaderValue(auth.Scheme, accessToken);
            }

            var response = await base.SendAsync(request, cancellationToken);
            response.RequestMessage ??= request;
            // Anything other than a 401 on a request that had an Authorization header is returned
            // as is.
            if (response.StatusCode != HttpStatusCode.Unauthorized ||
                auth == null) return response;
            try
            {
                await AuthenticationService.ClearAccessToken();
                var accessToken = await AuthenticationService.GetOrRefreshAccessToken();
                retryMessage.Headers.Authorization = new AuthenticationHeaderValue(auth.Scheme, accessToken);
                return await base.SendAsync(retryMessage, cancellationToken);
            }
            catch (Exception )
            {
                return response;
            }
        }
    }
}
