/*
 * Builds three Avalonia style sets in code. Notification cards get a themed background and an icon
 * chosen by a status class, auto-complete boxes classed "Server" get their look and a replacement
 * inner text box template, and borders classed "PopupFill" get a flyout-like frame. Each Populate
 * method appends its styles to a caller-supplied Styles collection, and the matching Build method
 * creates an empty Styles, populates it and returns it. The service provider is used only by the
 * auto-complete set, for static resource lookups and for building the inner template later.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Notifications;
using Avalonia.Controls.Primitives;
using Avalonia.Input.TextInput;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Styling;
using Material.Icons;
using Material.Icons.Avalonia;

namespace CompiledAvaloniaXaml
{
    public partial class CompiledStyles
    {
        // Styles/ControlStyles/Notification.axaml
        public static void PopulateNotificationStyles(IServiceProvider serviceProvider, Styles rootInstance)
        {
            // Applies to every NotificationCard. The background is a dynamic resource reference,
            // so a theme that replaces "NotificationBackgroundColor" at runtime recolours cards
            // that already exist.
            rootInstance.Add(new Style(x => x.OfType<NotificationCard>())
            {
                Setters =
                {
                    new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("NotificationBackgroundColor"))
                }
            });

            // The four status selectors that follow differ only in the StackPanel class they match
            // and in their icon kind and foreground resource. Each one matches any MaterialIcon
            // nested at any depth under a StackPanel with that class inside a card. Each gives the
            // icon 5-unit left and right margins and a fixed 32x32 size.
            rootInstance.Add(new Style(x => x.OfType<NotificationCard>().Descendant().OfType<StackPanel>().Class("Success").Descendant().OfType<MaterialIcon>())
            {
                Setters =
                {
                    new Setter(MaterialIcon.KindProperty, (MaterialIconKind)1649),
                    new Setter(Layoutable.MarginProperty, new Thickness(5.0, 0.0, 5.0, 0.0)),
                    new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("SuccessColor")),
                    new Setter(Layoutable.WidthProperty, 32.0),
                    new Setter(Layoutable.HeightProperty, 32.0)
                }
            });

            rootInstance.Add(new Style(x => x.OfType<NotificationCard>().Descendant().OfType<StackPanel>().Class("Error").Descendant().OfType<MaterialIcon>())
            {
                Setters =
                {
                    new Setter(MaterialIcon.KindProperty, (MaterialIconKind)1882),
                    new Setter(Layoutable.MarginProperty, new Thickness(5.0, 0.0, 5.0, 0.0)),
                    new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("ErrorColor")),
                    new Setter(Layoutable.WidthProperty, 32.0),
                    new Setter(Layoutable.HeightProperty, 32.0)
                }
            });

            // Unlike the other three statuses, Info sets no foreground, so its icon keeps whatever
            // foreground it would otherwise get from its surroundings.
            rootInstance.Add(new Style(x => x.OfType<NotificationCard>().Descendant().OfType<StackPanel>().Class("Info").Descendant().OfType<MaterialIcon>())
            {
                Setters =
                {
                    new Setter(MaterialIcon.KindProperty, (MaterialIconKind)3982),
                    new Setter(Layoutable.MarginProperty, new Thickness(5.0, 0.0, 5.0, 0.0)),
                    new Setter(Layoutable.WidthProperty, 32.0),
                    new Setter(Layoutable.HeightProperty, 32.0)
                }
            });

            // Setters in one style target distinct properties here, so listing Foreground before
            // Margin has the same effect as the order used by the other statuses.
            rootInstance.Add(new Style(x => x.OfType<NotificationCard>().Descendant().OfType<StackPanel>().Class("Warning").Descendant().OfType<MaterialIcon>())
            {
                Setters =
                {
                    new Setter(MaterialIcon.KindProperty, (MaterialIconKind)188),
                    new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("WarningColor")),
                    new Setter(Layoutable.MarginProperty, new Thickness(5.0, 0.0, 5.0, 0.0)),
                    new Setter(Layoutable.WidthProperty, 32.0),
                    new Setter(Layoutable.HeightProperty, 32.0)
                }
            });
        }

        /// <summary>
        /// Convenience wrapper that gives the caller a fresh, independent collection on each call
        /// instead of filling an existing one.
        /// </summary>
        public static Styles BuildNotificationStyles(IServiceProvider serviceProvider)
        {
            Styles rootInstance = new Styles();
            PopulateNotificationStyles(serviceProvider, rootInstance);
            return rootInstance;
        }

        // Styles/ControlStyles/AutoCompleteBox.axaml
        public static void PopulateAutoCompleteBoxStyles(IServiceProvider serviceProvider, Styles rootInstance)
        {
            // Picks the font size once, when the styles are built. The Android check comes first,
            // then iOS. On those platforms ProvideValue resolves the static resource immediately,
            // so later changes to that resource do not reach the setter. On any other platform the
            // DynamicResourceExtension object itself becomes the setter value, so "BaseFontSize"
            // stays tracked live.
            object fontSize;
            if (OnPlatformExtension.ShouldProvideOption("ANDROID"))
            {
                fontSize = new StaticResourceExtension("AndroidBaseFontSize").ProvideValue(serviceProvider);
            }
            else if (OnPlatformExtension.ShouldProvideOption("IOS"))
            {
                fontSize = new StaticResourceExtension("IosBaseFontSize").ProvideValue(serviceProvider);
            }
            else
            {
                fontSize = new DynamicResourceExtension("BaseFontSize");
            }

            // Server boxes get a 22-unit top margin and stretch horizontally within the themed
            // width. The background gradient runs left to right, because both points sit at
            // relative y 0 and x goes from 0 to 1, so it spans the control's full width at any
            // size.
            rootInstance.Add(new Style(x => x.OfType<AutoCompleteBox>().Class("Server"))
            {
                Setters =
                {
                    new Setter(Layoutable.MarginProperty, new Thickness(0.0, 22.0, 0.0, 0.0)),
                    new Setter(TemplatedControl.BackgroundProperty, new LinearGradientBrush
                    {
                        StartPoint = new RelativePoint(0.0, 0.0, RelativeUnit.Relative),
                        EndPoint = new RelativePoint(1.0, 0.0, RelativeUnit.Relative),
                        GradientStops =
                        {
                            new GradientStop { Color = Color.FromUInt32(4281812572u), Offset = 0.0 },
                            new GradientStop { Color = Color.FromUInt32(4281483604u), Offset = 1.0 }
                        }
                    }),
                    new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("ForegroundColor")),
                    new Setter(Layoutable.WidthProperty, new DynamicResourceExtension("ThemeWidth")),
                    new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch),
                    new Setter(TemplatedControl.FontSizeProperty, fontSize)
                }
            });

            // Reaches through the AutoCompleteBox template to its inner TextBox named PART_TextBox
            // and swaps that text box's own template. DeferredTransformationFactoryV2 captures
            // serviceProvider and calls ServerTextBoxTemplate.Build when the template is applied,
            // so each text box gets its own control tree rather than a shared one.
            rootInstance.Add(new Style(x => x.OfType<AutoCompleteBox>().Class("Server").Template().OfType<TextBox>().Name("PART_TextBox"))
            {
                Setters =
                {
                    new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch),
                    new Setter(TextBox.TextAlignmentProperty, TextAlignment.Center),
                    new Setter(TemplatedControl.TemplateProperty, new ControlTemplate
                    {
                        Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(ServerTextBoxTemplate.Build, serviceProvider)
                    })
                }
            });

            // Independent of the Server class, so a box can combine both classes. It only sets the
            // input content type hint to Url for the platform's text input handling.
            rootInstance.Add(new Style(x => x.OfType<AutoCompleteBox>().Class("UrlKeyboard"))
            {
                Setters =
                {
                    new Setter(TextInputOptions.ContentTypeProperty, TextInputContentType.Url)
                }
            });
        }

        public static Styles BuildAutoCompleteBoxStyles(IServiceProvider serviceProvider)
        {
            Styles rootInstance = new Styles();
            PopulateAutoCompleteBoxStyles(serviceProvider, rootInstance);
            return rootInstance;
        }

        // Styles/ControlStyles/Popup.axaml
        public static void PopulatePopupStyles(IServiceProvider serviceProvider, Styles rootInstance)
        {
            // Gives any Border classed "PopupFill" a uniform 1-unit outline and 5-unit rounded
            // corners. Both the fill and the outline brush are dynamic resources, so they follow
            // theme changes.
            rootInstance.Add(new Style(x => x.OfType<Border>().Class("PopupFill"))
            {
                Setters =
                {
                    new Setter(Border.BackgroundProperty, new DynamicResourceExtension("FlyoutBackgroundColor")),
                    new Setter(Border.BorderThicknessProperty, new Thickness(1.0, 1.0, 1.0, 1.0)),
                    new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("FlyoutForegroundColor")),
                    new Setter(Border.CornerRadiusProperty, new CornerRadius(5.0, 5.0, 5.0, 5.0))
                }
            });
        }

        /// <summary>
        /// Same create-populate-return pattern as the other Build methods. serviceProvider is
        /// passed through even though the popup styles never read it.
        /// </summary>
        public static Styles BuildPopupStyles(IServiceProvider serviceProvider)
        {
            Styles rootInstance = new Styles();
            PopulatePopupStyles(serviceProvider, rootInstance);
            return rootInstance;
        }
    }
}
