/*
 * Capitalizes the first character of each space-separated word in the passphrase builder, in
 * place, as a mutator step; the random source is never read.
 */
using System.Text;
using MurrayGrant.ReadablePassphrase.Mutators;
using MurrayGrant.ReadablePassphrase.Random;

namespace PasswordServer.Client.ViewModels.Dialogs;

public class CapitalizeMutator : IMutator
{
    public void Mutate(StringBuilder passphrase, RandomSourceBase random)
    {
        var words = passphrase.ToString().Split(' ');
        var capitalized = new string[words.Length];

        for (int i = 0; i < words.Length; i++)
        {
            // Empty or whitespace-only pieces become "", so "a  b" splits into "a", "", "b" and
            // rejoins with both spaces kept.
            capitalized[i] = string.IsNullOrWhiteSpace(words[i])
                ? ""
                : char.ToUpper(words[i][0]) + words[i][1..];
        }

        passphrase.Clear();
        passphrase.Append(string.Join(' ', capitalized));
    }
}
