/*
 * Deletes a credential's password and TOTP secret from secure storage, where each key is the
 * credential id followed by a fixed suffix. A whole group tree is cleared by handling its own
 * credentials and then recursing into each child group.
 */
using System.Threading.Tasks;
using PasswordServer.Client.DataAccess.DataModel;

namespace PasswordServer.Client.Extensions;

public static class SecureStorageExtensions
{
	public static async Task DeletePasswordAsync(this ISecureStorage storage, Guid credentialId)
	{
		await storage.DeleteAsync(credentialId + ISecureStorage.PasswordAttributeSuffix);
	}

	public static async Task DeleteTotpSecretAsync(this ISecureStorage storage, Guid credentialId)
	{
		await storage.DeleteAsync(credentialId + ISecureStorage.TotpSecretAttributeSuffix);
	}

	/// <summary>
	/// Depth-first, so the group's own credentials go before its children's; Credentials and
	/// Children must both be filled in, at every level.
	/// </summary>
	public static async Task DeleteAllInGroupAsync(this ISecureStorage storage, CredentialGroupData group)
	{
		foreach (var credential in group.Credentials)
		{
			await DeletePasswordAsync(storage, credential.Id);
			await DeleteTotpSecretAsync(storage, credential.Id);
		}

		foreach (var child in group.Children)
		{
			await DeleteAllInGroupAsync(storage, child);
		}
	}
}
