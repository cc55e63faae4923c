/*
 * Converts generator settings to and from one semicolon-separated string of Name=value pairs.
 * Either Serialize overload writes the same keys, taken with nameof, from one of two view models;
 * Deserialize looks each key up by name into out parameters, so pair order does not matter. A
 * missing key, or a null input, falls back to a fixed default, while a present but malformed
 * number, boolean or enum name makes the matching Parse call throw.
 */
using static PasswordServer.Client.Resources.Enums;

namespace PasswordServer.Client.ViewModels.Dialogs;

public class PasswordGeneratorSettings
{
    /// <summary>
    /// Expression-bodied, so every access returns the same constant string; nothing in this class
    /// reads it.
    /// </summary>
    public static string StorageKey => "1b96959a-1304-4f81-924f-b82ab1c76ec6";

    /// <summary>
    /// Produces e.g. "Mode=Password;PasswordLength=15;...;GenerateQuantity=5" with no trailing ';'.
    /// Values are written raw: an '=' inside a value survives reading, but a ';' would split the
    /// value.
    /// </summary>
    public static string Serialize(PasswordGeneratorDialogViewModel model)
    {
        return $"{nameof(model.Mode)}={model.Mode};" +

                    $"{nameof(model.PasswordLength)}={model.PasswordLength};" +
                    $"{nameof(model.PasswordIncludeLowercase)}={model.PasswordIncludeLowercase};" +
                    $"{nameof(model.PasswordIncludeUppercase)}={model.PasswordIncludeUppercase};" +
                    $"{nameof(model.PasswordIncludeNumeric)}={model.PasswordIncludeNumeric};" +
                    $"{nameof(model.PasswordIncludeSpecialFirst)}={model.PasswordIncludeSpecialFirst};" +
                    $"{nameof(model.PasswordIncludeSpecialSecond)}={model.PasswordIncludeSpecialSecond};" +
                    $"{nameof(model.PasswordIncludeSpecialThird)}={model.PasswordIncludeSpecialThird};" +
                    $"{nameof(model.PasswordCustomCharacters)}={model.PasswordCustomCharacters};" +
                    $"{nameof(model.PasswordRestrictedCharacters)}={model.PasswordRestrictedCharacters};" +

                    $"{nameof(model.PassphraseStrength)}={model.PassphraseStrength};" +
                    $"{nameof(model.PassphraseWordDelimiter)}={model.PassphraseWordDelimiter};" +
                    $"{nameof(model.PassphraseCapitalize)}={model.PassphraseCapitalize};" +

                    $"{nameof(model.SimplifiedPassphraseWordCount)}={model.SimplifiedPassphraseWordCount};" +
                    $"{nameof(model.SimplifiedPassphraseWordDelimiter)}={model.SimplifiedPassphraseWordDelimiter};" +
                    $"{nameof(model.SimplifiedPassphraseCapitalize)}={model.SimplifiedPassphraseCapitalize};" +

                    $"{nameof(model.GenerateQuantity)}={model.GenerateQuantity}";
    }

    /// <summary>
    /// Writes the same key names as the other overload, so Deserialize, which takes its keys from
    /// PasswordGeneratorDialogViewModel, reads either output the same way while the property names
    /// match.
    /// </summary>
    public static string Serialize(GeneratorViewModel model)
    {
        return $"{nameof(model.Mode)}={model.Mode};" +

                    $"{nameof(model.PasswordLength)}={model.PasswordLength};" +
                    $"{nameof(model.PasswordIncludeLowercase)}={model.PasswordIncludeLowercase};" +
                    $"{nameof(model.PasswordIncludeUppercase)}={model.PasswordIncludeUppercase};" +
                    $"{nameof(model.PasswordIncludeNumeric)}={model.PasswordIncludeNumeric};" +
                    $"{nameof(model.PasswordIncludeSpecialFirst)}={model.PasswordIncludeSpecialFirst};" +
                    $"{nameof(model.PasswordIncludeSpecialSecond)}={model.PasswordIncludeSpecialSecond};" +
                    $"{nameof(model.PasswordIncludeSpecialThird)}={model.PasswordIncludeSpecialThird};" +
                    $"{nameof(model.PasswordCustomCharacters)}={model.PasswordCustomCharacters};" +
                    $"{nameof(model.PasswordRestrictedCharacters)}={model.PasswordRestrictedCharacters};" +

                    $"{nameof(model.PassphraseStrength)}={model.PassphraseStrength};" +
                    $"{nameof(model.PassphraseWordDelimiter)}={model.PassphraseWordDelimiter};" +
                    $"{nameof(model.PassphraseCapitalize)}={model.PassphraseCapitalize};" +

                    $"{nameof(model.SimplifiedPassphraseWordCount)}={model.SimplifiedPassphraseWordCount};" +
                    $"{nameof(model.SimplifiedPassphraseWordDelimiter)}={model.SimplifiedPassphraseWordDelimiter};" +
                    $"{nameof(model.SimplifiedPassphraseCapitalize)}={model.SimplifiedPassphraseCapitalize};" +

                    $"{nameof(model.GenerateQuantity)}={model.GenerateQuantity}";
    }

    /// <summary>
    /// A duplicate key makes SingleOrDefault throw, and a matched key with no '=' makes the [1]
    /// index throw.
    /// </summary>
    public static void Deserialize(string? serialized,
        out PasswordGeneratorMode mode,
        out int passwordLength,
        out bool passwordIncludeLowercase,
        out bool passwordIncludeUppercase,
        out bool passwordIncludeNumeric,
        out bool passwordIncludeSpecialFirst,
        out bool passwordIncludeSpecialSecond,
        out bool passwordIncludeSpecialThird,
        out string passwordCustomCharacters,
        out string passwordRestrictedCharacters,
        out PassphraseStrength passphraseStrength,
        out string passphraseWordDelimiter,
        out bool passphraseCapitalize,
        out int simplifiedPassphraseWordCount,
        out string simplifiedPassphraseWordDelimiter,
        out bool simplifiedPassphraseCapitalize,
        out int generateQuantity)
    {
        // Splitting on the first '=' only keeps later '=' characters in the value; an empty input
        // gives one pair [""], which matches no key.
        List<string[]>?
            pairs = serialized?.Split(';').Select(x => x.Split('=', 2)).ToList();
        // Null input becomes an empty list, so every output below takes its default.
        pairs ??= new List<string[]>();

        // Enum.Parse takes the name written by ToString and throws on an unknown one; the default
        // is Password.
        mode = (PasswordGeneratorMode)
            Enum.Parse(
                    typeof(PasswordGeneratorMode),
                    pairs.SingleOrDefault(x => x[0] == nameof(PasswordGeneratorDialogViewModel.Mode))
                    ?[1] ?? PasswordGeneratorMode.Password.ToString())!;
        // Default 15; an empty value such as "PasswordLength=" reaches int.Parse and throws.
        passwordLength = int.Parse(
            pairs.SingleOrDefault(x => x[0] == nameof(PasswordGeneratorDialogViewModel.PasswordLength))
            ?[1] ?? "15");

        // bool.Parse ignores case, so the "True"/"False" written by Serialize read back;
        // lowercase, uppercase, numeric and the first special set default to true.
        passwordIncludeLowercase = bool.Parse(
            pairs.SingleOrDefault(x => x[0] == nameof(PasswordGeneratorDialogViewModel.PasswordIncludeLowercase))
            ?[1] ?? true.ToString());
        passwordIncludeUppercase = bool.Parse(
            pairs.SingleOrDefault(x => x[0] == nameof(PasswordGeneratorDialogViewModel.PasswordIncludeUppercase))
            ?[1] ?? true.ToString());
        passwordIncludeNumeric = bool.Parse(
            pairs.SingleOrDefault(x => x[0] == nameof(PasswordGeneratorDialogViewModel.PasswordIncludeNumeric))
            ?[1] ?? true.ToString());
        passwordIncludeSpecialFirst = bool.Parse(
            pairs.SingleOrDefault(x => x[0] == nameof(PasswordGeneratorDialogViewModel.PasswordIncludeSpecialFirst))
            ?[1] ?? true.ToString());
        // The second and third special sets default to false, unlike the first.
        passwordIncludeSpecialSecond = bool.Parse(
            pairs.SingleOrDefault(x => x[0] == nameof(PasswordGeneratorDialogViewModel.PasswordIncludeSpecialSecond))
            ?[1] ?? false.ToString());
        passwordIncludeSpecialThird = bool.Parse(
            pairs.SingleOrDefault(x => x[0] == nameof(PasswordGeneratorDialogViewModel.PasswordIncludeSpecialThird))
            ?[1] ?? false.ToString());
        // A key present with an empty value keeps "", the same as the default.
        passwordCustomCharacters =
            pairs.SingleOrDefault(x => x[0] == nameof(PasswordGeneratorDialogViewModel.PasswordCustomCharacters))
            ?[1] ?? "";
        passwordRestrictedCharacters =
            pairs.SingleOrDefault(x => x[0] == nameof(PasswordGeneratorDialogViewModel.PasswordRestrictedCharacters))
            ?[1] ?? "";

        // Defaults to PassphraseStrength.Random when the key is absent.
        passphraseStrength = (PassphraseStrength)
            Enum.Parse(
                    typeof(PassphraseStrength),
                    pairs.SingleOrDefault(x => x[0] == nameof(PasswordGeneratorDialogViewModel.PassphraseStrength))
                    ?[1] ?? PassphraseStrength.Random.ToString())!;
        // An empty stored delimiter stays empty; "-" is used only when the key is absent.
        passphraseWordDelimiter =
            pairs.SingleOrDefault(x => x[0] == nameof(PasswordGeneratorDialogViewModel.PassphraseWordDelimiter))
            ?[1] ?? "-";
        passphraseCapitalize = bool.Parse(
            pairs.SingleOrDefault(x => x[0] == nameof(PasswordGeneratorDialogViewModel.PassphraseCapitalize))
            ?[1] ?? true.ToString());

        // Defaults to three words when the key is absent.
        simplifiedPassphraseWordCount = int.Parse(
            pairs.SingleOrDefault(x => x[0] == nameof(PasswordGeneratorDialogViewModel.SimplifiedPassphraseWordCount))
            ?[1] ?? 3.ToString());
        simplifiedPassphraseWordDelimiter =
            pairs.SingleOrDefault(x => x[0] == nameof(PasswordGeneratorDialogViewModel.SimplifiedPassphraseWordDelimiter))
            ?[1] ?? "-";
        simplifiedPassphraseCapitalize = bool.Parse(
            pairs.SingleOrDefault(x => x[0] == nameof(PasswordGeneratorDialogViewModel.SimplifiedPassphraseCapitalize))
            ?[1] ?? true.ToString());

        // Unlike the other numbers, an empty value also falls back, so "GenerateQuantity=" gives 5
        // instead of throwing.
        generateQuantity = int.Parse(
            pairs.SingleOrDefault(x => x[0] == nameof(PasswordGeneratorDialogViewModel.GenerateQuantity)) ?[1] is { Length: > 0 } quantity ? quantity : "5");
    }
}
