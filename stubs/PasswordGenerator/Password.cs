// Stands in for the PasswordGenerator package (not served here): passwords drawn with a
// cryptographic random source from the character set the settings have built.
using System.Security.Cryptography;

namespace PasswordGenerator;

public interface IPasswordSettings
{
    bool IncludeLowercase { get; }
    bool IncludeUppercase { get; }
    bool IncludeNumeric { get; }
    bool IncludeSpecial { get; set; }
    string SpecialCharacters { get; set; }
    int PasswordLength { get; set; }
    string CharacterSet { get; }
    int MaximumAttempts { get; }
    int MinimumLength { get; }
    int MaximumLength { get; }

    IPasswordSettings AddLowercase();
    IPasswordSettings AddUppercase();
    IPasswordSettings AddNumeric();
    IPasswordSettings AddSpecial();
    IPasswordSettings AddSpecial(string specialCharactersToAdd);
}

public class Password(IPasswordSettings settings)
{
    /// <summary>Each of the passwords has PasswordLength characters, each drawn evenly from CharacterSet.</summary>
    public IEnumerable<string> NextGroup(int count)
    {
        var characters = settings.CharacterSet;
        for (var i = 0; i < count; i++)
        {
            yield return string.Create(settings.PasswordLength, characters,
                (span, set) => RandomNumberGenerator.GetItems(set.AsSpan(), span));
        }
    }
}
