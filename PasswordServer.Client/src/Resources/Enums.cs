/*
 * Groups the client's shared enums: character classes, supported UI languages, passphrase
 * strengths, generator modes and tab positions. Several carry attributes that supply display text,
 * either a fixed native language name through Description or a localized label looked up from
 * LocalizableStrings through Display. Underlying values follow declaration order from zero, so
 * inserting or reordering members shifts the values of every later member.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace PasswordServer.Client.Resources
{
    public static class Enums
    {
        public enum CharacterType
        {
            AlphabeticChar,
            NumericChar,
            SpecialChar
        }

        /// <summary>
        /// Member names are the language codes and each Description holds the name shown to users
        /// in that language; fr_CA uses an underscore because an identifier cannot contain a
        /// hyphen.
        /// </summary>
        public enum LanguageCodes
        {
            [Description("English")]
            en,
            [Description("Češka")]
            cs,
            [Description("Deutsch")]
            de,
            [Description("Español")]
            es,
            [Description("Suomi")]
            fi,
            [Description("Français")]
            fr,
            [Description("Français (CA)")]
            fr_CA,
            [Description("עִברִית")]
            he,
            [Description("Magyar")]
            hu,
            [Description("Italiano")]
            it,
            [Description("日本語")]
            ja,
            [Description("Nederlands")]
            nl,
            [Description("Norsk")]
            no,
            [Description("Polski")]
            pl,
            [Description("Português")]
            pt,
            [Description("Română")]
            ro,
            [Description("Svenska")]
            sv,
        }

        /// <summary>
        /// Display names resolve at runtime from LocalizableStrings, and nameof ties each one to an
        /// existing resource property, so renaming or removing that property breaks the build
        /// instead of showing a missing label.
        /// </summary>
        public enum PassphraseStrength
        {
            [Display(ResourceType = typeof(LocalizableStrings), Name = nameof(LocalizableStrings.PassphraseStrengthEnum_RandomDescription))]
            Random,
            [Display(ResourceType = typeof(LocalizableStrings), Name = nameof(LocalizableStrings.PassphraseStrengthEnum_NormalDescription))]
            Normal,
            [Display(ResourceType = typeof(LocalizableStrings), Name = nameof(LocalizableStrings.PassphraseStrengthEnum_StrongDescription))]
            Strong,
            [Display(ResourceType = typeof(LocalizableStrings), Name = nameof(LocalizableStrings.PassphraseStrengthEnum_InsaneDescription))]
            Insane,
        }

        /// <summary>
        /// Each mode's label comes from LocalizableStrings; the member names themselves are what
        /// ToString and enum parsing see, so renaming one changes those strings.
        /// </summary>
        public enum PasswordGeneratorMode
        {
            [Display(ResourceType = typeof(LocalizableStrings), Name = nameof(LocalizableStrings.PasswordGeneratorModeEnum_PasswordDescription))]
            Password,
            [Display(ResourceType = typeof(LocalizableStrings), Name = nameof(LocalizableStrings.PasswordGeneratorModeEnum_SimplifiedPassphraseDescription))]
            SimplfiedPassphrase,
            [Display(ResourceType = typeof(LocalizableStrings), Name = nameof(LocalizableStrings.PasswordGeneratorModeEnum_PassphraseDescription))]
            Passphrase,
        }

        /// <summary>
        /// Tab positions that IIndexedViewModel.Index reports for a view model.
        /// </summary>
        public enum TabIndex
        {
            Home,
            Search,
            Generate,
            Settings,
            Replace
        }
    }
}
