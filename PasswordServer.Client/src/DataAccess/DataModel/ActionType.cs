/*
 * Defines three action kinds a data model change can take: insert, update and delete.
 */
namespace PasswordServer.Client.DataAccess.DataModel;

public enum ActionType
{
    Insert,
    Update,
    Delete
}
