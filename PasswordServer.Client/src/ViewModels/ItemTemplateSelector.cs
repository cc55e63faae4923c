/*
 * Avalonia data template that, for each FolderViewItemData, picks a child template by the name of
 * its Type value.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Metadata;
using PasswordServer.Client.Data;

namespace PasswordServer.Client.ViewModels;

public class ItemTemplateSelector : IDataTemplate
{
    public bool SupportsRecycling => false;

    [Content]
    public Dictionary<string, IDataTemplate> Templates { get; } = new();

    public Control Build(object? param)
    {
        var data = (FolderViewItemData)param!;

        // Keys must match the enum member names exactly; a Type value without a key throws
        // KeyNotFoundException.
        return Templates[Enum.GetName(data.Type)!].Build(data);
    }

    public bool Match(object? data)
    {
        return data is FolderViewItemData;
    }
}
