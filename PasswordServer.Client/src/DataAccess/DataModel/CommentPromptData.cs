/*
 * Stores the six per-action ask-for-comment flags in the CommentPrompt table and copies them to
 * and from the API CommentPrompt model. A row belongs either to a credential or to a folder. Both
 * public factories use the private flag copy and then set only one of the two foreign keys,
 * leaving the other null.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;
using Prisavo.Client.SQLite;

namespace PasswordServer.Client.DataAccess.DataModel;

[Table("CommentPrompt")]
public class CommentPromptData : DataModelBase
{
    public bool AskForCommentOnViewPassword { get; set; }
    public bool AskForCommentOnViewOffline { get; set; }
    public bool AskForCommentOnModifyEntries { get; set; }
    public bool AskForCommentOnMoveEntries { get; set; }
    public bool AskForCommentOnMoveFolders { get; set; }
    public bool AskForCommentOnModifyFolders { get; set; }
    /// <summary>
    /// Set only by FromCredentialModel, and null when the settings belong to a folder.
    /// </summary>
    [ForeignKey(typeof(CredentialData))]
    public Guid? CredentialId { get; set; }
    /// <summary>
    /// Set only by FromCredentialGroupModel, and null for a credential's settings.
    /// </summary>
    [ForeignKey(typeof(CredentialGroupData))]
    public Guid? CredentialGroupId { get; set; }

    public static CommentPromptData FromCredentialModel(Api.Data.CommentPrompt model, Guid credentialId)
    {
        var commentPromptData = FromApiModel(model);

        commentPromptData.CredentialId = credentialId;

        return commentPromptData;
    }

    public static CommentPromptData FromCredentialGroupModel(Api.Data.CommentPrompt model, Guid credentialGroupId)
    {
        var commentPromptData = FromApiModel(model);

        commentPromptData.CredentialGroupId = credentialGroupId;

        return commentPromptData;
    }

    /// <summary>
    /// Copies just the flags and sets neither Id nor an owner key, so callers must set the owner
    /// afterwards.
    /// </summary>
    private static CommentPromptData FromApiModel(Api.Data.CommentPrompt model)
    {
        return new CommentPromptData
        {
            AskForCommentOnViewPassword = model.AskForCommentOnViewPassword,
            AskForCommentOnViewOffline = model.AskForCommentOnViewOffline,
            AskForCommentOnModifyEntries = model.AskForCommentOnModifyEntries,
            AskForCommentOnMoveEntries = model.AskForCommentOnMoveEntries,
            AskForCommentOnMoveFolders = model.AskForCommentOnMoveFolders,
            AskForCommentOnModifyFolders = model.AskForCommentOnModifyFolders
        };
    }

    /// <summary>
    /// The owner ids are dropped here; CredentialData and CredentialGroupData attach the result to
    /// their own API model.
    /// </summary>
    public Api.Data.CommentPrompt ToApiModel()
    {
        return new Api.Data.CommentPrompt
        {
            AskForCommentOnViewPassword = AskForCommentOnViewPassword,
            AskForCommentOnViewOffline = AskForCommentOnViewOffline,
            AskForCommentOnModifyEntries = AskForCommentOnModifyEntries,
            AskForCommentOnMoveEntries = AskForCommentOnMoveEntries,
            AskForCommentOnMoveFolders = AskForCommentOnMoveFolders,
            AskForCommentOnModifyFolders = AskForCommentOnModifyFolders
        };
    }
}
