/*
 * Builds parts of the password generator dialog in code rather than markup. One builder makes a
 * horizontal row of characters from the data context's Breakdown list, where each character is a
 * monospaced text block whose style classes follow the character's kind. Two other builders make
 * text blocks that show their data context through the dialog's EnumDisplayConverter resource.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;

namespace PasswordServer.Client.Views.Dialogs;

public partial class PasswordGeneratorDialog : UserControl
{
    private static class ResultListBuilder
    {
        public static Control Build()
        {
            var itemsControl = new ItemsControl();
            itemsControl.Classes.Add("NoInternalMargin");
            // Each item in Breakdown must expose Character, IsAlphabeticChar, IsNumericChar and
            // IsSpecialChar, which the item template binds by name.
            itemsControl.Bind(ItemsControl.ItemsSourceProperty, new Binding("Breakdown"));
            itemsControl.ItemsPanel = new FuncTemplate<Panel?>(HorizontalPanelBuilder.Build);
            // The template ignores its arguments and builds the same control for every item; each
            // item's data reaches the text block through its DataContext.
            itemsControl.ItemTemplate = new FuncDataTemplate<object>((_, _) => CharacterClassTextBuilder.Build());
            return itemsControl;
        }

        private static class HorizontalPanelBuilder
        {
            public static Panel Build()
            {
                return new StackPanel { Orientation = Orientation.Horizontal };
            }
        }

        private static class CharacterClassTextBuilder
        {
            public static Control Build()
            {
                var textBlock = new TextBlock
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0)
                };
                textBlock.Classes.Add("Monospaced");
                // Each class is added while its bound flag is true and removed when it is false,
                // so styles can colour letters, digits and symbols differently.
                textBlock.BindClass("AlphabeticChar", new Binding("IsAlphabeticChar"), null!);
                textBlock.BindClass("NumericChar", new Binding("IsNumericChar"), null!);
                textBlock.BindClass("SpecialChar", new Binding("IsSpecialChar"), null!);
                textBlock.Bind(TextBlock.TextProperty, new Binding("Character"));
                return textBlock;
            }
        }
    }

    private static class EnumTextBuilder
    {
        public static Control Build(PasswordGeneratorDialog root)
        {
            var textBlock = new TextBlock();
            // A binding with no path targets the DataContext itself, so the converter receives the
            // whole value.
            var binding = new Binding
            {
                Converter = root.FindResource("EnumDisplayConverter") as IValueConverter
            };
            textBlock.Bind(TextBlock.TextProperty, binding);
            return textBlock;
        }
    }

    private static class EnumLabelBuilder
    {
        public static Control Build(PasswordGeneratorDialog root)
        {
            var textBlock = new TextBlock();
            // Builds the same control as EnumTextBuilder.
            var binding = new Binding
            {
                Converter = root.FindResource("EnumDisplayConverter") as IValueConverter
            };
            textBlock.Bind(TextBlock.TextProperty, binding);
            return textBlock;
        }
    }
}
