/*
 * Reads and writes whole files as byte arrays by paths relative to ApplicationDataFolder.
 */
namespace PasswordServer.Client.Providers.Interfaces
{
    public interface IApplicationDataProvider
    {
        string ApplicationDataFolder { get; }
        Task WriteFileAsync(string relativePath, byte[] file);
        Task<byte[]> ReadFileAsync(string relativePath);
    }
}
