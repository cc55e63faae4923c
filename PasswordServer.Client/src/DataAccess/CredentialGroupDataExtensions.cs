/*
 * Builds a slash-terminated path for a credential group by walking its parent links in the local
 * database, recursing once per ancestor so names are joined from the root down.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PasswordServer.Client.DataAccess.DataModel;
using Prisavo.Client.SQLite;

namespace PasswordServer.Client.DataAccess;

public static class CredentialGroupDataExtensions
{
    public static async Task<string> FullPath(this CredentialGroupData data, IDatabase database)
    {
        // A group with an empty ParentId is a root, and an unnamed root becomes "Root/"; for
        // example, root "Work" with child "Mail" gives "Work/Mail/".
        if (data.ParentId == Guid.Empty)
        {
            return (string.IsNullOrWhiteSpace(data.Name) ? "Root" : data.Name) + "/";
        }

        var parent = await database.FirstOrDefaultAsync<CredentialGroupData>(x => x.Id == data.ParentId);
        // If the parent row is missing, the path simply starts at this group's own name.
        var path = (parent == null ? string.Empty : await parent.FullPath(database)) + data.Name + "/";
        return path;
    }
}
