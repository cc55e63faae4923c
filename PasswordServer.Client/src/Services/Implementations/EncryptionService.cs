/*
 * Derives keys from strings with PBKDF2 (SHA-512, 300 iterations, fixed salt) and uses the 32-byte
 * result as an AES-256 key in CBC mode with PKCS7 padding. Encrypt prepends a fresh random IV to
 * the ciphertext and Decrypt splits it off again, so both depend on that layout. The same
 * derivation also yields a short key check value and a hex hash.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using PasswordServer.Client.Services.Interfaces;

namespace PasswordServer.Client.Services.Implementations;

public class EncryptionService : IEncryptionService
{
    private static byte[] Salt => Encoding.UTF8.GetBytes("E168AAB9-DB7D-4F45-BAF5-C3831298B797");

    public byte[] Encrypt(byte[] data, string key)
    {
        using var aes = Aes.Create();
        aes.Key = GenerateKey(key);
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        aes.GenerateIV();
        using var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
        byte[] encryptedBytes = encryptor.TransformFinalBlock(data, 0, data.Length);
        // The output is the IV (16 bytes for AES) followed by the ciphertext. For example, 5 data
        // bytes pad to one block, giving 32 bytes; exactly 16 bytes gain a full padding block,
        // giving 48.
        var result = new byte[aes.IV.Length + encryptedBytes.Length];
        Buffer.BlockCopy(aes.IV, 0, result, 0, aes.IV.Length);
        Buffer.BlockCopy(encryptedBytes, 0, result, aes.IV.Length, encryptedBytes.Length);
        return result;
    }

    public byte[] Decrypt(byte[] encryptedData, string key)
    {
        using var aes = Aes.Create();
        aes.Key = GenerateKey(key);
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;

        // aes.IV is used here only for its length; the real IV is the first 16 bytes of the input.
        var iv = encryptedData.Take(aes.IV.Length).ToArray();
        var actualEncryptedData = encryptedData.Skip(aes.IV.Length).ToArray();
        using var decryptor = aes.CreateDecryptor(aes.Key, iv);
        return decryptor.TransformFinalBlock(actualEncryptedData, 0, actualEncryptedData.Length);
    }

    /// <summary>
    /// Four derived bytes encode to 8 Base64 characters. Comparing this with a stored value checks
    /// a password without storing the key.
    /// </summary>
    public string GenerateKcv(string key) => Convert.ToBase64String(GenerateKey(key).Take(4).ToArray());
    public string GenerateHash(string value)
    {
        // 64 derived bytes, written as two lowercase hex digits each, give a 128-character string.
        var key = GenerateKey(value, keyLength: 64);
        var hash = new StringBuilder();
        foreach (var b in key)
        {
            hash.Append($"{b:x2}");
        }
        return hash.ToString();
    }

    private byte[] GenerateKey(string? key, int keyLength = 32)
    {
        using var keyDerivation = new Rfc2898DeriveBytes(key!, Salt, 300, HashAlgorithmName.SHA512);
        return keyDerivation.GetBytes(keyLength);
    }
}
