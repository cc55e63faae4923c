/*
 * Names and identifies one segment of a path; it holds data only.
 */
namespace PasswordServer.Client.Api.Data.SApi;

public class PathInfoPart
{
    public Guid Id { get; set; }
    public string Name { get; set; } = string.Empty;
}
