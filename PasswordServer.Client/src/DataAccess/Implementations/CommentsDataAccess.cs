/*
 * Asks the server whether an action on an item needs a user comment, wrapping the action name in a
 * CommentAction for the V6 interface. It throws OfflineAccessException when offline, because there
 * is no local answer, and returns false for API versions below 4.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PasswordServer.Client.Api;
using PasswordServer.Client.Api.Data;
using PasswordServer.Client.Api.Interfaces;
using PasswordServer.Client.DataAccess.Interfaces;
using PasswordServer.Client.Exceptions;
using PasswordServer.Client.Providers.Interfaces;
using Prisavo.Client.SQLite;

namespace PasswordServer.Client.DataAccess.Implementations;

public class CommentsDataAccess : DataAccessBase, ICommentsDataAccess
{
    public CommentsDataAccess(ISettingsProvider settings, IDatabase database, ISecureStorage storage) : base(settings, database, storage)
    {
    }

    public async Task<bool> IsCommentRequired(Guid id, string actionName, CancellationToken token = default)
    {
        if (!await UseApiAsync())
        {
	        throw new OfflineAccessException();
        }

		if (ApiSettings.ApiVersion < 4)
		{
			// Comments don't exist in this version of the API
			return false;
		}

		return await ApiFor<IRestApiV6>().IsCommentRequired(id, new CommentAction { ActionName = actionName }, token);
	}
}
