/*
 * Pairs a configuration name with its XML as public fields initialised empty.
 */
namespace PasswordServer.Client.Api.Data;

public class ClientConfig
{
    public string Name = String.Empty;
    public string ConfigXml = String.Empty;
}
