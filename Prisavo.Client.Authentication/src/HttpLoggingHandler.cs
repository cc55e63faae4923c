/*
 * Wraps an inner handler, by default a new HttpClientHandler, and logs each request path at debug
 * level. After a response it logs the status code, reason phrase and elapsed time. An
 * HttpRequestException whose inner exception is an AuthenticationException or a SocketException is
 * rethrown without logging. Any other failure is logged as a warning and then rethrown. The timer
 * stops in the finally block, so it stops even when sending throws.
 */
using System.Diagnostics;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Security.Authentication;
using Microsoft.Extensions.Logging;

namespace Prisavo.Client.Authentication
{
    public class HttpLoggingHandler : DelegatingHandler
    {
        public HttpLoggingHandler(ILoggerProvider logger, HttpMessageHandler? innerHandler = null)
            : base(innerHandler ?? new HttpClientHandler())
        {
            Logger = logger.CreateLogger("HttpLoggingHandler");
        }

        private ILogger Logger { get; }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request,
            CancellationToken cancellationToken)
        {
            Logger?.LogDebug("Request to: {PathAndQuery}", request.RequestUri.PathAndQuery);

            var timer = Stopwatch.StartNew();
            HttpResponseMessage response;
            try
            {
                response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            }
            catch (HttpRequestException ex) when (ex.InnerException is AuthenticationException)
            {
                throw;
            }
            catch (HttpRequestException ex) when (ex.InnerException is SocketException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Logger?.LogWarning(ex, ex.Message);
                throw;
            }
            finally
            {
                timer.Stop();
            }

            // Reached only after a successful send, because every catch rethrows. The cast to int
            // logs the numeric status, such as 404.
            Logger?.LogDebug("Response from: {RequestUriPathAndQuery}: {ResponseStatusCode} {ResponseReasonPhrase} in {TimerElapsed}", request.RequestUri.PathAndQuery, (int)response.StatusCode, response.ReasonPhrase, timer.Elapsed);
            return response;
        }
        

        /// <summary>
        /// A Content-Type counts as text when its lowercased values, joined by spaces, contain any
        /// of these fragments. For example, "application/json; charset=utf-8" matches "json".
        /// </summary>
        readonly string[] types = new[] { "html", "text", "xml", "json", "txt", "x-www-form-urlencoded" };

        bool IsTextBasedContentType(HttpHeaders headers)
        {
            if (!headers.TryGetValues("Content-Type", out var values))
                return false;
            var header = string.Join(" ", values).ToLowerInvariant();

            return types.Any(t => header.Contains(t));
        }
    }
}
