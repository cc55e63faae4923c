/*
 * Summarizes an offline package: entry count, attachment size and an optional decryption time
 * estimate.
 */
namespace PasswordServer.Client.Api.Data;

public class OfflinePackageMetadata
{
    public int NumberOfCredentials { get; set; }
    public long AttachmentsSize { get; set; }
    public TimeSpan? DecryptCredentialEstimate { get; set; }
}
