#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Collections;
using Avalonia.Data;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Media.Transformation;
using Avalonia.Platform;
using Avalonia.Styling;

namespace CompiledAvaloniaXaml
{
    public partial class CompiledStyles
    {
        public static void PopulateGridStyles(global::System.IServiceProvider sp, global::Avalonia.Styling.Styles parent)
        {
            var __avalonia_xaml_ctx = new global::XamlIlContext.Context<global::Avalonia.Styling.Styles>(sp, new object[] { GridNamespaceInfo.Singleton },
                    "avares://PasswordServer.Client/Styles/ControlStyles/Grid.axaml");
            __avalonia_xaml_ctx.RootObject = parent;
            __avalonia_xaml_ctx.IntermediateRoot = parent;
            global::Avalonia.Styling.Styles __root = parent;
            var __parentStyles_0 = __root;
            __avalonia_xaml_ctx.PushParent(__parentStyles_0);

                {
                    var __x = __parentStyles_0;
                
                {
                    var __x_0 = __parentStyles_0;
                
                var __x0        = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.OfType(null        , typeof(global::Avalonia.Controls.Grid))};
                __x0.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Layout.Layoutable.MarginProperty, Value = new global::Avalonia.Thickness(0, 0, 0, 0)});
                __x_0.Add(__x0);
            }
                
                var __x1        = new global::Avalonia.Styling.Style();
                __avalonia_xaml_ctx.PushParent(__x1);
                __x1.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null        , typeof(global::Avalonia.Controls.Grid)), "PrisavoGradient");
                    var __x2 = __x1;
                
                var __x3        = new global::Avalonia.Styling.Setter();
                __avalonia_xaml_ctx.PushParent(__x3);
                __x3.Property = global::Avalonia.Controls.Panel.BackgroundProperty;
                __avalonia_xaml_ctx.ProvideTargetProperty = global::XamlIlHelpers.SetterValuePropertyInfo();
                __x3.Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("PrisavoGradientBrush")
                .ProvideValue(__avalonia_xaml_ctx);
                __avalonia_xaml_ctx.ProvideTargetProperty = null;
                __avalonia_xaml_ctx.PopParent();
                    __x2.Add(__x3);
                __avalonia_xaml_ctx.PopParent();
                
                    __x.Add(__x1);
            }
                
                {
                    var __x4 = __parentStyles_0;
                
                var __x5        = new global::Avalonia.Styling.Style();
                __avalonia_xaml_ctx.PushParent(__x5);
                __x5.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null        , typeof(global::Avalonia.Controls.Grid)), "PrisavoDesktopBackground");
                    var __x6 = __x5;
                
                var __x7        = new global::Avalonia.Styling.Setter();
                __avalonia_xaml_ctx.PushParent(__x7);
                __x7.Property = global::Avalonia.Controls.Panel.BackgroundProperty;
                __avalonia_xaml_ctx.ProvideTargetProperty = global::XamlIlHelpers.SetterValuePropertyInfo();
                __x7.Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("PrisavoDesktopBackgroundColor")
                .ProvideValue(__avalonia_xaml_ctx);
                __avalonia_xaml_ctx.ProvideTargetProperty = null;
                __avalonia_xaml_ctx.PopParent();
                    __x6.Add(__x7);
                __avalonia_xaml_ctx.PopParent();
                
                    __x4.Add(__x5);
            }
                
                {
                    var __x8 = __parentStyles_0;
                
                var __x9        = new global::Avalonia.Styling.Style();
                __avalonia_xaml_ctx.PushParent(__x9);
                __x9.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null        , typeof(global::Avalonia.Controls.Grid)), "MainContent");
                    var __x10 = __x9;
                
                var __x11        = new global::Avalonia.Styling.Setter();
                __avalonia_xaml_ctx.PushParent(__x11);
                __x11.Property = global::Avalonia.Controls.Panel.BackgroundProperty;
                __avalonia_xaml_ctx.ProvideTargetProperty = global::XamlIlHelpers.SetterValuePropertyInfo();
                __x11.Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BackgroundColor")
                .ProvideValue(__avalonia_xaml_ctx);
                __avalonia_xaml_ctx.ProvideTargetProperty = null;
                __avalonia_xaml_ctx.PopParent();
                    __x10.Add(__x11);
                __avalonia_xaml_ctx.PopParent();
                
                    __x8.Add(__x9);
            }
                
                {
                    var __x12 = __parentStyles_0;
                
                var __x13        = new global::Avalonia.Styling.Style();
                __avalonia_xaml_ctx.PushParent(__x13);
                __x13.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null        , typeof(global::Avalonia.Controls.Grid)), "NavBar");
                    var __x14 = __x13;
                
                var __x15        = new global::Avalonia.Styling.Setter();
                __avalonia_xaml_ctx.PushParent(__x15);
                __x15.Property = global::Avalonia.Controls.Panel.BackgroundProperty;
                __avalonia_xaml_ctx.ProvideTargetProperty = global::XamlIlHelpers.SetterValuePropertyInfo();
                __x15.Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("NavBarColor")
                .ProvideValue(__avalonia_xaml_ctx);
                __avalonia_xaml_ctx.ProvideTargetProperty = null;
                __avalonia_xaml_ctx.PopParent();
                    __x14.Add(__x15);
                __avalonia_xaml_ctx.PopParent();
                
                    __x12.Add(__x13);
            }
            
            __avalonia_xaml_ctx.PopParent();
            if ((object)__root is global::Avalonia.StyledElement ___styledRoot_0) {
                global::Avalonia.Controls.NameScope.SetNameScope(___styledRoot_0, __avalonia_xaml_ctx.AvaloniaNameScope);
            }

            __avalonia_xaml_ctx.AvaloniaNameScope.Complete();
        }
        public static Avalonia.Styling.Styles BuildGridStyles(global::System.IServiceProvider sp)
        {
            global::Avalonia.Styling.Styles __root = new global::Avalonia.Styling.Styles();
            PopulateGridStyles(sp, __root);
            return __root;
        }
        public static void PopulateImageStyles(global::System.IServiceProvider sp, global::Avalonia.Styling.Styles parent)
        {
            var __avalonia_xaml_ctx = new global::XamlIlContext.Context<global::Avalonia.Styling.Styles>(sp, new object[] { ImageNamespaceInfo.Singleton },
                    "avares://PasswordServer.Client/Styles/ControlStyles/Image.axaml");
            __avalonia_xaml_ctx.RootObject = parent;
            __avalonia_xaml_ctx.IntermediateRoot = parent;
            global::Avalonia.Styling.Styles __root = parent;
            var __parentStyles_0 = __root;
            __avalonia_xaml_ctx.PushParent(__parentStyles_0);

                {
                    var __x = __parentStyles_0;
                
                var __x0        = new global::Avalonia.Styling.Style();
                __avalonia_xaml_ctx.PushParent(__x0);
                __x0.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null        , typeof(global::Avalonia.Controls.Image)), "Logo");
                    var __x1 = __x0;
                
                var __x2        = new global::Avalonia.Styling.Setter();
                __avalonia_xaml_ctx.PushParent(__x2);
                __x2.Property = global::Avalonia.Controls.Image.SourceProperty;
                __avalonia_xaml_ctx.ProvideTargetProperty = global::XamlIlHelpers.SetterValuePropertyInfo();
                __x2.Value = new global::Avalonia.Svg.Skia.SvgImageExtension("/Assets/PPASS_DualLogo_White.svg")
                .ProvideValue(__avalonia_xaml_ctx);
                __avalonia_xaml_ctx.ProvideTargetProperty = null;
                __avalonia_xaml_ctx.PopParent();
                    __x1.Add(__x2);
                __avalonia_xaml_ctx.PopParent();
                
                    __x.Add(__x0);
            }
                
                {
                    var __x3 = __parentStyles_0;
                
                var __x4        = new global::Avalonia.Styling.Style();
                __avalonia_xaml_ctx.PushParent(__x4);
                __x4.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null        , typeof(global::Avalonia.Controls.Image)), "SignIn");
                    var __x5 = __x4;
                    var __x6 = __x4;
                
                var __x7        = new global::Avalonia.Styling.Setter();
                __avalonia_xaml_ctx.PushParent(__x7);
                __x7.Property = global::Avalonia.Layout.Layoutable.MaxWidthProperty;
                __avalonia_xaml_ctx.ProvideTargetProperty = global::XamlIlHelpers.SetterValuePropertyInfo();
                __x7.Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("LogoWidth")
                .ProvideValue(__avalonia_xaml_ctx);
                __avalonia_xaml_ctx.ProvideTargetProperty = null;
                __avalonia_xaml_ctx.PopParent();
                    __x6.Add(__x7);
                    __x5.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, Value = global::Avalonia.Layout.HorizontalAlignment.Center});
                __avalonia_xaml_ctx.PopParent();
                
                    __x3.Add(__x4);
            }
                
                {
                    var __x8 = __parentStyles_0;
                
                var __x9        = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null        , typeof(global::Avalonia.Controls.Image)), "LeftMargin")};
                __x9.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Layout.Layoutable.MarginProperty, Value = new global::Avalonia.Thickness(20, 0, 0, 0)});
                __x8.Add(__x9);
            }
                
                {
                    var __x10 = __parentStyles_0;
                
                var __x11        = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null        , typeof(global::Avalonia.Controls.Image)), "Icon")};
                    var __x12 = __x11;
                __x12.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Layout.Layoutable.WidthProperty, Value = 20d});
                __x12.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Layout.Layoutable.HeightProperty, Value = 20d});
                    __x10.Add(__x11);
            }
                
                {
                    var __x13 = __parentStyles_0;
                
                var __x14        = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Or(new List<global::Avalonia.Styling.Selector>{global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null        , typeof(global::Avalonia.Controls.Image)), "Icon"), "Entry"), global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null        , typeof(global::Avalonia.Controls.Image)), "Icon"), "Folder")})};
                __x14.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Layout.Layoutable.WidthProperty, Value = 30d});
                __x14.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Layout.Layoutable.HeightProperty, Value = 30d});
                __x14.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Layout.Layoutable.MarginProperty, Value = new global::Avalonia.Thickness(5, 0, 10, 0)});
                __x13.Add(__x14);
            }
                
                {
                    var __x15 = __parentStyles_0;
                
                var __x16        = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null        , typeof(global::Avalonia.Controls.Image)), "Icon"), "Entry")};
                __x16.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Layout.Layoutable.MarginProperty, Value = new global::Avalonia.Thickness(5, 0, 10, -10)});
                __x15.Add(__x16);
            }
                
                {
                    var __x17 = __parentStyles_0;
                
                var __x18        = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null        , typeof(global::Avalonia.Controls.Image)), "Icon"), "Smaller")};
                    var __x19 = __x18;
                __x19.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Layout.Layoutable.WidthProperty, Value = 10d});
                __x19.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Layout.Layoutable.HeightProperty, Value = 10d});
                    __x17.Add(__x18);
            }
                
                {
                    var __x20 = __parentStyles_0;
                
                var __x21        = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null        , typeof(global::Avalonia.Controls.Image)), "Icon"), "Popup")};
                    var __x22 = __x21;
                __x22.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Layout.Layoutable.WidthProperty, Value = 20d});
                __x22.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Layout.Layoutable.HeightProperty, Value = 20d});
                __x22.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Visual.RenderTransformProperty, Value = new global::Avalonia.Media.RotateTransform() {Angle = 90}});
                    __x20.Add(__x21);
            }
                
                {
                    var __x23 = __parentStyles_0;
                
                var __x24        = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Or(new List<global::Avalonia.Styling.Selector>{global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null        , typeof(global::Avalonia.Controls.Image)), "Icon"), "Tabs"), global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null        , typeof(global::Avalonia.Controls.Image)), "Icon"), "NavBar")})};
                __x24.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Layout.Layoutable.WidthProperty, Value = 20d});
                __x24.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Layout.Layoutable.HeightProperty, Value = 20d});
                __x24.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Layout.Layoutable.MarginProperty, Value = new global::Avalonia.Thickness(8, 8, 8, 8)});
                __x23.Add(__x24);
            }
                
                {
                    var __x25 = __parentStyles_0;
                
                var __x26        = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null        , typeof(global::Avalonia.Controls.Image)), "Icon"), "Flyout")};
                    var __x27 = __x26;
                __x27.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Layout.Layoutable.WidthProperty, Value = 45d});
                __x27.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Layout.Layoutable.HeightProperty, Value = 45d});
                    __x25.Add(__x26);
            }
                
                {
                    var __x28 = __parentStyles_0;
                
                var __x29        = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null        , typeof(global::Avalonia.Controls.Image)), "Icon"), "Flyout"), "Simple")};
                    var __x30 = __x29;
                __x30.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Layout.Layoutable.WidthProperty, Value = 25d});
                __x30.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Layout.Layoutable.MarginProperty, Value = new global::Avalonia.Thickness(10, 0, 10, 0)});
                    __x28.Add(__x29);
            }
                
                var __x31        = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null        , typeof(global::Avalonia.Controls.Image)), "AnimateRotate")};
                var __x32        = new global::Avalonia.Animation.Animation { Duration = global::System.TimeSpan.FromTicks(5000000), IterationCount = IterationCount.Parse("Infinite"), FillMode = FillMode.Forward};
                var __x33        = new global::Avalonia.Animation.KeyFrame { Cue = Avalonia.Animation.Cue.Parse("0%", global::System.Globalization.CultureInfo.InvariantCulture)};
                __x33.Setters.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Media.RotateTransform.AngleProperty, Value = 0d});
                __x32.Children.Add(__x33);
                var __x34        = new global::Avalonia.Animation.KeyFrame { Cue = Avalonia.Animation.Cue.Parse("100%", global::System.Globalization.CultureInfo.InvariantCulture)};
                __x34.Setters.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Media.RotateTransform.AngleProperty, Value = 360d});
                __x32.Children.Add(__x34);
                __x31.Animations.Add(__x32);
                    __parentStyles_0.Add(__x31);
            
            __avalonia_xaml_ctx.PopParent();
            if ((object)__root is global::Avalonia.StyledElement ___styledRoot_0) {
                global::Avalonia.Controls.NameScope.SetNameScope(___styledRoot_0, __avalonia_xaml_ctx.AvaloniaNameScope);
            }

            __avalonia_xaml_ctx.AvaloniaNameScope.Complete();
        }
        public static Avalonia.Styling.Styles BuildImageStyles(global::System.IServiceProvider sp)
        {
            global::Avalonia.Styling.Styles __root = new global::Avalonia.Styling.Styles();
            PopulateImageStyles(sp, __root);
            return __root;
        }
    }
}
