/*
 * Pairs one character with its category and exposes one boolean per category, so views can test
 * the category without comparing enum values.
 */
using static PasswordServer.Client.Resources.Enums;

namespace PasswordServer.Client.ViewModels.Dialogs;

public class CharacterMetadata
{
    public char Character { get; set; }
    public CharacterType Type { get; set; }
    public bool IsAlphabeticChar => Type == CharacterType.AlphabeticChar;
    public bool IsNumericChar => Type == CharacterType.NumericChar;
    public bool IsSpecialChar => Type == CharacterType.SpecialChar;
}
