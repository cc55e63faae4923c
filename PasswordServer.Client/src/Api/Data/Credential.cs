/*
 * Models a stored credential as the client uses it: login fields, TOTP settings, custom fields,
 * tags, attachments and access flags. FromSApiModel builds one from a server detail record and
 * throws if the record carries an error. GetDirectWebAppLink combines the configured server URL
 * with the item id to form a web client link.
 */
using Microsoft.Extensions.DependencyInjection;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.ViewModels;

namespace PasswordServer.Client.Api.Data;

public class Credential  
{
    public Guid Id { get; set; }
    public string Name { get; set; } = String.Empty;
    /// <summary>
    /// Has no default, so it can be null on an instance not built by FromSApiModel.
    /// </summary>
    public string Password { get; set; }
    public string Username { get; set; } = String.Empty;
    public string Url { get; set; } = String.Empty;
    public string Notes { get; set; } = String.Empty;

    // TOTP
    public string TOTPSecret { get; set; } = String.Empty;
    /// <summary>
    /// Default 6 digits and 30-second period. FromSApiModel overwrites both with the server's
    /// values.
    /// </summary>
    public int TOTPDigits { get; set; } = 6;
    public int TOTPPeriod { get; set; } = 30;
    public string TOTPIssuer { get; set; } = String.Empty;

    public Guid GroupId { get; set; }
    public DateTimeOffset Created { get; set; }
    public DateTimeOffset Modified { get; set; }
    public DateTimeOffset? Expires { get; set; }

    public Dictionary<string, string> CustomUserFields { get; set; } = [];

    public Dictionary<string, string> CustomApplicationFields { get; set; } = [];

    public List<Attachment> Attachments { get; set; } = new();

    public string? UsageComment { get; set; }

    public List<Tag> Tags { get; set; } = [];
    public bool HasModifyEntriesAccess { get; set; }
    public bool HasViewEntryContentsAccess { get; set; }
    public CommentPrompt CommentPrompts { get; set; }

    public async Task<string> GetDirectWebAppLink(ISettingsProvider settings)
    {
        return await settings.GetServerUrlAsync() + "WebClient/Main?itemId=" + Id.ToString();
    }
    
    /// <summary>
    /// Leaves Created, Modified, Attachments, UsageComment, HasViewEntryContentsAccess and
    /// CommentPrompts at their defaults.
    /// </summary>
    public static Credential FromSApiModel(SApi.CredentialDetailOrError model)
    {
        // An error record throws a plain Exception carrying the server message before any detail
        // is read.
        if (model.HasPasswordError)
        {
            throw new Exception(model.ErrorMessage);
        }
        
        // Tags are split on commas with empty entries dropped but not trimmed, so "a,,b" gives two
        // tags and "a, b" gives "a" and " b". ToDictionary throws on a duplicate custom field key.
        var credential =  new Credential
        {
            Id = model.CredentialDetail.Id,
            Name = model.CredentialDetail.Name,
            Password = model.CredentialDetail.Password,
            Notes = model.CredentialDetail.Notes,
            Username = model.CredentialDetail.Username,
            Tags = model.CredentialDetail.Tags.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(x => new Tag { Name = x }).ToList(),
            CustomUserFields = model.CredentialDetail.CustomUserFields.ToDictionary(x => x.Key, x => x.Value),
            HasModifyEntriesAccess = model.CredentialDetail.HasModifyEntriesAccess,

            TOTPDigits = model.CredentialDetail.TOTPDigits,
            TOTPIssuer = model.CredentialDetail.TOTPIssuer,
            TOTPPeriod = model.CredentialDetail.TOTPPeriod,
            TOTPSecret = model.CredentialDetail.TOTPSecret,

            CustomApplicationFields = model.CredentialDetail.CustomApplicationFields.ToDictionary(x => x.Key, x => x.Value),
            Url = model.CredentialDetail.Url,
            GroupId = model.CredentialDetail.CredentialGroupId,
            Expires =  model.CredentialDetail.Expires != null ? new DateTimeOffset(model.CredentialDetail.Expires.Value) : null 
        };

                    
        return credential;
    }
}
