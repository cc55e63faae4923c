/*
 * Builds a button theme: PopulateButtonStyles appends a series of Style objects to the given
 * Styles collection, each pairing a selector with property setters. A selector targets either a
 * Button class (Outline, Submit, SignIn, Pin, Link and others) or a Button in a certain position
 * under Grid classes NavBar and ListItem. Most colors, fonts and sizes are
 * DynamicResourceExtension lookups by key, so they follow the resources the application defines
 * and update when those resources change; the rest are fixed literals. The order of the styles.Add
 * calls matters where selectors overlap, because a later matching style overrides an earlier one
 * for the same property. The serviceProvider is used only by the Link template factory.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Material.Icons.Avalonia;

namespace CompiledAvaloniaXaml
{
    public partial class ButtonStyles
    {
        /// <summary>
        /// Every call creates new Style instances and appends them, so calling it twice on the same
        /// collection adds each style twice. A null styles throws at the first Add.
        /// </summary>
        public static void PopulateButtonStyles(IServiceProvider serviceProvider, Styles styles)
        {
            // Matches a Button at only three depths under a Grid with class NavBar: its direct
            // child, a child of a direct ContentControl, or a child of a StackPanel inside that
            // ContentControl. A Button nested any other way keeps its default foreground.
            var navBarStyle = new Style
            {
                Selector = Selectors.Or(new List<Selector>
                {
                    Selectors.OfType(Selectors.Child(Selectors.Class(Selectors.OfType(null, typeof(Grid)), "NavBar")), typeof(Button)),
                    Selectors.OfType(Selectors.Child(Selectors.OfType(Selectors.Child(Selectors.Class(Selectors.OfType(null, typeof(Grid)), "NavBar")), typeof(ContentControl))), typeof(Button)),
                    Selectors.OfType(Selectors.Child(Selectors.OfType(Selectors.Child(Selectors.OfType(Selectors.Child(Selectors.Class(Selectors.OfType(null, typeof(Grid)), "NavBar")), typeof(ContentControl))), typeof(StackPanel))), typeof(Button))
                })
            };
            navBarStyle.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("ForegroundColor")));
            styles.Add(navBarStyle);

            // Applies to every Button, including all the classed variants below, so they all share
            // the UIFont family unless a later style sets it again.
            var buttonStyle = new Style { Selector = Selectors.OfType(null, typeof(Button)) };
            buttonStyle.Setters.Add(new Setter(TemplatedControl.FontFamilyProperty, new DynamicResourceExtension("UIFont")));
            styles.Add(buttonStyle);

            // Gives a MaterialIcon that is a direct child of any Button a 30 by 30 size. The Pin
            // icon style further down matches the same icons inside a Pin button and, being added
            // later, shrinks them to 15.
            var buttonIconStyle = new Style { Selector = Selectors.OfType(Selectors.Child(Selectors.OfType(null, typeof(Button))), typeof(MaterialIcon)) };
            buttonIconStyle.Setters.Add(new Setter(Layoutable.WidthProperty, 30d));
            buttonIconStyle.Setters.Add(new Setter(Layoutable.HeightProperty, 30d));
            styles.Add(buttonIconStyle);

            var outlineStyle = new Style { Selector = Selectors.Class(Selectors.OfType(null, typeof(Button)), "Outline") };
            // A fixed brush built from a packed color value rather than a theme key. The same
            // value appears as the Submit border and the Subtle and Link backgrounds, so it does
            // not change with the theme.
            outlineStyle.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(16777215u)));
            outlineStyle.Setters.Add(new Setter(TemplatedControl.BorderBrushProperty, new DynamicResourceExtension("ButtonBorderBrush")));
            outlineStyle.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("ForegroundColor")));
            outlineStyle.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1d, 1d, 1d, 1d)));
            outlineStyle.Setters.Add(new Setter(TemplatedControl.CornerRadiusProperty, new DynamicResourceExtension("ThemeCornerRadius")));
            outlineStyle.Setters.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            styles.Add(outlineStyle);

            // Matches Outline's border thickness, corner radius and centering, but takes its
            // background from SelectedTabColor and uses the fixed brush for the border.
            var submitStyle = new Style { Selector = Selectors.Class(Selectors.OfType(null, typeof(Button)), "Submit") };
            submitStyle.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("SelectedTabColor")));
            submitStyle.Setters.Add(new Setter(TemplatedControl.BorderBrushProperty, new ImmutableSolidColorBrush(16777215u)));
            submitStyle.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("ForegroundColor")));
            submitStyle.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1d, 1d, 1d, 1d)));
            submitStyle.Setters.Add(new Setter(TemplatedControl.CornerRadiusProperty, new DynamicResourceExtension("ThemeCornerRadius")));
            submitStyle.Setters.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            styles.Add(submitStyle);

            var subtleStyle = new Style { Selector = Selectors.Class(Selectors.OfType(null, typeof(Button)), "Subtle") };
            subtleStyle.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(16777215u)));
            subtleStyle.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("ForegroundColor")));
            // Zero border thickness is the only border difference from Outline, so a Subtle button
            // shows just its content on the fixed background.
            subtleStyle.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0d, 0d, 0d, 0d)));
            subtleStyle.Setters.Add(new Setter(TemplatedControl.CornerRadiusProperty, new DynamicResourceExtension("ThemeCornerRadius")));
            subtleStyle.Setters.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            styles.Add(subtleStyle);

            // Stretches horizontally but is capped by the ThemeWidth resource, with 5 units of
            // space left and right (Thickness order is left, top, right, bottom).
            var signInStyle = new Style { Selector = Selectors.Class(Selectors.OfType(null, typeof(Button)), "SignIn") };
            signInStyle.Setters.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
            signInStyle.Setters.Add(new Setter(Layoutable.MarginProperty, new Thickness(5d, 0d, 5d, 0d)));
            signInStyle.Setters.Add(new Setter(Layoutable.MaxWidthProperty, new DynamicResourceExtension("ThemeWidth")));
            signInStyle.Setters.Add(new Setter(Layoutable.HeightProperty, new DynamicResourceExtension("ThemeHeight")));
            styles.Add(signInStyle);

            // On Android and iOS the font size is read once, through FindResource, while styles
            // are populated, so later changes to that resource are not picked up. When
            // Application.Current is null the value is null. Other platforms fall through to a
            // dynamic lookup that stays live.
            object signInFontSize;
            if (OnPlatformExtension.ShouldProvideOption("ANDROID"))
            {
                signInFontSize = Application.Current?.FindResource("AndroidSignInFontSize");
            }
            else if (OnPlatformExtension.ShouldProvideOption("IOS"))
            {
                signInFontSize = Application.Current?.FindResource("IosSignInFontSize");
            }
            else
            {
                signInFontSize = new DynamicResourceExtension("SignInFontSize");
            }

            // Uses a descendant selector, so any TextBlock at any depth inside a SignIn button
            // gets the platform font size and SemiBold weight, including text inside its template.
            var signInTextStyle = new Style { Selector = Selectors.OfType(Selectors.Descendant(Selectors.Class(Selectors.OfType(null, typeof(Button)), "SignIn")), typeof(TextBlock)) };
            signInTextStyle.Setters.Add(new Setter(TextBlock.FontSizeProperty, signInFontSize));
            signInTextStyle.Setters.Add(new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold));
            styles.Add(signInTextStyle);

            var smallStyle = new Style { Selector = Selectors.Class(Selectors.OfType(null, typeof(Button)), "Small") };
            smallStyle.Setters.Add(new Setter(Layoutable.WidthProperty, new DynamicResourceExtension("SmallButtonWidth")));
            smallStyle.Setters.Add(new Setter(Layoutable.HeightProperty, new DynamicResourceExtension("SmallButtonHeight")));
            styles.Add(smallStyle);

            // Shares the SmallButtonWidth and SmallButtonHeight keys with the Small class, so
            // resizing those resources changes both kinds of buttons. It adds padding, side
            // margins and a themed foreground.
            var editorStyle = new Style { Selector = Selectors.Class(Selectors.OfType(null, typeof(Button)), "Editor") };
            editorStyle.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(5d, 5d, 5d, 5d)));
            editorStyle.Setters.Add(new Setter(Layoutable.MarginProperty, new Thickness(5d, 0d, 5d, 0d)));
            editorStyle.Setters.Add(new Setter(Layoutable.WidthProperty, new DynamicResourceExtension("SmallButtonWidth")));
            editorStyle.Setters.Add(new Setter(Layoutable.HeightProperty, new DynamicResourceExtension("SmallButtonHeight")));
            editorStyle.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("ForegroundColor")));
            styles.Add(editorStyle);

            // Targets Image rather than Button. The class name Small is matched per control type,
            // so it does not clash with Button.Small.
            var smallImageStyle = new Style { Selector = Selectors.Class(Selectors.OfType(null, typeof(Image)), "Small") };
            smallImageStyle.Setters.Add(new Setter(Layoutable.WidthProperty, 25d));
            smallImageStyle.Setters.Add(new Setter(Layoutable.HeightProperty, 25d));
            styles.Add(smallImageStyle);

            // Sizes only TextBlocks that are direct children of an Editor button, using the icon
            // size keys.
            var editorTextStyle = new Style { Selector = Selectors.OfType(Selectors.Child(Selectors.Class(Selectors.OfType(null, typeof(Button)), "Editor")), typeof(TextBlock)) };
            editorTextStyle.Setters.Add(new Setter(Layoutable.WidthProperty, new DynamicResourceExtension("SmallButtonIconWidth")));
            editorTextStyle.Setters.Add(new Setter(Layoutable.HeightProperty, new DynamicResourceExtension("SmallButtonIconHeight")));
            styles.Add(editorTextStyle);

            // A Button that is a direct child of Grid.ListItem matches both this style and the
            // descendant style below it. Because the descendant style is added later, its height
            // of 66 replaces 50 for such buttons.
            var listItemChildStyle = new Style { Selector = Selectors.OfType(Selectors.Child(Selectors.Class(Selectors.OfType(null, typeof(Grid)), "ListItem")), typeof(Button)) };
            listItemChildStyle.Setters.Add(new Setter(Layoutable.HeightProperty, 50d));
            styles.Add(listItemChildStyle);

            // Buttons at any depth under Grid.ListItem sit at the bottom of their slot, with
            // square corners that override the theme radius.
            var listItemDescendantStyle = new Style { Selector = Selectors.OfType(Selectors.Descendant(Selectors.Class(Selectors.OfType(null, typeof(Grid)), "ListItem")), typeof(Button)) };
            listItemDescendantStyle.Setters.Add(new Setter(Layoutable.HeightProperty, 66d));
            listItemDescendantStyle.Setters.Add(new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Bottom));
            listItemDescendantStyle.Setters.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(0d, 0d, 0d, 0d)));
            styles.Add(listItemDescendantStyle);

            var listItemTextStyle = new Style { Selector = Selectors.OfType(Selectors.Descendant(Selectors.OfType(Selectors.Descendant(Selectors.Class(Selectors.OfType(null, typeof(Grid)), "ListItem")), typeof(Button))), typeof(TextBlock)) };
            listItemTextStyle.Setters.Add(new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Bottom));
            // The -5 bottom margin lets the text extend 5 units past the bottom of its layout
            // slot, while the 5 left margin insets it from the edge.
            listItemTextStyle.Setters.Add(new Setter(Layoutable.MarginProperty, new Thickness(5d, 0d, 0d, -5d)));
            styles.Add(listItemTextStyle);

            // Removes padding and border and shows a hand cursor, so the button looks like inline
            // link text.
            var linkStyle = new Style { Selector = Selectors.Class(Selectors.OfType(null, typeof(Button)), "Link") };
            linkStyle.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new ImmutableSolidColorBrush(4278190335u)));
            linkStyle.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(0d, 0d, 0d, 0d)));
            linkStyle.Setters.Add(new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)));
            linkStyle.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0d, 0d, 0d, 0d)));
            linkStyle.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(16777215u)));
            // Replaces the whole control template. Its content is built by LinkTemplate.Build
            // through a deferred factory that receives the serviceProvider passed to this method,
            // so the Link appearance depends on that template rather than on the default Button
            // template.
            linkStyle.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new ControlTemplate
            {
                Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(new Func<IServiceProvider, object>(LinkTemplate.Build), serviceProvider)
            }));
            styles.Add(linkStyle);

            var pinStyle = new Style { Selector = Selectors.Class(Selectors.OfType(null, typeof(Button)), "Pin") };
            pinStyle.Setters.Add(new Setter(Layoutable.WidthProperty, 50d));
            pinStyle.Setters.Add(new Setter(Layoutable.HeightProperty, 50d));
            pinStyle.Setters.Add(new Setter(Layoutable.MarginProperty, new Thickness(10d, 10d, 10d, 10d)));
            pinStyle.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(5d, 5d, 5d, 5d)));
            pinStyle.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("FloatingButtonBackgroundColor")));
            pinStyle.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("FloatingButtonForegroundColor")));
            // A corner radius of 25 is half the 50 by 50 size, which makes a Pin button a circle;
            // changing its size without halving the new value into the radius loses that shape.
            pinStyle.Setters.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(25d, 25d, 25d, 25d)));
            styles.Add(pinStyle);

            var pinIconStyle = new Style { Selector = Selectors.OfType(Selectors.Child(Selectors.Class(Selectors.OfType(null, typeof(Button)), "Pin")), typeof(MaterialIcon)) };
            pinIconStyle.Setters.Add(new Setter(Layoutable.WidthProperty, 15d));
            pinIconStyle.Setters.Add(new Setter(Layoutable.HeightProperty, 15d));
            styles.Add(pinIconStyle);

            // Needs all three of the Flat and Menu classes and the pointerover pseudo-class on the
            // Button. It then reaches into the button's template for the ContentPresenter named
            // PART_ContentPresenter, so the hover background only appears if the active template
            // has a presenter with that name.
            var menuHoverStyle = new Style
            {
                Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Class(Selectors.Class(Selectors.OfType(null, typeof(Button)), "Flat"), "Menu"), ":pointerover")), typeof(ContentPresenter)), "PART_ContentPresenter")
            };
            menuHoverStyle.Setters.Add(new Setter(ContentPresenter.BackgroundProperty, new DynamicResourceExtension("MenuButtonHighlightBackgroundBrush")));
            styles.Add(menuHoverStyle);

            var searchFolderStyle = new Style { Selector = Selectors.Class(Selectors.OfType(null, typeof(Button)), "SearchFolder") };
            searchFolderStyle.Setters.Add(new Setter(TemplatedControl.FontWeightProperty, FontWeight.Bold));
            searchFolderStyle.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("SearchHeaderBrush")));
            searchFolderStyle.Setters.Add(new Setter(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
            searchFolderStyle.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(15d, 5d, 5d, 5d)));

            // The nesting selector stands for the parent SearchFolder button, so this matches
            // TextBlocks that are direct children of such a button and recolors their text.
            var searchFolderTextStyle = new Style { Selector = Selectors.OfType(Selectors.Child(Selectors.Nesting(null)), typeof(TextBlock)) };
            searchFolderTextStyle.Setters.Add(new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("SearchHeaderTextColor")));
            // The nested style is attached to the parent's Children before the parent is added to
            // styles, so it takes effect only through searchFolderStyle and is never a top-level
            // entry.
            searchFolderStyle.Children.Add(searchFolderTextStyle);
            styles.Add(searchFolderStyle);
        }
    }
}
