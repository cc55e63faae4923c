namespace PasswordServer.Client.Api.Data;

/// <summary>
/// Which actions on an entry or folder ask the user for a comment.
/// </summary>
public class CommentPrompt
{
    public bool AskForCommentOnViewPassword { get; set; }
    public bool AskForCommentOnViewOffline { get; set; }
    public bool AskForCommentOnModifyEntries { get; set; }
    public bool AskForCommentOnMoveEntries { get; set; }
    public bool AskForCommentOnMoveFolders { get; set; }
    public bool AskForCommentOnModifyFolders { get; set; }
}
