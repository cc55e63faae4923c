/*
 * Encrypts and decrypts byte arrays with a string key, and derives a KCV string and hash strings.
 */
namespace PasswordServer.Client.Services.Interfaces
{
    public interface IEncryptionService
    {
        byte[] Encrypt(byte[] data, string key);
        byte[] Decrypt(byte[] encryptedData, string key);
        string GenerateKcv(string key);
        string GenerateHash(string value);
    }
}
