/*
 * Searches folders and credentials, either on the server or, when the API is not in use, in the
 * local SQLite copy. The local path lowercases the term and runs two LIKE queries. One checks
 * folder names. The other checks credential name, notes, username, URL, custom field values and
 * tag names. Each matching row is then turned into a search result by a further database lookup,
 * one row at a time.
 */
using PasswordServer.Client.Api.Data;
using PasswordServer.Client.Api.Interfaces;
using PasswordServer.Client.DataAccess.DataModel;
using PasswordServer.Client.DataAccess.Interfaces;
using PasswordServer.Client.Providers.Interfaces;
using Prisavo.Client.SQLite;

namespace PasswordServer.Client.DataAccess.Implementations;

public class SearchDataAccess : DataAccessBase, ISearchDataAccess
{
    public SearchDataAccess(ISettingsProvider settings, IDatabase database, ISecureStorage storage) : base(settings, database, storage)
    {
    }

    /// <summary>
    /// UseApiAsync from the base class picks the path; when it returns true, the server's result is
    /// returned as is and no local query runs.
    /// </summary>
    public async Task<SearchResults> Search(string search, CancellationToken token = default)
    {
        if (await UseApiAsync())
        {
            return await ApiFor<IRestApiV6>().Search(new SearchArguments { Search = search }, token);
        }

        // Both sides are lowered, the term here and each column with LOWER in SQL, so matching
        // ignores case for ASCII letters. For example, "Mail" becomes the pattern %mail% and
        // matches the name "Gmail Account".
        var searchLower = search.ToLowerInvariant();

        // Folders match on name only; their notes, tags and custom fields are not searched.
        IEnumerable<CredentialGroupData> folders = await Database.ReadAsync<CredentialGroupData>("""

                                                                                                  SELECT *
                                                                                                  FROM CredentialGroups
                                                                                                  WHERE LOWER(Name) LIKE ? 

                                                                                                  """, "%" + searchLower + "%");

        // The term is bound as a parameter, once for each of the six placeholders, rather than
        // spliced into the SQL, although % and _ in it keep their LIKE meaning. The EXISTS
        // subqueries make a credential appear once even when several of its fields or tags match.
        IEnumerable<CredentialData> credentials = await Database.ReadAsync<CredentialData>("""

                                                                                           SELECT c.*
                                                                                           FROM Credentials c
                                                                                           WHERE LOWER(c.Name) LIKE ?
                                                                                           OR LOWER(c.Notes) LIKE ?
                                                                                           OR LOWER(c.Username) LIKE ?
                                                                                           OR LOWER(c.Url) LIKE ?
                                                                                           OR EXISTS (
                                                                                               SELECT 1
                                                                                               FROM CustomFields cf
                                                                                               WHERE cf.CredentialId = c.Id
                                                                                               AND LOWER(cf.Value) LIKE ?
                                                                                           )
                                                                                           OR EXISTS (
                                                                                               SELECT 1
                                                                                               FROM Tags t
                                                                                               WHERE t.CredentialId = c.Id
                                                                                               AND LOWER(t.Name) LIKE ?
                                                                                           )

                                                                                           """, "%" + searchLower + "%", "%" + searchLower + "%", "%" + searchLower + "%", "%" + searchLower + "%", "%" + searchLower + "%", "%" + searchLower + "%");

        List<CredentialSearchResult> credentialResults = new List<CredentialSearchResult>();
        List<CredentialGroupSearchResult> folderResults = new List<CredentialGroupSearchResult>();

        // Select creates each task lazily as the loop advances, and each one is awaited before the
        // next starts. The conversions therefore run one after another on the shared Database.
        foreach (Task<CredentialSearchResult> task in credentials.Select(async x => await CredentialSearchResult.FromDataModel(Database, x)))
        {
            credentialResults.Add(await task);
        }

        foreach (Task<CredentialGroupSearchResult> task in folders.Select(async x => await CredentialGroupSearchResult.FromDataModel(Database, x)))
        {
            folderResults.Add(await task);
        }

        return new SearchResults
        {
            Credentials = credentialResults,
            Groups = folderResults
        };
    }
}
