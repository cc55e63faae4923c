/*
 * Holds a search's matching entries and folders, both lists starting empty.
 */
namespace PasswordServer.Client.Api.Data;

public class SearchResults
{
    public List<CredentialSearchResult> Credentials { get; set; } = [];
    public List<CredentialGroupSearchResult> Groups { get; set; } = [];
}
