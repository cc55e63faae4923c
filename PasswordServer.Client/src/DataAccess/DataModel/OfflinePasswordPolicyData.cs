/*
 * Copies the offline password policy's length and character-count limits one to one between the
 * API model and a stored row; nothing is checked or derived here.
 */
using Prisavo.Client.SQLite;

namespace PasswordServer.Client.DataAccess.DataModel;

/// <summary>
/// Has no Table attribute, so sqlite-net names its table after the class.
/// </summary>
public class OfflinePasswordPolicyData : DataModelBase
{
    public int PasswordMinLength { get; set; }
    /// <summary>
    /// The only nullable limit; a null maximum is copied through unchanged in both directions.
    /// </summary>
    public int? PasswordMaxLength { get; set; }
    public int PasswordMinLower { get; set; }
    public int PasswordMinUpper { get; set; }
    public int PasswordMinDigits { get; set; }
    public int PasswordMinSpecial { get; set; }
    public int PasswordMinVariety { get; set; }

    public static OfflinePasswordPolicyData FromApiModel(Api.Data.OfflinePasswordPolicy model)
    {
        return new OfflinePasswordPolicyData
        {
            PasswordMinLength = model.PasswordMinLength,
            PasswordMaxLength = model.PasswordMaxLength,
            PasswordMinLower = model.PasswordMinLower,
            PasswordMinUpper = model.PasswordMinUpper,
            PasswordMinDigits = model.PasswordMinDigits,
            PasswordMinSpecial = model.PasswordMinSpecial,
            PasswordMinVariety = model.PasswordMinVariety
        };
    }

    public Api.Data.OfflinePasswordPolicy ToApiModel()
    {
        return new Api.Data.OfflinePasswordPolicy
        {
            PasswordMinLength = PasswordMinLength,
            PasswordMaxLength = PasswordMaxLength,
            PasswordMinLower = PasswordMinLower,
            PasswordMinUpper = PasswordMinUpper,
            PasswordMinDigits = PasswordMinDigits,
            PasswordMinSpecial = PasswordMinSpecial,
            PasswordMinVariety = PasswordMinVariety
        };
    }
}
