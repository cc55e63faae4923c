namespace PasswordServer.Client.Api.Data.SApi;

/// <summary>
/// A folder's combined traversal info: the folder with its subfolders and entries, in a folder's shape.
/// </summary>
public class CombinedInfo : CredentialGroup;
