/*
 * Holds only a tag's name, which defaults to an empty string.
 */
namespace PasswordServer.Client.Api.Data;

public class Tag
{
    public string Name { get; set; } = string.Empty;
}
