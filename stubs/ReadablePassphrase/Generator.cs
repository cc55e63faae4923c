// Stands in for the MurrayGrant.ReadablePassphrase package (not served here): passphrases of
// words drawn with a cryptographic random source from the dictionary it is given; the stronger
// the strength, the more words.
using System.Security.Cryptography;
using System.Text;
using MurrayGrant.ReadablePassphrase.Dictionaries;
using MurrayGrant.ReadablePassphrase.Mutators;
using MurrayGrant.ReadablePassphrase.Random;

namespace MurrayGrant.ReadablePassphrase
{
    public enum PhraseStrength
    {
        PhraseStrengthRandom,
        PhraseStrengthNormal,
        PhraseStrengthStrong,
        PhraseStrengthInsane
    }

    public class Generator
    {
        private WordDictionary _dictionary = new([]);

        public static Generator Create() => new();

        public void SetDictionary(WordDictionary dictionary) => _dictionary = dictionary;

        /// <summary>
        /// The words are joined by spaces, each mutator changes the phrase, and then the spaces become
        /// the delimiter.
        /// </summary>
        public string Generate(PhraseStrength strength, string wordDelimiter, IEnumerable<IMutator>? mutators)
        {
            var words = _dictionary.SelectMany(word => word.AllForms()).Where(form => !form.Contains(' ')).ToArray();
            var count = strength switch
            {
                PhraseStrength.PhraseStrengthNormal => 4,
                PhraseStrength.PhraseStrengthStrong => 6,
                PhraseStrength.PhraseStrengthInsane => 8,
                _ => RandomNumberGenerator.GetInt32(3, 9)
            };

            var phrase = new StringBuilder(string.Join(' ', RandomNumberGenerator.GetItems<string>(words, count)));
            foreach (var mutator in mutators ?? [])
            {
                mutator.Mutate(phrase, CryptoRandomSource.Instance);
            }

            return phrase.Replace(" ", wordDelimiter).ToString();
        }
    }
}

namespace MurrayGrant.ReadablePassphrase.Random
{
    /// <summary>The random source handed to mutators.</summary>
    public abstract class RandomSourceBase;

    internal sealed class CryptoRandomSource : RandomSourceBase
    {
        public static CryptoRandomSource Instance { get; } = new();
    }
}

namespace MurrayGrant.ReadablePassphrase.Mutators
{
    public interface IMutator
    {
        void Mutate(StringBuilder passphrase, RandomSourceBase random);
    }
}
