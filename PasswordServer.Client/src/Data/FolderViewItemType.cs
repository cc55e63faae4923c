/*
 * Distinguishes the two kinds of items a folder view holds: groups and entries.
 */
namespace PasswordServer.Client.Data;

public enum FolderViewItemType
{
    Group,
    Entry
}
