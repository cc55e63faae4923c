/*
 * Pairs a password profile's identifier with its name; it holds data only.
 */
namespace PasswordServer.Client.Api.Data.SApi;

public class PasswordProfile
{
    public Guid Id { get; set; }
    public string Name { get; set; } = string.Empty;
}
