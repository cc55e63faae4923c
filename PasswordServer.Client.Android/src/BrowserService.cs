/*
 * Opens an absolute URL in the system browser, reporting every failure as CannotOpenUrlException
 * with the URL.
 */
using PasswordServer.Client.Exceptions;
using PasswordServer.Client.Services.Interfaces;

namespace PasswordServer.Client.Android;

public class BrowserService : IBrowserService
{
    public async Task OpenAsync(string url)
    {
        try
        {
            // Relative or malformed strings never reach the browser.
            if (Uri.TryCreate(url, UriKind.Absolute, out var uri))
            {
                var success = await Microsoft.Maui.ApplicationModel.Browser.OpenAsync(uri);
                if (!success)
                {
                    throw new CannotOpenUrlException(url);
                }
            }
            else
            {
                throw new CannotOpenUrlException(url);
            }
        }
        catch (Exception ex)
        {
            // Any exception, including the CannotOpenUrlException thrown above, is rewrapped here
            // as the inner exception.
            throw new CannotOpenUrlException(url, ex);
        }
    }
}
