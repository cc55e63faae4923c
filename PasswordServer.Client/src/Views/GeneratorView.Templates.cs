/*
 * Builds Avalonia controls in code for GeneratorView's templates. One builder makes an items list
 * that lays out the Breakdown collection horizontally, with one styled TextBlock per item. The
 * other two make text blocks whose text passes through a converter taken from the view's
 * resources. Each builder receives the template's service provider, and the enum-text builders use
 * it to reach the root GeneratorView through IRootObjectProvider. The converter is looked up when
 * each text block is built; if no root or resource is found, the binding gets no converter.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;

namespace PasswordServer.Client.Views
{
    public partial class GeneratorView : UserControl
    {
        private static GeneratorView GetRoot(IServiceProvider serviceProvider)
        {
            // The null-conditional operators give null when the service provider is null, has no
            // IRootObjectProvider, or its root is not a GeneratorView.
            var provider = serviceProvider?.GetService(typeof(IRootObjectProvider)) as IRootObjectProvider;
            return provider?.RootObject as GeneratorView;
        }

        private static IValueConverter FindEnumDisplayConverter(IServiceProvider serviceProvider)
        {
            var root = GetRoot(serviceProvider);
            // A resource that exists but is not an IValueConverter still yields null through the
            // as cast.
            if (root != null && root.TryFindResource("EnumDisplayConverter", out var resource))
            {
                return resource as IValueConverter;
            }
            return null;
        }

        private class ItemsListBuilder
        {
            public static object Build(IServiceProvider serviceProvider)
            {
                var itemsControl = new ItemsControl();
                itemsControl.Classes.Add("NoInternalMargin");
                itemsControl.Bind(ItemsControl.ItemsSourceProperty, new Binding("Breakdown"));
                // A fresh horizontal StackPanel is created each time the panel template is
                // applied.
                itemsControl.ItemsPanel = new FuncTemplate<Panel>(() => (Panel)StackPanelBuilder.Build(serviceProvider));
                // The data item and namescope arguments are ignored; the TextBlock's bindings
                // resolve against the DataContext that the ItemsControl gives each generated item.
                itemsControl.ItemTemplate = new FuncDataTemplate<object>((_, _) => (Control)CharacterRowBuilder.Build(serviceProvider));
                return itemsControl;
            }

            private class StackPanelBuilder
            {
                public static object Build(IServiceProvider serviceProvider)
                {
                    return new StackPanel
                    {
                        Orientation = Orientation.Horizontal
                    };
                }
            }

            private class CharacterRowBuilder
            {
                public static object Build(IServiceProvider serviceProvider)
                {
                    var textBlock = new TextBlock
                    {
                        Margin = new Thickness(0, 0, 0, 0),
                        Padding = new Thickness(0, 0, 0, 0)
                    };
                    textBlock.Classes.Add("Monospaced");
                    // Each class stays on the TextBlock only while its bound property is true, so
                    // one item can carry several of the three classes or none.
                    textBlock.BindClass("AlphabeticChar", new Binding("IsAlphabeticChar"), null);
                    textBlock.BindClass("NumericChar", new Binding("IsNumericChar"), null);
                    textBlock.BindClass("SpecialChar", new Binding("IsSpecialChar"), null);
                    textBlock.Bind(TextBlock.TextProperty, new Binding("Character"));
                    return textBlock;
                }
            }
        }

        private class EnumDisplayTextBuilder
        {
            public static object Build(IServiceProvider serviceProvider)
            {
                var textBlock = new TextBlock();
                // A Binding with no path targets the DataContext itself, so the text is the
                // converter's output for the whole data item, or its default conversion to text
                // when no converter was found.
                var binding = new Binding
                {
                    Converter = FindEnumDisplayConverter(serviceProvider)
                };
                textBlock.Bind(TextBlock.TextProperty, binding);
                return textBlock;
            }
        }

        private class EnumDisplayTextBuilderSecond
        {
            public static object Build(IServiceProvider serviceProvider)
            {
                var textBlock = new TextBlock();
                // The converter is resolved again for every text block built.
                var binding = new Binding
                {
                    Converter = FindEnumDisplayConverter(serviceProvider)
                };
                textBlock.Bind(TextBlock.TextProperty, binding);
                return textBlock;
            }
        }
    }
}
