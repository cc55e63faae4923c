/*
 * Returns the redirect's query parameters as the sign-in result. The caller's URL builder receives
 * the redirect URI so it can put it into the sign-in URL. The listener starts before the browser
 * opens, so the redirect cannot arrive before anything is listening. The optional callback fires
 * once the browser has been asked to open. Only the first request to the listener is handled, and
 * its page reports success unless the query carries an error.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;
using PasswordServer.Client.Api.Authentication;
using PasswordServer.Client.Services.Interfaces;

namespace PasswordServer.Client.Desktop;

public class WebAuthenticatorResult : IWebAuthenticatorResult
{
    public Dictionary<string, string> Properties { get; set; } = [];
}

/// <summary>
/// Signs in through the browser with a loopback redirect: listens on 127.0.0.1 on a free port,
/// opens the sign-in page, and answers the redirect with a page that sends the user back here.
/// </summary>
public class WebAuthenticator(IBrowserService browserService) : IWebAuthenticator
{
    public async Task<IWebAuthenticatorResult?> AuthenticateAsync(Func<string, Task<Uri>> urlBuilder, Uri callbackUrl,
        Action? externalBrowserOpenedEvent = null)
    {
        var redirectUri = $"http://127.0.0.1:{FreePort()}/";
        using var listener = new HttpListener();
        listener.Prefixes.Add(redirectUri);
        listener.Start();

        await browserService.OpenAsync((await urlBuilder(redirectUri)).ToString());
        externalBrowserOpenedEvent?.Invoke();

        var context = await listener.GetContextAsync();
        var query = HttpUtility.ParseQueryString(context.Request.Url?.Query ?? string.Empty);
        var page = Encoding.UTF8.GetBytes(query["error"] is null
            ? "<html><body><p>Sign-in is complete. You can close this page and go back to the app.</p></body></html>"
            : "<html><body><p>Sign-in did not complete. You can close this page and go back to the app.</p></body></html>");
        context.Response.ContentType = "text/html; charset=utf-8";
        await context.Response.OutputStream.WriteAsync(page);
        context.Response.Close();

        return new WebAuthenticatorResult
        {
            Properties = query.AllKeys.Where(key => key is not null).ToDictionary(key => key!, key => query[key] ?? string.Empty)
        };
    }

    private static int FreePort()
    {
        // Port 0 lets the OS pick an unused port; the probe closes on return so the listener can
        // bind it.
        using var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        return ((IPEndPoint)probe.LocalEndpoint).Port;
    }
}
