namespace PasswordServer.Client.Data;

/// <summary>
/// A row of the folder view; Data holds the CredentialGroup or Credential it shows.
/// </summary>
public class FolderViewItemData
{
    public Guid Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public FolderViewItemType Type { get; set; }
    public object? Data { get; set; }
}
