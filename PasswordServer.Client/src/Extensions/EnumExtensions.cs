/*
 * Translates the app's passphrase strength setting into the ReadablePassphrase library's
 * PhraseStrength.
 */
using static PasswordServer.Client.Resources.Enums;
using MurrayGrant.ReadablePassphrase;

namespace PasswordServer.Client.Extensions
{
    public static class EnumExtensions
    {
        public static PhraseStrength ToPhraseStrength(this PassphraseStrength value)
        {
            // Each named level maps to its counterpart, and any other value falls back to the
            // random strength.
            return value switch
            {
                PassphraseStrength.Random => PhraseStrength.PhraseStrengthRandom,
                PassphraseStrength.Normal => PhraseStrength.PhraseStrengthNormal,
                PassphraseStrength.Strong => PhraseStrength.PhraseStrengthStrong,
                PassphraseStrength.Insane => PhraseStrength.PhraseStrengthInsane,
                _ => PhraseStrength.PhraseStrengthRandom
            };
        }
    }
}
