/*
 * Reads and writes files under a per-user application data folder, placed under the Resources
 * special folder on iOS and under local application data elsewhere. Callers pass paths relative to
 * that folder.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using PasswordServer.Client.Providers.Interfaces;

namespace PasswordServer.Client.Providers.Implementations;

public class ApplicationDataProvider : IApplicationDataProvider
{
    public string ApplicationDataFolder =>
        Path.Combine(
            Environment.GetFolderPath(OperatingSystem.IsIOS() ? Environment.SpecialFolder.Resources : Environment.SpecialFolder.LocalApplicationData),
            "Prisavo Password Server");

    public async Task WriteFileAsync(string relativePath, byte[]? file)
    {
        var filePath = Path.Combine(ApplicationDataFolder, relativePath);
        // Creates any missing parent folders before writing. A path with no parent folder throws
        // instead.
        Directory.CreateDirectory(Path.GetDirectoryName(filePath) ?? throw new DirectoryNotFoundException());
        await File.WriteAllBytesAsync(filePath, file!);
    }

    public async Task<byte[]> ReadFileAsync(string relativePath)
    {
        return await File.ReadAllBytesAsync(Path.Combine(ApplicationDataFolder, relativePath));
    }
}
