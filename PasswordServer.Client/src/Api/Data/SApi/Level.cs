/*
 * Holds one level of an item tree and builds a web-client link to it.
 */
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Providers.Interfaces;

namespace PasswordServer.Client.Api.Data.SApi;

public class Level
{
    public Guid Id { get; set; }
    public string Name { get; set; } = string.Empty;

    public bool Blocked { get; set; }

    public bool IsRoot { get; set; }
    public bool IsArchive { get; set; }

    public bool IsExpanded { get; set; }

    public async Task<string> GetDirectWebAppLink(ISettingsProvider settings)
    {
        // The server URL is joined as is, so it must end with a slash for the link to be valid.
        return (await settings.GetServerUrlAsync()) + $"WebClient/Main?itemId={Id}";
    }
}
