namespace PasswordServer.Client.Api.Authentication;

/// <summary>
/// What the browser sign-in's redirect carried: code and state, or error, error_description and error_uri.
/// </summary>
public interface IWebAuthenticatorResult
{
    Dictionary<string, string> Properties { get; set; }
}

/// <summary>
/// Opens the sign-in page in a browser and waits for its redirect; the URL builder gets the
/// redirect URI to send.
/// </summary>
public interface IWebAuthenticator
{
    Task<IWebAuthenticatorResult?> AuthenticateAsync(Func<string, Task<Uri>> urlBuilder, Uri callbackUrl,
        Action? externalBrowserOpenedEvent = null);
}
