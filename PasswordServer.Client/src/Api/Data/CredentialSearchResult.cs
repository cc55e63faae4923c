using Prisavo.Client.SQLite;
using PasswordServer.Client.DataAccess;
using PasswordServer.Client.DataAccess.DataModel;

namespace PasswordServer.Client.Api.Data;

public class CredentialSearchResult
{
    public Guid Id { get; set; }
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// The path of the entry's folder, ending in '/', e.g. "Root/Web/".
    /// </summary>
    public string Path { get; set; } = string.Empty;
    public Guid GroupId { get; set; }

    /// <summary>
    /// Path needs a database lookup of the entry's folder; a missing folder gives "".
    /// </summary>
    public static async Task<CredentialSearchResult> FromDataModel(IDatabase database, CredentialData model)
    {
        var group = await database.FirstOrDefaultAsync<CredentialGroupData>(x => x.Id == model.GroupId);
        return new CredentialSearchResult
        {
            Id = model.Id, Name = model.Name, GroupId = model.GroupId,
            Path = group == null ? string.Empty : await group.FullPath(database)
        };
    }
}
