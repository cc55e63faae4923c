/*
 * Reads or writes the whole content of an Avalonia storage file as a byte array. Reading copies
 * the opened stream into memory, and writing writes every byte of the array; each disposes the
 * file stream when done.
 */
using System.IO;
using System.Threading.Tasks;
using Avalonia.Platform.Storage;

namespace PasswordServer.Client.Exceptions;

public static class StorageFileExtensions
{
    public static async Task<byte[]> ReadAllBytesAsync(this IStorageFile file)
    {
        using var ms = new MemoryStream();
        await using var stream = await file.OpenReadAsync();
        await stream.CopyToAsync(ms);
        return ms.ToArray();
    }

    public static async Task WriteAllBytesAsync(this IStorageFile file, byte[] bytes)
    {
        await using var openStream = await file.OpenWriteAsync();
        await openStream.WriteAsync(bytes, 0, bytes.Length);
    }
}
