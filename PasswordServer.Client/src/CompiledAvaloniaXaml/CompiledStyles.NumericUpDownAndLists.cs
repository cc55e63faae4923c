/*
 * Builds Avalonia style rules in code for NumericUpDown, ScrollViewer, ListBox and ItemsControl.
 * Each control has a Populate method that appends its rules to a Styles collection the caller
 * passes in. Each also has a Build method that wraps the same rules in a fresh collection. Rules
 * are appended in a fixed order, and where several rules set the same property on one control, the
 * later one takes effect, so class-specific overrides come after the general rules. The
 * NumericUpDown font size comes from a platform check and a resource lookup that throws when the
 * key is missing.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Input.TextInput;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Material.Styles.Controls;

namespace CompiledAvaloniaXaml
{
    public partial class CompiledStyles
    {
        /// <summary>
        /// The font size is worked out while this method runs, through GetPlatformFontSize. On
        /// Android or iOS, a missing size resource therefore throws here, before the style is ever
        /// applied.
        /// </summary>
        public static void PopulateNumericUpDownStyles(IServiceProvider serviceProvider, Styles styles)
        {
            var numericUpDown = new Style(x => x.OfType<NumericUpDown>());
            numericUpDown.Setters.Add(new Setter(Layoutable.HeightProperty, 50d));
            numericUpDown.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("TextInputBackgroundColor")));
            numericUpDown.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("ForegroundColor")));
            // On Android or iOS this is a fixed value read once. Elsewhere it is a dynamic
            // reference that follows later changes to BaseFontSize.
            numericUpDown.Setters.Add(new Setter(TemplatedControl.FontSizeProperty, GetPlatformFontSize(styles)));
            // Asks on-screen keyboards for a digit layout when the control takes text input.
            numericUpDown.Setters.Add(new Setter(TextInputOptions.ContentTypeProperty, TextInputContentType.Digits));
            styles.Add(numericUpDown);

            // Descendant matches a MaterialUnderline at any depth, so the underline is hidden in
            // every NumericUpDown.
            var underline = new Style(x => x.OfType<NumericUpDown>().Descendant().OfType<MaterialUnderline>());
            underline.Setters.Add(new Setter(Visual.IsVisibleProperty, false));
            styles.Add(underline);

            // The selector crosses three template boundaries. It matches only when the
            // NumericUpDown, its PART_Spinner and its PART_ContentPresenter each carry both the
            // no-transitions and the notransitions classes; an element with only one of the two
            // breaks the match.
            var innerTextBox = new Style(x => x.OfType<NumericUpDown>().Class("no-transitions").Class("notransitions")
                .Template().OfType<ButtonSpinner>().Name("PART_Spinner").Class("no-transitions").Class("notransitions")
                .Template().OfType<ContentPresenter>().Name("PART_ContentPresenter").Class("no-transitions").Class("notransitions")
                .Template().OfType<TextBox>());
            innerTextBox.Setters.Add(new Setter(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
            innerTextBox.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(0d, 0d, 0d, 0d)));
            styles.Add(innerTextBox);

            // Targets the TextBox named PART_TextBox in the NumericUpDown's own template and
            // insets it 3 units from the left. It applies only when both the control and the text
            // box carry both classes.
            var partTextBox = new Style(x => x.OfType<NumericUpDown>().Class("no-transitions").Class("notransitions")
                .Template().OfType<TextBox>().Name("PART_TextBox").Class("no-transitions").Class("notransitions"));
            partTextBox.Setters.Add(new Setter(Layoutable.MarginProperty, new Thickness(3d, 0d, 0d, 0d)));
            styles.Add(partTextBox);

            // A NoSpace control that also carries both transition classes matches the rule above
            // too. Because this rule is added later, that control ends with zero margin instead of
            // the 3-unit inset.
            var noSpaceTextBox = new Style(x => x.OfType<NumericUpDown>().Class("NoSpace")
                .Template().OfType<TextBox>().Name("PART_TextBox"));
            noSpaceTextBox.Setters.Add(new Setter(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
            noSpaceTextBox.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(0d, 0d, 0d, 0d)));
            styles.Add(noSpaceTextBox);

            // Goes one template level deeper, to the Border inside PART_TextBox, so no margin is
            // left around the text.
            var noSpaceBorder = new Style(x => x.OfType<NumericUpDown>().Class("NoSpace")
                .Template().OfType<TextBox>().Name("PART_TextBox")
                .Template().OfType<Border>());
            noSpaceBorder.Setters.Add(new Setter(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
            styles.Add(noSpaceBorder);
        }

        /// <summary>
        /// Each call returns a new collection, so callers do not share rule instances.
        /// </summary>
        public static Styles BuildNumericUpDownStyles(IServiceProvider serviceProvider)
        {
            var styles = new Styles();
            PopulateNumericUpDownStyles(serviceProvider, styles);
            return styles;
        }

        public static void PopulateScrollViewerStyles(IServiceProvider serviceProvider, Styles styles)
        {
            var scrollViewer = new Style(x => x.OfType<ScrollViewer>());
            scrollViewer.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)));
            scrollViewer.Setters.Add(new Setter(ScrollViewer.IsScrollInertiaEnabledProperty, true));

            // Nesting stands for the enclosing ScrollViewer selector. This child rule makes the
            // separator panel fully opaque only while IsExpanded is true.
            var separator = new Style(x => x.Nesting().PropertyEquals(ScrollViewer.IsExpandedProperty, true)
                .Template().OfType<Panel>().Name("PART_ScrollBarsSeparator"));
            separator.Setters.Add(new Setter(Visual.OpacityProperty, 1d));
            scrollViewer.Children.Add(separator);

            // While auto-hide is allowed, the content presenter spans two columns and two rows of
            // the template grid.
            var contentPresenter = new Style(x => x.Nesting().PropertyEquals(ScrollViewer.AllowAutoHideProperty, true)
                .Template().OfType<ScrollContentPresenter>().Name("PART_ContentPresenter"));
            contentPresenter.Setters.Add(new Setter(Grid.ColumnSpanProperty, 2));
            contentPresenter.Setters.Add(new Setter(Grid.RowSpanProperty, 2));
            scrollViewer.Children.Add(contentPresenter);

            styles.Add(scrollViewer);
        }

        public static Styles BuildScrollViewerStyles(IServiceProvider serviceProvider)
        {
            var styles = new Styles();
            PopulateScrollViewerStyles(serviceProvider, styles);
            return styles;
        }

        public static void PopulateListBoxStyles(IServiceProvider serviceProvider, Styles styles)
        {
            // Child matches direct children only. The pseudo-class :pointerover limits the brush
            // to the item under the pointer.
            var hoveredItem = new Style(x => x.OfType<ListBox>().Child().OfType<ListBoxItem>().Class(":pointerover"));
            hoveredItem.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("HoverHighlightBrush")));
            styles.Add(hoveredItem);
        }

        public static Styles BuildListBoxStyles(IServiceProvider serviceProvider)
        {
            var styles = new Styles();
            PopulateListBoxStyles(serviceProvider, styles);
            return styles;
        }

        public static void PopulateItemsControlStyles(IServiceProvider serviceProvider, Styles styles)
        {
            // Every direct ContentPresenter child of an ItemsControl gets a 10-unit top gap.
            var item = new Style(x => x.OfType<ItemsControl>().Child().OfType<ContentPresenter>());
            item.Setters.Add(new Setter(Layoutable.MarginProperty, new Thickness(0d, 10d, 0d, 0d)));
            styles.Add(item);

            // This rule and the NoInternalMargin rule after it are added after the general rule.
            // As a result, lists with either class drop the 10-unit gap back to zero.
            var serverListItem = new Style(x => x.OfType<ItemsControl>().Class("ServerList").Child().OfType<ContentPresenter>());
            serverListItem.Setters.Add(new Setter(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
            styles.Add(serverListItem);

            var noInternalMarginItem = new Style(x => x.OfType<ItemsControl>().Class("NoInternalMargin").Child().OfType<ContentPresenter>());
            noInternalMarginItem.Setters.Add(new Setter(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
            styles.Add(noInternalMarginItem);

            // Text blocks anywhere inside a MessageBox item get 20-unit side margins, no padding
            // and a 20-unit line height.
            var messageBoxText = new Style(x => x.OfType<ItemsControl>().Class("MessageBox").Child().OfType<ContentPresenter>()
                .Descendant().OfType<TextBlock>());
            messageBoxText.Setters.Add(new Setter(Layoutable.MarginProperty, new Thickness(20d, 0d, 20d, 0d)));
            messageBoxText.Setters.Add(new Setter(TextBlock.PaddingProperty, new Thickness(0d, 0d, 0d, 0d)));
            messageBoxText.Setters.Add(new Setter(TextBlock.LineHeightProperty, 20d));
            styles.Add(messageBoxText);

            var messageBox = new Style(x => x.OfType<ItemsControl>().Class("MessageBox"));
            messageBox.Setters.Add(new Setter(Layoutable.MarginProperty, new Thickness(0d, 10d, 0d, 20d)));
            styles.Add(messageBox);
        }

        public static Styles BuildItemsControlStyles(IServiceProvider serviceProvider)
        {
            var styles = new Styles();
            PopulateItemsControlStyles(serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// Android is checked before iOS. On either platform the resource is read once as a fixed
        /// value; otherwise a DynamicResourceExtension is returned and resolved later on the styled
        /// control.
        /// </summary>
        private static object GetPlatformFontSize(Styles styles)
        {
            if (OnPlatformExtension.ShouldProvideOption("ANDROID"))
            {
                return FindStaticResource(styles, "AndroidBaseFontSize");
            }
            if (OnPlatformExtension.ShouldProvideOption("IOS"))
            {
                return FindStaticResource(styles, "IosBaseFontSize");
            }
            return new DynamicResourceExtension("BaseFontSize");
        }

        /// <summary>
        /// Looks in the owner first and then in the current Application, if there is one, so a key
        /// defined in both resolves to the owner's value. If neither has the key, it throws a
        /// KeyNotFoundException that names the key.
        /// </summary>
        private static object FindStaticResource(IResourceNode owner, object key)
        {
            if (owner.TryGetResource(key, null, out var value))
            {
                return value;
            }
            var application = Application.Current;
            if (application != null && application.TryGetResource(key, null, out value))
            {
                return value;
            }
            throw new KeyNotFoundException($"Static resource '{key}' not found.");
        }
    }
}
