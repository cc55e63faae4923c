using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Data.Core;
using Avalonia.Data.Core.Plugins;
using System.Runtime.CompilerServices;
using Avalonia.Diagnostics;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
namespace PasswordServer.Client.Views.Dialogs;
public class CustomFieldDialog : UserControl
{
    public CustomFieldDialog()
    {
        InitializeComponent(true);
    }
    /// <summary>
    /// With loadXaml false nothing is loaded, leaving no text boxes to bind Name and Value.
    /// </summary>
    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml)
            global::Avalonia.Markup.Xaml.AvaloniaXamlLoader.Load(this);
    }
}
