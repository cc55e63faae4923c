using System.Text.Json;

namespace Prisavo.Client.Authentication.Extensions
{
    public static class HttpExtensions
    {
        internal static async Task<HttpRequestMessage>  CloneMessageAsync(this HttpRequestMessage request)
        {
            var clone = new HttpRequestMessage(request.Method, request.RequestUri);

            // The body is buffered fully into memory so the clone owns its own readable copy; the
            // original is buffered first, so a body that can be read only once is still sent.
            var ms = new MemoryStream();
            if (request.Content != null) {
                await request.Content.LoadIntoBufferAsync().ConfigureAwait(false);
                await request.Content.CopyToAsync(ms).ConfigureAwait(false);
                ms.Position = 0;
                clone.Content = new StreamContent(ms); 

                // Copy the content headers
                if (request.Content.Headers != null)
                    foreach (var h in request.Content.Headers)
                        clone.Content.Headers.Add(h.Key, h.Value);
            }

            clone.Version = request.Version;

            // Properties are copied so per-request options survive into the retry.
            foreach (var option in request.Properties)
            {
                clone.Properties.Add(option);
            }

            // TryAddWithoutValidation copies headers verbatim without reparsing them.
            foreach (var header in request.Headers)
                clone.Headers.TryAddWithoutValidation(header.Key, header.Value);

            return clone;
        }

    }
}
