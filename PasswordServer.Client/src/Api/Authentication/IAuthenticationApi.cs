using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PasswordServer.Client.Api.Data;
using Refit;

namespace PasswordServer.Client.Api.Authentication;

/// <summary>
///     Provides methods for authenticating users with a password server.
/// </summary>
[Headers("Content-Type: application/x-www-form-urlencoded")]
public interface IAuthenticationApi
{
    /// <summary>
    ///     Authenticates a user asynchronously using the specified form data.
    /// </summary>
    /// <remarks>
    ///     The method assumes that the content type is 'application/x-www-form-urlencoded'.
    /// </remarks>
    /// <param name="data">The form fields sent to the token endpoint, such as the username and password.</param>
    /// <param name="cancellationToken">
    ///     A token that can be used to cancel the asynchronous authentication operation.
    /// </param>
    /// <returns>
    ///     A task that represents the asynchronous authentication operation.
    ///     The task result contains a Token object with authentication details if the credentials are valid.
    /// </returns>
    [Post("/connect/token")]
    Task<Token> Authenticate([Body(BodySerializationMethod.UrlEncoded)] Dictionary<string, string> data,
        CancellationToken cancellationToken);

    /// <summary>
    ///     Authenticate the user with two factor.
    /// </summary>
    /// <param name="data">The form fields sent to the token endpoint.</param>
    /// <param name="twoFactorCode">The two factor code.</param>
    /// <param name="twoFactorProvider">The two factor provider.</param>
    /// <param name="cancellationToken">A token that can be used to cancel the operation.</param>
    /// <remarks>
    ///     The method assumes that the content type is 'application/x-www-form-urlencoded'.
    /// </remarks>
    /// <returns>The token with authentication details.</returns>
    [Post("/connect/token")]
    Task<Token> AuthenticateTwoFactor([Body(BodySerializationMethod.UrlEncoded)] Dictionary<string, string> data,
        string twoFactorCode, string twoFactorProvider, CancellationToken cancellationToken);
}
