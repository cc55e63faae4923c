/*
 * Row base keyed by a Guid Id; both timestamps stay null until InitializeModels sets them.
 */
using SQLite;

namespace Prisavo.Client.SQLite;

public abstract class DataModelBase : IDataModel
{
    [PrimaryKey]
    public Guid Id { get; set; }
    public DateTimeOffset? RecordCreatedAt { get; set; }
    public DateTimeOffset? RecordModifiedAt { get; set; }

}
