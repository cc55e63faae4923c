/*
 * An Avalonia one-way binding to the shared TranslationSource via the indexer path [name];
 * ProvideValue instead reads that translation once, directly.
 */
using System;
using Avalonia.Data;

namespace PasswordServer.Client.Resources;

public class LocalizationExtension : Binding
{
    private readonly string _name;

    public LocalizationExtension(string name)
        : base("[" + name + "]")
    {
        Mode = BindingMode.OneWay;
        Source = TranslationSource.Instance;
        _name = name;
    }

    public string ProvideValue(IServiceProvider provider)
    {
        return ((TranslationSource)base.Source)[_name];
    }
}
