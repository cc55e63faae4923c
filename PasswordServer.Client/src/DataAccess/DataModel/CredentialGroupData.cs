/*
 * Maps a folder tree between the API CredentialGroup model and the CredentialGroups table.
 * FromApiModel recurses through child folders and their credentials. It builds the whole subtree
 * and collects every credential's password and TOTP secret into the two dictionaries it is given,
 * keyed by credential id. ToApiModelAsync walks the same tree back and reads the secrets for each
 * credential through IOfflineService. Children, credentials, custom fields, tags and comment
 * prompts are written with the folder through cascade relations.
 */
using PasswordServer.Client.Api.Data;
using PasswordServer.Client.Services.Interfaces;
using Prisavo.Client.SQLite;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace PasswordServer.Client.DataAccess.DataModel;

[Table("CredentialGroups")]
public class CredentialGroupData : DataModelBase
{
    /// <summary>
    /// Self-reference to the parent folder row; ParentGroup and Children describe the same link
    /// from both ends.
    /// </summary>
    [ForeignKey(typeof(CredentialGroupData))]
    public Guid ParentId { get; set; }

    [ManyToOne(inverseProperty: nameof(Children))]
    public CredentialGroupData? ParentGroup { get; set; }

    public DateTimeOffset Created { get; set; }

    public DateTimeOffset Modified { get; set; }

    public DateTimeOffset? Expires { get; set; }

    public string Name { get; set; } = string.Empty;
    public string Notes { get; set; } = string.Empty;

    [OneToMany(CascadeOperations = CascadeOperation.All)]
    public List<CustomFieldData> CustomFields { get; set; } = new();

    /// <summary>
    /// Nested folders; each child is itself a CredentialGroupData, so cascading writes reach the
    /// whole subtree.
    /// </summary>
    [OneToMany(CascadeOperations = CascadeOperation.All)]
    public List<CredentialGroupData> Children { get; set; } = new();

    [OneToMany(CascadeOperations = CascadeOperation.All)]
    public List<CredentialData> Credentials { get; set; } = new();

    /// <summary>
    /// Copied directly from and to the API model, separately from the flags held in CommentPrompts.
    /// </summary>
    public bool AskForCommentOnViewOffline { get; set; }

    [OneToMany(CascadeOperations = CascadeOperation.All)]
    public List<TagData> Tags { get; set; } = new List<TagData>();
    public string UsageComment { get; set; } = string.Empty;
    public bool HasModifyEntriesAccess { get; set; }
    public bool HasViewEntryContentsAccess { get; set; }

    [OneToOne(CascadeOperations = CascadeOperation.All)]
    public CommentPromptData? CommentPrompts { get; set; }

    /// <summary>
    /// Links the folder to an OfflinePackageData row; FromApiModel does not set it.
    /// </summary>
    [ForeignKey(typeof(OfflinePackageData))]
    public Guid? OfflinePackageId { get; set; }

    /// <summary>
    /// Recursion goes depth first, with Children built before this folder's own Credentials. Both
    /// dictionaries get one entry per distinct credential id in the tree. For example, a root
    /// holding one credential plus a child holding two gives three entries in each.
    /// </summary>
    public static CredentialGroupData FromApiModel(CredentialGroup model, Dictionary<Guid, string> passwordStore, Dictionary<Guid, string> totpSecretStore)
    {
        return new CredentialGroupData
        {
            Id = model.Id,
            Name = model.Name,
            ParentId = model.ParentId,
            Notes = model.Notes,
            Created = model.Created,
            Modified = model.Modified,
            Expires = model.Expires,
            CustomFields = model.CustomApplicationFields
                .Select(pair => new CustomFieldData()
                {
                    Name = pair.Key,
                    Value = pair.Value,
                    Type = CustomFieldType.Application,
                    CredentialGroupId = model.Id
                })
                .Concat(model.CustomUserFields
                    .Select(pair => new CustomFieldData()
                    {
                        Name = pair.Key,
                        Value = pair.Value,
                        Type = CustomFieldType.User,
                        CredentialGroupId = model.Id
                    }))
                .ToList(),
            Children = model.Children.Select(group => FromApiModel(group, passwordStore, totpSecretStore)).ToList(),
            Credentials = model.Credentials.Select(credential => CredentialData.FromApiModel(credential, passwordStore, totpSecretStore)).ToList(),
            AskForCommentOnViewOffline = model.AskForCommentOnViewOffline,

            Tags = model.Tags.Select(tag => new TagData()
            {
                Name = tag.Name,
                CredentialGroupId = model.Id,
            }).ToList(),
            UsageComment = model.UsageComment,
            HasViewEntryContentsAccess = model.HasViewEntryContentsAccess,
            HasModifyEntriesAccess = model.HasModifyEntriesAccess,
            CommentPrompts = model.CommentPrompts != null ? CommentPromptData.FromCredentialGroupModel(model.CommentPrompts, model.Id) : null,
        };
    }

    /// <summary>
    /// Works depth first and awaits one call at a time. The TOTP secret is always read. The
    /// password is fetched only when loadPasswords is true and is otherwise passed as null, so by
    /// default the API tree carries secrets but no passwords.
    /// </summary>
    public async Task<CredentialGroup> ToApiModelAsync(IOfflineService offlineService, bool loadPasswords = false)
    {
        List<CredentialGroup> children = new List<CredentialGroup>();
        foreach (var child in Children)
        {
            // Child folders get the same loadPasswords, so their entries are filled in alike.
            children.Add(await child.ToApiModelAsync(offlineService, loadPasswords));
        }

        List<Credential> credentials = new List<Credential>();
        foreach (var credential in Credentials)
        {
            credentials.Add(credential.ToApiModel(loadPasswords ? await offlineService.GetOfflinePasswordAsync(credential.Id) : null, await offlineService.GetOfflineTotpSecretAsync(credential.Id)));
        }

        // ToDictionary below throws if two custom fields of one Type share a Name.
        return new CredentialGroup
        {
            Id = Id,
            Name = Name,
            ParentId = ParentId,
            Notes = Notes,
            Created = Created,
            Modified = Modified,
            Expires = Expires,
            CustomApplicationFields = CustomFields.Where(data => data.Type == CustomFieldType.Application).ToDictionary(data => data.Name, data => data.Value),
            CustomUserFields = CustomFields.Where(data => data.Type == CustomFieldType.User).ToDictionary(data => data.Name, data => data.Value),
            Children = children,
            Credentials = credentials,
            AskForCommentOnViewOffline = AskForCommentOnViewOffline,
            UsageComment = UsageComment,
            Tags = Tags.Select(data => new Api.Data.Tag() { Name = data.Name }).ToList(),
            HasViewEntryContentsAccess = HasViewEntryContentsAccess,
            HasModifyEntriesAccess = HasModifyEntriesAccess,
            CommentPrompts = CommentPrompts?.ToApiModel()
        };
    }
}
