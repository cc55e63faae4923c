/*
 * Declares one asynchronous check of whether an action, named by string, requires a comment for a
 * given id.
 */
namespace PasswordServer.Client.DataAccess.Interfaces;

public interface ICommentsDataAccess
{
    Task<bool> IsCommentRequired(Guid id, string actionName, CancellationToken cts = default);
}
