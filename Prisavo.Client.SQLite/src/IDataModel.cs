/*
 * Key and audit times that InitializeModels fills before each write.
 */
namespace Prisavo.Client.SQLite;

public interface IDataModel
{
    public Guid Id { get; set; }
    public DateTimeOffset? RecordModifiedAt { get; set; }
    public DateTimeOffset? RecordCreatedAt { get; set; }
}
