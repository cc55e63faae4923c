using PasswordServer.Client.Extensions;
using PasswordServer.Client.Providers.Interfaces;

namespace PasswordServer.Client.Api.Data;

/// <summary>
/// A folder with its subfolders and entries, as the server sends and takes it.
/// </summary>
public class CredentialGroup
{
    public Guid Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public Guid ParentId { get; set; }
    public string Notes { get; set; } = string.Empty;
    public DateTimeOffset Created { get; set; }
    public DateTimeOffset Modified { get; set; }
    public DateTimeOffset? Expires { get; set; }
    public Dictionary<string, string> CustomApplicationFields { get; set; } = [];
    public Dictionary<string, string> CustomUserFields { get; set; } = [];
    public List<CredentialGroup> Children { get; set; } = [];
    public List<Credential> Credentials { get; set; } = [];
    public bool AskForCommentOnViewOffline { get; set; }
    public string? UsageComment { get; set; }
    public List<Tag> Tags { get; set; } = [];
    public bool HasViewEntryContentsAccess { get; set; }
    public bool HasModifyEntriesAccess { get; set; }
    public CommentPrompt? CommentPrompts { get; set; }

    public async Task<string> GetDirectWebAppLink(ISettingsProvider settings)
    {
        // As for entries, the stored server URL ends with a slash.
        return await settings.GetServerUrlAsync() + "WebClient/Main?itemId=" + Id;
    }

    /// <summary>
    /// The combined info carries the folder in the same shape.
    /// </summary>
    public static CredentialGroup FromSApiModel(SApi.CombinedInfo model) => model;
}
