// Stands in for the password server the client talks to: its folders, credentials and attachments,
// kept in memory, in the shapes (and PascalCase names) the client's API types have.
using System.Text.Json;

namespace PasswordServer.Replacement;

/// <summary>
/// The constructor flattens a seed tree, or a lone folder named Root, into three dictionaries keyed
/// by id. Each folder, credential and attachment gets a fresh Guid and is linked to its parent
/// through ParentId, GroupId or CredentialObjectId. The add and update methods store JSON copies of
/// what they are sent. Tree and View rebuild nested, name-sorted copies from those links, while
/// Group, Credential and Attachment return the stored objects themselves. Lock is only exposed
/// here: Program's API filter holds it around each handler.
/// </summary>
public class Tag
{
    public string Name { get; set; } = string.Empty;
}

public class CommentPrompt
{
    public bool AskForCommentOnViewPassword { get; set; }
    public bool AskForCommentOnViewOffline { get; set; }
    public bool AskForCommentOnModifyEntries { get; set; }
    public bool AskForCommentOnMoveEntries { get; set; }
    public bool AskForCommentOnMoveFolders { get; set; }
    public bool AskForCommentOnModifyFolders { get; set; }
}

public class Attachment
{
    public Guid CredentialObjectId { get; set; }
    public Guid AttachmentId { get; set; }
    public string FileName { get; set; } = string.Empty;
    public long FileSize { get; set; }
    public byte[] FileData { get; set; } = [];
}

public class Credential
{
    public Guid Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? Password { get; set; }
    public string Username { get; set; } = string.Empty;
    public string Url { get; set; } = string.Empty;
    public string Notes { get; set; } = string.Empty;
    public string TOTPSecret { get; set; } = string.Empty;
    public int TOTPDigits { get; set; } = 6;
    public int TOTPPeriod { get; set; } = 30;
    public string TOTPIssuer { get; set; } = string.Empty;
    public Guid GroupId { get; set; }
    public DateTimeOffset Created { get; set; }
    public DateTimeOffset Modified { get; set; }
    public DateTimeOffset? Expires { get; set; }
    public Dictionary<string, string> CustomUserFields { get; set; } = [];
    public Dictionary<string, string> CustomApplicationFields { get; set; } = [];
    public List<Attachment> Attachments { get; set; } = [];
    public List<Tag> Tags { get; set; } = [];
    public bool HasModifyEntriesAccess { get; set; } = true;
    public bool HasViewEntryContentsAccess { get; set; } = true;
    public CommentPrompt CommentPrompts { get; set; } = new();
    /// <summary>In the current user's favourites (set by the seed data).</summary>
    public bool Favourite { get; set; }
}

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
    public List<Tag> Tags { get; set; } = [];
    public bool HasViewEntryContentsAccess { get; set; } = true;
    public bool HasModifyEntriesAccess { get; set; } = true;
    public CommentPrompt? CommentPrompts { get; set; } = new();
}

/// <summary>
/// The folder tree, kept flat by id; every call takes the lock, and answers are copies.
/// </summary>
public class Store
{
    private readonly Dictionary<Guid, CredentialGroup> _groups = [];
    private readonly Dictionary<Guid, Credential> _credentials = [];
    private readonly Dictionary<Guid, Attachment> _attachments = [];

    public Guid RootId { get; }

    public object Lock { get; } = new();

    public Store(CredentialGroup? seed)
    {
        seed ??= new CredentialGroup { Name = "Root" };
        RootId = Import(seed, Guid.Empty);
    }

    private Guid Import(CredentialGroup group, Guid parentId)
    {
        var children = group.Children;
        var credentials = group.Credentials;
        var id = AddGroup(group, parentId);
        children.ForEach(child => Import(child, id));
        foreach (var credential in credentials)
        {
            var attachments = credential.Attachments;
            var credentialId = AddCredential(credential, id);
            attachments.ForEach(attachment => AddAttachment(attachment, credentialId));
        }
        return id;
    }

    public static T Copy<T>(T value) => JsonSerializer.Deserialize<T>(JsonSerializer.SerializeToUtf8Bytes(value))!;

    public CredentialGroup? Group(Guid id) => _groups.GetValueOrDefault(id);

    public Credential? Credential(Guid id) => _credentials.GetValueOrDefault(id);

    public Attachment? Attachment(Guid id) => _attachments.GetValueOrDefault(id);

    public IEnumerable<Credential> Credentials => _credentials.Values;

    public IEnumerable<CredentialGroup> Groups => _groups.Values;

    public IEnumerable<Attachment> Attachments => _attachments.Values;

    /// <summary>
    /// A folder with its subfolders (to <paramref name="depth"/> levels) and its credentials; passwords,
    /// TOTP secrets and attachment data only when <paramref name="secrets"/>.
    /// </summary>
    public CredentialGroup Tree(Guid id, int depth, bool secrets)
    {
        var group = Copy(_groups[id]);
        group.Children = depth > 0
            ? _groups.Values.Where(g => g.ParentId == id && g.Id != id).OrderBy(g => g.Name).Select(g => Tree(g.Id, depth - 1, secrets)).ToList()
            : [];
        group.Credentials = _credentials.Values.Where(c => c.GroupId == id).OrderBy(c => c.Name).Select(c => View(c, secrets)).ToList();
        return group;
    }

    public Credential View(Credential credential, bool secrets)
    {
        var view = Copy(credential);
        view.Attachments = _attachments.Values.Where(a => a.CredentialObjectId == credential.Id)
            .Select(a => { var meta = Copy(a); meta.FileData = []; return meta; }).ToList();
        if (!secrets)
        {
            view.Password = null;
            view.TOTPSecret = string.Empty;
        }
        return view;
    }

    /// <summary>The folder and its parents, root first.</summary>
    public List<CredentialGroup> Path(Guid id)
    {
        var path = new List<CredentialGroup>();
        for (var group = Group(id); group != null; group = group.Id == RootId ? null : Group(group.ParentId))
        {
            path.Insert(0, group);
        }
        return path;
    }

    public string PathText(Guid id) => string.Join("/", Path(id).Select(g => g.Name));

    public Guid AddGroup(CredentialGroup group, Guid parentId)
    {
        group = Copy(group);
        group.Id = Guid.NewGuid();
        group.ParentId = parentId;
        group.Created = group.Modified = DateTimeOffset.Now;
        group.Children = [];
        group.Credentials = [];
        _groups[group.Id] = group;
        return group.Id;
    }

    public Guid AddCredential(Credential credential, Guid groupId)
    {
        credential = Copy(credential);
        credential.Id = Guid.NewGuid();
        credential.GroupId = groupId;
        credential.Created = credential.Modified = DateTimeOffset.Now;
        credential.Attachments = [];
        _credentials[credential.Id] = credential;
        return credential.Id;
    }

    public Guid AddAttachment(Attachment attachment, Guid credentialId)
    {
        attachment = Copy(attachment);
        attachment.AttachmentId = Guid.NewGuid();
        attachment.CredentialObjectId = credentialId;
        attachment.FileSize = attachment.FileData.LongLength;
        _attachments[attachment.AttachmentId] = attachment;
        return attachment.AttachmentId;
    }

    public void UpdateGroup(CredentialGroup stored, CredentialGroup sent)
    {
        stored.Name = sent.Name;
        stored.Notes = sent.Notes;
        stored.Expires = sent.Expires;
        stored.CustomUserFields = sent.CustomUserFields;
        stored.Tags = sent.Tags;
        if (sent.ParentId != Guid.Empty && stored.Id != RootId && _groups.ContainsKey(sent.ParentId))
        {
            stored.ParentId = sent.ParentId;
        }
        stored.Modified = DateTimeOffset.Now;
    }

    public void UpdateCredential(Credential stored, Credential sent)
    {
        var (id, created, favourite, groupId) = (stored.Id, stored.Created, stored.Favourite, stored.GroupId);
        var password = sent.Password ?? stored.Password;
        var updated = Copy(sent);
        updated.Id = id;
        updated.Created = created;
        updated.Favourite = favourite;
        updated.GroupId = _groups.ContainsKey(sent.GroupId) ? sent.GroupId : groupId;
        updated.Password = password;
        updated.Attachments = [];
        updated.Modified = DateTimeOffset.Now;
        _credentials[id] = updated;
    }

    public void DeleteGroup(Guid id)
    {
        foreach (var child in _groups.Values.Where(g => g.ParentId == id && g.Id != id).ToList())
        {
            DeleteGroup(child.Id);
        }
        foreach (var credential in _credentials.Values.Where(c => c.GroupId == id).ToList())
        {
            DeleteCredential(credential.Id);
        }
        _groups.Remove(id);
    }

    public bool DeleteAttachment(Guid id) => _attachments.Remove(id);

    public void DeleteCredential(Guid id)
    {
        foreach (var attachment in _attachments.Values.Where(a => a.CredentialObjectId == id).ToList())
        {
            _attachments.Remove(attachment.AttachmentId);
        }
        _credentials.Remove(id);
    }
}
