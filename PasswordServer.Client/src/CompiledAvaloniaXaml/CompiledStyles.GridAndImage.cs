#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Media.Transformation;
using Avalonia.Platform;
using Avalonia.Styling;
using Avalonia.Svg.Skia;

namespace CompiledAvaloniaXaml
{
    public partial class CompiledStyles
    {
        /// <summary>
        /// Appends five Grid styles to target in a fixed order; a Grid carrying two of the
        /// background classes takes the background of the style added later.
        /// </summary>
        public static void PopulateGridStyles(IServiceProvider serviceProvider, Styles target)
        {
            // The avares URI is the base against which the markup extensions in this method
            // resolve paths and resources.
            var context = new XamlIlContext.Context<Styles>(serviceProvider, new object[] { GridNamespaceInfo.Singleton },
                    "avares://PasswordServer.Client/Styles/ControlStyles/Grid.axaml");
            context.RootObject = target;
            context.IntermediateRoot = target;
            // Every PushParent below is paired with a PopParent, keeping target at the bottom of
            // the parent stack that markup extensions walk for lookups; an unmatched push would
            // leave later extensions looking up from the wrong parent.
            context.PushParent(target);

            // Sets only Margin, so it combines with whichever background class a Grid also
            // carries.
            var gridStyle = new Style { Selector = Selectors.OfType(null, typeof(Grid)) };
            gridStyle.Add(new Setter() { Property = Layoutable.MarginProperty, Value = new Thickness(0, 0, 0, 0) });
            target.Add(gridStyle);

            var gradientStyle = new Style();
            context.PushParent(gradientStyle);
            gradientStyle.Selector = Selectors.Class(Selectors.OfType(null, typeof(Grid)), "PrisavoGradient");
            var gradientBackground = new Setter();
            context.PushParent(gradientBackground);
            gradientBackground.Property = Panel.BackgroundProperty;
            // Tells the extension that its result goes into Setter.Value; it is cleared straight
            // after so no later ProvideValue call sees a stale target.
            context.ProvideTargetProperty = XamlIlHelpers.SetterValuePropertyInfo();
            gradientBackground.Value = new DynamicResourceExtension("PrisavoGradientBrush").ProvideValue(context);
            context.ProvideTargetProperty = null;
            context.PopParent();
            gradientStyle.Add(gradientBackground);
            context.PopParent();
            target.Add(gradientStyle);

            var desktopBackgroundStyle = new Style();
            context.PushParent(desktopBackgroundStyle);
            desktopBackgroundStyle.Selector = Selectors.Class(Selectors.OfType(null, typeof(Grid)), "PrisavoDesktopBackground");
            var desktopBackground = new Setter();
            context.PushParent(desktopBackground);
            desktopBackground.Property = Panel.BackgroundProperty;
            context.ProvideTargetProperty = XamlIlHelpers.SetterValuePropertyInfo();
            desktopBackground.Value = new DynamicResourceExtension("PrisavoDesktopBackgroundColor").ProvideValue(context);
            context.ProvideTargetProperty = null;
            context.PopParent();
            desktopBackgroundStyle.Add(desktopBackground);
            context.PopParent();
            target.Add(desktopBackgroundStyle);

            var mainContentStyle = new Style();
            context.PushParent(mainContentStyle);
            mainContentStyle.Selector = Selectors.Class(Selectors.OfType(null, typeof(Grid)), "MainContent");
            var mainContentBackground = new Setter();
            context.PushParent(mainContentBackground);
            mainContentBackground.Property = Panel.BackgroundProperty;
            context.ProvideTargetProperty = XamlIlHelpers.SetterValuePropertyInfo();
            mainContentBackground.Value = new DynamicResourceExtension("BackgroundColor").ProvideValue(context);
            context.ProvideTargetProperty = null;
            context.PopParent();
            mainContentStyle.Add(mainContentBackground);
            context.PopParent();
            target.Add(mainContentStyle);

            var navBarStyle = new Style();
            context.PushParent(navBarStyle);
            navBarStyle.Selector = Selectors.Class(Selectors.OfType(null, typeof(Grid)), "NavBar");
            var navBarBackground = new Setter();
            context.PushParent(navBarBackground);
            navBarBackground.Property = Panel.BackgroundProperty;
            context.ProvideTargetProperty = XamlIlHelpers.SetterValuePropertyInfo();
            navBarBackground.Value = new DynamicResourceExtension("NavBarColor").ProvideValue(context);
            context.ProvideTargetProperty = null;
            context.PopParent();
            navBarStyle.Add(navBarBackground);
            context.PopParent();
            target.Add(navBarStyle);

            // Pops target, pushed at the start, leaving the parent stack empty.
            context.PopParent();
            if ((object)target is StyledElement styledRoot)
            {
                NameScope.SetNameScope(styledRoot, context.AvaloniaNameScope);
            }

            // Marks the name scope complete once every style has been added.
            context.AvaloniaNameScope.Complete();
        }
        /// <summary>
        /// Returns a new Styles on every call, so callers never share an instance.
        /// </summary>
        public static Styles BuildGridStyles(IServiceProvider serviceProvider)
        {
            var styles = new Styles();
            PopulateGridStyles(serviceProvider, styles);
            return styles;
        }
        /// <summary>
        /// Appends the Image styles in order; several select overlapping class sets, and where two
        /// matching styles set the same property, the one added later wins.
        /// </summary>
        public static void PopulateImageStyles(IServiceProvider serviceProvider, Styles target)
        {
            var context = new XamlIlContext.Context<Styles>(serviceProvider, new object[] { ImageNamespaceInfo.Singleton },
                    "avares://PasswordServer.Client/Styles/ControlStyles/Image.axaml");
            context.RootObject = target;
            context.IntermediateRoot = target;
            context.PushParent(target);

            var logoStyle = new Style();
            context.PushParent(logoStyle);
            logoStyle.Selector = Selectors.Class(Selectors.OfType(null, typeof(Image)), "Logo");
            var logoSource = new Setter();
            context.PushParent(logoSource);
            logoSource.Property = Image.SourceProperty;
            context.ProvideTargetProperty = XamlIlHelpers.SetterValuePropertyInfo();
            // The SVG path is resolved through context, so it depends on the base URI given when
            // context was created.
            logoSource.Value = new SvgImageExtension("/Assets/PPASS_DualLogo_White.svg").ProvideValue(context);
            context.ProvideTargetProperty = null;
            context.PopParent();
            logoStyle.Add(logoSource);
            context.PopParent();
            target.Add(logoStyle);

            var signInStyle = new Style();
            context.PushParent(signInStyle);
            signInStyle.Selector = Selectors.Class(Selectors.OfType(null, typeof(Image)), "SignIn");
            var signInMaxWidth = new Setter();
            context.PushParent(signInMaxWidth);
            signInMaxWidth.Property = Layoutable.MaxWidthProperty;
            context.ProvideTargetProperty = XamlIlHelpers.SetterValuePropertyInfo();
            // MaxWidth rather than Width, so the logo can still shrink below LogoWidth when less
            // space is available.
            signInMaxWidth.Value = new DynamicResourceExtension("LogoWidth").ProvideValue(context);
            context.ProvideTargetProperty = null;
            context.PopParent();
            signInStyle.Add(signInMaxWidth);
            signInStyle.Add(new Setter() { Property = Layoutable.HorizontalAlignmentProperty, Value = HorizontalAlignment.Center });
            context.PopParent();
            target.Add(signInStyle);

            var leftMarginStyle = new Style { Selector = Selectors.Class(Selectors.OfType(null, typeof(Image)), "LeftMargin") };
            leftMarginStyle.Add(new Setter() { Property = Layoutable.MarginProperty, Value = new Thickness(20, 0, 0, 0) });
            target.Add(leftMarginStyle);

            var iconStyle = new Style { Selector = Selectors.Class(Selectors.OfType(null, typeof(Image)), "Icon") };
            iconStyle.Add(new Setter() { Property = Layoutable.WidthProperty, Value = 20d });
            iconStyle.Add(new Setter() { Property = Layoutable.HeightProperty, Value = 20d });
            target.Add(iconStyle);

            // Added after the plain Icon style, so an icon that also has Entry or Folder is 30x30
            // instead of 20x20.
            var entryOrFolderIconStyle = new Style { Selector = Selectors.Or(new List<Selector> { Selectors.Class(Selectors.Class(Selectors.OfType(null, typeof(Image)), "Icon"), "Entry"), Selectors.Class(Selectors.Class(Selectors.OfType(null, typeof(Image)), "Icon"), "Folder") }) };
            entryOrFolderIconStyle.Add(new Setter() { Property = Layoutable.WidthProperty, Value = 30d });
            entryOrFolderIconStyle.Add(new Setter() { Property = Layoutable.HeightProperty, Value = 30d });
            entryOrFolderIconStyle.Add(new Setter() { Property = Layoutable.MarginProperty, Value = new Thickness(5, 0, 10, 0) });
            target.Add(entryOrFolderIconStyle);

            // Overrides only the margin of the style above: an Entry icon keeps its 30x30 size,
            // and the -10 bottom margin makes it take 20 units of height in layout instead of the
            // 30 a Folder icon takes.
            var entryIconStyle = new Style { Selector = Selectors.Class(Selectors.Class(Selectors.OfType(null, typeof(Image)), "Icon"), "Entry") };
            entryIconStyle.Add(new Setter() { Property = Layoutable.MarginProperty, Value = new Thickness(5, 0, 10, -10) });
            target.Add(entryIconStyle);

            // Added after the Entry and Folder style, so an icon with Smaller and one of those
            // classes ends up 10x10 while keeping the margin from the earlier style.
            var smallerIconStyle = new Style { Selector = Selectors.Class(Selectors.Class(Selectors.OfType(null, typeof(Image)), "Icon"), "Smaller") };
            smallerIconStyle.Add(new Setter() { Property = Layoutable.WidthProperty, Value = 10d });
            smallerIconStyle.Add(new Setter() { Property = Layoutable.HeightProperty, Value = 10d });
            target.Add(smallerIconStyle);

            var popupIconStyle = new Style { Selector = Selectors.Class(Selectors.Class(Selectors.OfType(null, typeof(Image)), "Icon"), "Popup") };
            popupIconStyle.Add(new Setter() { Property = Layoutable.WidthProperty, Value = 20d });
            popupIconStyle.Add(new Setter() { Property = Layoutable.HeightProperty, Value = 20d });
            // A render transform turns only the drawing; the layout slot stays 20x20.
            popupIconStyle.Add(new Setter() { Property = Visual.RenderTransformProperty, Value = new RotateTransform() { Angle = 90 } });
            target.Add(popupIconStyle);

            var tabsOrNavBarIconStyle = new Style { Selector = Selectors.Or(new List<Selector> { Selectors.Class(Selectors.Class(Selectors.OfType(null, typeof(Image)), "Icon"), "Tabs"), Selectors.Class(Selectors.Class(Selectors.OfType(null, typeof(Image)), "Icon"), "NavBar") }) };
            tabsOrNavBarIconStyle.Add(new Setter() { Property = Layoutable.WidthProperty, Value = 20d });
            tabsOrNavBarIconStyle.Add(new Setter() { Property = Layoutable.HeightProperty, Value = 20d });
            // 20 units plus 8 on each side gives each of these icons a 36x36 footprint.
            tabsOrNavBarIconStyle.Add(new Setter() { Property = Layoutable.MarginProperty, Value = new Thickness(8, 8, 8, 8) });
            target.Add(tabsOrNavBarIconStyle);

            var flyoutIconStyle = new Style { Selector = Selectors.Class(Selectors.Class(Selectors.OfType(null, typeof(Image)), "Icon"), "Flyout") };
            flyoutIconStyle.Add(new Setter() { Property = Layoutable.WidthProperty, Value = 45d });
            flyoutIconStyle.Add(new Setter() { Property = Layoutable.HeightProperty, Value = 45d });
            target.Add(flyoutIconStyle);

            // Narrows a Flyout icon to 25 wide while its height stays 45 from the Flyout style; 25
            // plus 10 on each side fills 45, the width of a plain Flyout icon.
            var simpleFlyoutIconStyle = new Style { Selector = Selectors.Class(Selectors.Class(Selectors.Class(Selectors.OfType(null, typeof(Image)), "Icon"), "Flyout"), "Simple") };
            simpleFlyoutIconStyle.Add(new Setter() { Property = Layoutable.WidthProperty, Value = 25d });
            simpleFlyoutIconStyle.Add(new Setter() { Property = Layoutable.MarginProperty, Value = new Thickness(10, 0, 10, 0) });
            target.Add(simpleFlyoutIconStyle);

            var animateRotateStyle = new Style { Selector = Selectors.Class(Selectors.OfType(null, typeof(Image)), "AnimateRotate") };
            // 5,000,000 ticks of 100 ns is 0.5 s, so the image turns once every half second
            // without end.
            var rotation = new Animation { Duration = TimeSpan.FromTicks(5000000), IterationCount = IterationCount.Parse("Infinite"), FillMode = FillMode.Forward };
            var rotationStart = new KeyFrame { Cue = Cue.Parse("0%", System.Globalization.CultureInfo.InvariantCulture) };
            rotationStart.Setters.Add(new Setter { Property = RotateTransform.AngleProperty, Value = 0d });
            rotation.Children.Add(rotationStart);
            var rotationEnd = new KeyFrame { Cue = Cue.Parse("100%", System.Globalization.CultureInfo.InvariantCulture) };
            // An end angle of 360 looks the same as 0, so each new iteration starts without a
            // visible jump.
            rotationEnd.Setters.Add(new Setter { Property = RotateTransform.AngleProperty, Value = 360d });
            rotation.Children.Add(rotationEnd);
            animateRotateStyle.Animations.Add(rotation);
            target.Add(animateRotateStyle);

            context.PopParent();
            if ((object)target is StyledElement styledRoot)
            {
                NameScope.SetNameScope(styledRoot, context.AvaloniaNameScope);
            }

            context.AvaloniaNameScope.Complete();
        }
        public static Styles BuildImageStyles(IServiceProvider serviceProvider)
        {
            var styles = new Styles();
            PopulateImageStyles(serviceProvider, styles);
            return styles;
        }
    }
}
