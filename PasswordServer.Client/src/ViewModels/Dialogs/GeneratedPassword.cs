using System;
using System.Collections.ObjectModel;
using static PasswordServer.Client.Resources.Enums;

namespace PasswordServer.Client.ViewModels.Dialogs;

/// <summary>
/// Holds a generated password together with a per-character breakdown, built once in the
/// constructor by classifying each character in order.
/// </summary>
public class GeneratedPassword
{
    public string Password { get; set; }
    public ObservableCollection<CharacterMetadata> Breakdown { get; } = new();

    public GeneratedPassword(string password)
    {
        Password = password;
        foreach (var character in password)
        {
            // Anything that is neither letter nor digit counts as special, spaces included; for
            // example "a1-" yields alphabetic, numeric, special.
            var type = char.IsLetter(character)
                ? CharacterType.AlphabeticChar
                : char.IsDigit(character)
                    ? CharacterType.NumericChar
                    : CharacterType.SpecialChar;
            Breakdown.Add(new() { Character = character, Type = type });
        }
    }
}
