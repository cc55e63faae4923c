/*
 * Carries a credential group found by a search, built either from a CredentialGroup model or from
 * stored CredentialGroupData whose full path is fetched through the database.
 */
using Prisavo.Client.SQLite;
using PasswordServer.Client.DataAccess;
using PasswordServer.Client.DataAccess.DataModel;

namespace PasswordServer.Client.Api.Data;

public class CredentialGroupSearchResult
{
    public Guid Id { get; set; }
    public string FullPath { get; set; }

    public string ParentPath
    {
        get
        {
            // The index comes from the slash-trimmed path: "a/b/c" gives 3, so the result is
            // "a/b/". A path without a slash yields an empty string, and a null path yields null.
            return FullPath?.Substring(0, FullPath.Trim('/').LastIndexOf('/')+1);
        }
    }
    public Guid GroupId { get; set; }
    public string Name { get; set; } = string.Empty;

    public static CredentialGroupSearchResult FromModel(CredentialGroup model)
    {
        // FullPath stays null here, so ParentPath is null too.
        return new CredentialGroupSearchResult
        {
            Id = model.Id, Name = model.Name, GroupId = model.ParentId
        };
    }
    public static async Task<CredentialGroupSearchResult> FromDataModel(
        IDatabase database,
        CredentialGroupData model)
    {
        // GroupId is never set here, so it keeps its default value.
        return new CredentialGroupSearchResult
        {
            Id = model.Id, Name = model.Name, FullPath = await model.FullPath(database)
        };
    }
}
