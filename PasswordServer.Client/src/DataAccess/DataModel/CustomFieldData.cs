/*
 * One row of the CustomFields table: a name and a value of a given Type, owned by a credential or
 * a folder through whichever of its two nullable keys is set.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;
using Prisavo.Client.SQLite;

namespace PasswordServer.Client.DataAccess.DataModel;

[Table("CustomFields")]
public class CustomFieldData : DataModelBase
{
    [ForeignKey(typeof(CredentialData))]
    public Guid? CredentialId { get; set; }

    [ForeignKey(typeof(CredentialGroupData))]
    public Guid? CredentialGroupId { get; set; }

    public CustomFieldType Type { get; set; }

    public string Name { get; set; } = string.Empty;
    public string Value { get; set; } = string.Empty;
}
