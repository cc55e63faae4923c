using SQLite;
using Prisavo.Client.SQLite;

namespace PasswordServer.Client.DataAccess.DataModel;

/// <summary>
/// A change made offline, kept to be sent to the server later: which record, of which type, and what was done.
/// </summary>
[Table("SavedActions")]
public class SavedActionData : DataModelBase
{
    public SavedActionData()
    {
    }

    public SavedActionData(Guid id, Type type, ActionType actionType)
    {
        ItemId = id;
        TypeName = type.FullName!;
        ActionType = actionType;
    }

    public Guid ItemId { get; set; }
    public string TypeName { get; set; } = string.Empty;
    public ActionType ActionType { get; set; }
    public string? Comment { get; set; }
}
