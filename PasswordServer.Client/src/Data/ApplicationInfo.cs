namespace PasswordServer.Client.Data;

/// <summary>
/// Name, Alias and Version default to empty strings, not null; the links may be null.
/// </summary>
public class ApplicationInfo
{
    public string Name { get; set; } = string.Empty;
    public string Alias { get; set; } = string.Empty;
    public string Version { get; set; } = string.Empty;
    public string? WebsiteLink { get; set; }
    public string? HelpLink { get; set; }
}
