/*
 * Holds one action name in a settable string, and groups the known names as string constants in a
 * nested struct, covering entry, folder, permission, offline and settings actions.
 */
namespace PasswordServer.Client.Api.Data
{
    public class CommentAction
    {
        /// <summary>
        /// Starts as an empty string, so a new instance has a non-null name until a caller sets it.
        /// </summary>
        public string ActionName { get; set; } = string.Empty;

        /// <summary>
        /// Holds only constants, and each value equals its member's name.
        /// </summary>
        public struct Actions
        {
            public const string ViewEntryPassword = "ViewEntryPassword";
            public const string ModifyEntries = "ModifyEntries";
            public const string ModifyFolderNames = "ModifyFolderNames";
            public const string DeleteEntries = "DeleteEntries";
            public const string DeleteFolders = "DeleteFolders";
            public const string MoveEntries = "MoveEntries";
            public const string MoveFolders = "MoveFolders";
            public const string GrantPermissions = "GrantPermissions";
            public const string ViewOffline = "ViewOffline";
            public const string ModifyCommentSettings = "ModifyCommentSettings";
            public const string ModifyProxySettings = "ModifyProxySettings";
            public const string ModifyNotificationSettings = "ModifyNotificationSettings";
            public const string ModifyPasswordAutoChangeSettings = "ModifyPasswordAutoChangeSettings";
        }
    }
}
