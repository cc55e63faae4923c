/*
 * Loads the passphrase word list embedded in this assembly as XML, passing the optional exclude
 * tags to the loader. The reader is disposed once loading returns.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using MurrayGrant.ReadablePassphrase.Dictionaries;

namespace PasswordServer.Client.Resources.Dictionary;

public class PrisavoDictionary
{
    public static WordDictionary Load(IReadOnlyList<string>? excludeTags = null)
    {
        var loader = new ExplicitXmlDictionaryLoader();
        using var stream = new StreamReader(
            Assembly.GetExecutingAssembly()
                .GetManifestResourceStream("PasswordServer.Client.Resources.Dictionary.CompiledDictionary.xml")!);
        return loader.LoadFrom(stream.BaseStream, excludeTags);
    }
}
