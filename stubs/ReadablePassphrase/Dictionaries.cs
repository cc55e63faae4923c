// Stands in for the MurrayGrant.ReadablePassphrase package (not served here): a word dictionary
// read from an XML list, <dictionary><word tags="noun">apple</word>...</dictionary>, where a
// word's text is its forms separated by '|'.
using System.Collections;
using System.Xml.Linq;

namespace MurrayGrant.ReadablePassphrase.Dictionaries;

public class Word(IReadOnlyList<string> forms, IReadOnlyList<string> tags)
{
    public IReadOnlyList<string> Tags { get; } = tags;

    public IEnumerable<string> AllForms() => forms;
}

public class WordDictionary(IReadOnlyList<Word> words) : IReadOnlyCollection<Word>
{
    public int Count => words.Count;
    public IEnumerator<Word> GetEnumerator() => words.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public class ExplicitXmlDictionaryLoader
{
    /// <summary>Reads every word whose tags include none of excludeTags.</summary>
    public WordDictionary LoadFrom(Stream stream, IReadOnlyList<string>? excludeTags)
    {
        var words = XDocument.Load(stream).Root!.Elements("word")
            .Select(element => new Word(
                element.Value.Split('|', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries),
                ((string?)element.Attribute("tags") ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries)))
            .Where(word => !word.Tags.Any(tag => excludeTags?.Contains(tag) == true))
            .ToList();
        return new WordDictionary(words);
    }
}
