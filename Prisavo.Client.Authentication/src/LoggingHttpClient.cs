/*
 * An HttpClient whose base address is set from a string. It sends through the given handler or, by
 * default, a new HttpLoggingHandler.
 */
using Microsoft.Extensions.Logging;

namespace Prisavo.Client.Authentication
{
    public class LoggingHttpClient : HttpClient
    {
        public LoggingHttpClient(string baseAddress, ILoggerProvider logger): this(baseAddress, new HttpLoggingHandler(logger))
        {

        }

        public LoggingHttpClient(string baseAddress, HttpMessageHandler handler) : base(handler)
        {
                BaseAddress = new Uri(baseAddress);
        }
    }
}
