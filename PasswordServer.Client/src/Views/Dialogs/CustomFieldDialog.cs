/*
 * Declares a dialog user control whose layout comes wholly from its paired XAML markup; the code
 * adds no behavior.
 */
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
public partial class CustomFieldDialog : UserControl
{
    public CustomFieldDialog()
    {
        // Builds the child controls from the XAML, so they exist once construction ends.
        InitializeComponent(true);
    }
}
