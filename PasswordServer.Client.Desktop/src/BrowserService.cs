/*
 * Rejects text that does not parse as an absolute URI before starting anything, then returns a
 * completed task without waiting for the browser.
 */
using System.Diagnostics;
using PasswordServer.Client.Exceptions;
using PasswordServer.Client.Services.Interfaces;

namespace PasswordServer.Client.Desktop;

/// <summary>
/// Opens the URL in the default browser; any failure is a CannotOpenUrlException.
/// </summary>
public class BrowserService : IBrowserService
{
    public Task OpenAsync(string url)
    {
        try
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out _))
            {
                throw new CannotOpenUrlException(url);
            }

            // On Linux xdg-open receives the URL as its argument; elsewhere shell execution hands
            // the URL to the system's default handler.
            var start = OperatingSystem.IsLinux()
                ? new ProcessStartInfo("xdg-open", [url])
                : new ProcessStartInfo(url) { UseShellExecute = true };
            using var process = Process.Start(start) ?? throw new CannotOpenUrlException(url);
            return Task.CompletedTask;
        }
        catch (Exception ex) when (ex is not CannotOpenUrlException)
        {
            throw new CannotOpenUrlException(url, ex);
        }
    }
}
