using System.Threading.Tasks;

namespace PasswordServer.Client.Extensions
{
    public static class HttpExtensions 
    {
        /// <summary>
        /// member function of HttpRequestMessages that allows them to be resent for multiple attempts
        /// </summary>
        public static async Task<HttpRequestMessage> CloneMessageAsync(this HttpRequestMessage request)
        {
            // The clone carries the original's method, URI, version, options and headers, so a
            // request can be sent again after the first send has used it up.
            var clone = new HttpRequestMessage(
                request.Method, request.RequestUri);

            // Copy the request's content (via a MemoryStream) into the cloned object
            var ms = new MemoryStream();
            if (request.Content != null)
            {
                // The body is buffered in memory, so a large upload is held twice for as long as
                // the clone lives.
                await request.Content.CopyToAsync(ms).ConfigureAwait(false);
                // Rewinding is required, because otherwise the clone's stream would start at its
                // end and send an empty body.
                ms.Position = 0;

                clone.Content = new StreamContent(ms);

                // Copy the content headers
                if (request.Content.Headers != null)
                    foreach (var h in request.Content.Headers)
                        clone.Content.Headers.Add(h.Key, h.Value);
            }

            clone.Version = request.Version;

            // Properties is obsolete in .NET 8; Options holds the same per-request data.
            foreach (var option in request.Properties)
                clone.Properties.Add(option);

            // TryAddWithoutValidation copies values as they are, so a header the original accepted
            // is not rejected here.
            foreach (var header in request.Headers)
                clone.Headers.TryAddWithoutValidation(header.Key, header.Value);

            return clone;
        }

    }
}
