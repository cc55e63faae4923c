/*
 * Holds server diagnostic values as strings, each initialised empty so it is never null unless
 * explicitly set.
 */
namespace PasswordServer.Client.Api.Data;

public class AboutServer
{
    public string ServerVersion { get; set; } = String.Empty;
    public string NetVersion { get; set; } = String.Empty;
    public string OsVersion { get; set; } = String.Empty;
    public string PortSettings { get; set; } = String.Empty;
    public string DnsInformation { get; set; } = String.Empty;
    public string Ping { get; set; } = String.Empty;
}
