/*
 * Maps a credential between the API Credential model and the Credentials table. Its custom fields,
 * attachments, tags and comment-prompt settings are written with it through cascade relations. The
 * password and TOTP secret are not columns of this row. FromApiModel hands them out through out
 * parameters or into caller-owned dictionaries keyed by credential id, and ToApiModel takes them
 * back as arguments. CredentialGroupData calls both directions for each credential in a folder
 * tree.
 */
using PasswordServer.Client.Api.Data;
using Prisavo.Client.SQLite;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace PasswordServer.Client.DataAccess.DataModel;

[Table("Credentials")]
public class CredentialData : DataModelBase
{
    /// <summary>
    /// Id of the owning folder row, copied from the API model's GroupId.
    /// </summary>
    [ForeignKey(typeof(CredentialGroupData))] 
    public Guid GroupId { get; set; }

    public DateTimeOffset Created { get; set; }

    public DateTimeOffset Modified { get; set; }

    public DateTimeOffset? Expires { get; set; }

    public string Name { get; set; } = string.Empty;

    public string Username { get; set; } = string.Empty;

    public string Url { get; set; } = string.Empty;

    public string Notes { get; set; } = string.Empty;

    /// <summary>
    /// The defaults 6 and 30 hold only for rows built without FromApiModel, which overwrites both
    /// from the API model.
    /// </summary>
    public int TOTPDigits { get; set; } = 6;

    public int TOTPPeriod { get; set; } = 30;

    public string TOTPIssuer { get; set; } = string.Empty;

    /// <summary>
    /// Application and user fields share this one list and are told apart by Type; ToApiModel
    /// splits them back into two dictionaries.
    /// </summary>
    [OneToMany(CascadeOperations = CascadeOperation.All)]
    public List<CustomFieldData> CustomFields { get; set; } = new();

    [OneToMany(CascadeOperations = CascadeOperation.All)]
    public List<AttachmentData> Attachments { get; set; } = new();

    [OneToMany(CascadeOperations = CascadeOperation.All)]
    public List<TagData> Tags { get; set; } = new();

    public string UsageComment { get; set; }
    public bool HasModifyEntriesAccess { get; set; }
    public bool HasViewEntryContentsAccess { get; set; }

    [OneToOne(CascadeOperations = CascadeOperation.All)]
    public CommentPromptData? CommentPrompts { get; set; }
    public bool IsFavourite { get; set; }

    /// <summary>
    /// The secrets leave through the out parameters rather than through the returned row, so the
    /// row can be saved without them. Each custom field and tag gets model.Id as its owner key. For
    /// example, two application fields and one user field give a three-item list with Types
    /// Application, Application, User.
    /// </summary>
    public static CredentialData FromApiModel(Api.Data.Credential model, out string password, out string secret)
    {
        password = model.Password;
        secret = model.TOTPSecret;

        return new CredentialData
        {
            Id = model.Id,
            Name = model.Name,
            Username = model.Username,
            Url = model.Url,
            Notes = model.Notes,
            TOTPDigits = model.TOTPDigits,
            TOTPPeriod = model.TOTPPeriod,
            TOTPIssuer = model.TOTPIssuer,
            GroupId = model.GroupId,
            Created = model.Created,
            Modified = model.Modified,
            Expires = model.Expires,
            CustomFields = model.CustomApplicationFields
                .Select(pair => new CustomFieldData()
                {
                    Name = pair.Key,
                    Value = pair.Value,
                    Type = CustomFieldType.Application,
                    CredentialId = model.Id
                })
                .Concat(model.CustomUserFields
                    .Select(pair => new CustomFieldData()
                    {
                        Name = pair.Key,
                        Value = pair.Value,
                        Type = CustomFieldType.User,
                        CredentialId = model.Id
                    }))
                .ToList(),
            Attachments = model.Attachments.Select(AttachmentData.FromApiModel).ToList(),
            UsageComment = model.UsageComment,
            Tags = model.Tags.Select(tag => new TagData()
            {
                Name = tag.Name,
                CredentialId = model.Id
            }).ToList(),
            HasViewEntryContentsAccess = model.HasViewEntryContentsAccess,
            HasModifyEntriesAccess = model.HasModifyEntriesAccess,
            CommentPrompts = model.CommentPrompts != null ? CommentPromptData.FromCredentialModel(model.CommentPrompts, model.Id) : null,
        };
    }

    /// <summary>
    /// Records both secrets under model.Id in dictionaries owned by the caller, such as those made
    /// by OfflinePackageData.FromApiModel. An earlier entry for the same id is overwritten.
    /// </summary>
    public static CredentialData FromApiModel(Api.Data.Credential model, Dictionary<Guid, string> passwordStore, Dictionary<Guid, string> totpSecretStore)
    {
        var result = FromApiModel(model, out var password, out var totpSecret);

        passwordStore[model.Id] = password;
        totpSecretStore[model.Id] = totpSecret;

        return result;
    }

    /// <summary>
    /// A null password or secret gives an API model without that value, and attachments come back
    /// without file bytes. ToDictionary throws if two stored fields of the same Type share a Name.
    /// </summary>
    public Api.Data.Credential ToApiModel(string? password, string? secret)
    {
        return new Api.Data.Credential
        {
            Id = Id,
            Name = Name,
            Username = Username,
            Password = password,
            Url = Url,
            Notes = Notes,
            TOTPSecret = secret,
            TOTPDigits = TOTPDigits,
            TOTPPeriod = TOTPPeriod,
            TOTPIssuer = TOTPIssuer,
            GroupId = GroupId,
            Created = Created,
            Modified = Modified,
            Expires = Expires,
            CustomApplicationFields = CustomFields.Where(data => data.Type == CustomFieldType.Application).ToDictionary(data => data.Name, data => data.Value),
            CustomUserFields = CustomFields.Where(data => data.Type == CustomFieldType.User).ToDictionary(data => data.Name, data => data.Value),
            Attachments = Attachments.Select(data => data.ToApiModel()).ToList(),
            UsageComment = UsageComment,
            Tags = Tags.Select(data => new Api.Data.Tag() { Name = data.Name }).ToList(),
            HasViewEntryContentsAccess = HasViewEntryContentsAccess,
            HasModifyEntriesAccess = HasModifyEntriesAccess,
            CommentPrompts = CommentPrompts?.ToApiModel()
        };
    }
}
