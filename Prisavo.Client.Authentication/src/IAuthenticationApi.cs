/*
 * Refit contract that posts form-urlencoded key/value data to the base address and returns the raw
 * response.
 */
using Refit;

namespace Prisavo.Client.Authentication;

public interface IAuthenticationApi
{
    [Post("")]
    Task<HttpResponseMessage> Authenticate(
        [Body(BodySerializationMethod.UrlEncoded)]
        Dictionary<string, string> data, CancellationToken cancellationToken = default);
}
