using SQLite;
using SQLiteNetExtensions.Attributes;
using Prisavo.Client.SQLite;

namespace PasswordServer.Client.DataAccess.DataModel;

/// <summary>
/// A tag of either an entry or a folder; only one of the two owner ids is set.
/// </summary>
[Table("Tags")]
public class TagData : DataModelBase
{
    public string Name { get; set; } = string.Empty;

    [ForeignKey(typeof(CredentialData))]
    public Guid? CredentialId { get; set; }

    [ForeignKey(typeof(CredentialGroupData))]
    public Guid? CredentialGroupId { get; set; }
}
