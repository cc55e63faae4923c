/*
 * Carries a search request's text, empty by default.
 */
namespace PasswordServer.Client.Api.Data;

public class SearchArguments
{
    public string Search { get; set; } = string.Empty;
}
