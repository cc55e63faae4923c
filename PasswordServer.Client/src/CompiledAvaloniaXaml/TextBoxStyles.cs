/*
 * Builds the visual tree for a text box template in code. An outer Border holds a three-column
 * Grid: optional left content, a scrolling text area, and optional right content. Most layout and
 * text properties come from the templated TextBox through template bindings, while colors and the
 * corner radius come from resources looked up by key. The text area stacks a watermark and the
 * text presenter in one grid cell. Both the watermark and that cell take their height from the
 * presenter's bounds, found by name in the scope Build registers into.
 */
#nullable enable
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace CompiledAvaloniaXaml {
    public partial class TextBoxStyles {
        private class TextBoxStyleClosure {
            /// <summary>
            /// The provider may be null. In that case a fresh NameScope is used and no root Styles
            /// is found, so the converter lookup falls back to application resources alone. The
            /// returned object is the root Border.
            /// </summary>
            public static object Build(IServiceProvider provider) {
                INameScope nameScope = provider?.GetService(typeof(INameScope)) as INameScope ?? new NameScope();
                Styles? styles = (provider?.GetService(typeof(IRootObjectProvider)) as IRootObjectProvider)?.RootObject as Styles;
                // Resolved once per Build call and shared by both visibility bindings; if the key
                // is found nowhere, or its value is not a converter, those bindings run with a
                // null converter.
                IValueConverter? isNotNullConverter = FindConverter(styles, "IsNotNullConverter");

                var root = new Border();
                BindResource(root, Border.CornerRadiusProperty, "ThemeCornerRadius");
                root.Bind(Border.BackgroundProperty, FromTemplate(TemplatedControl.BackgroundProperty));
                root.Bind(Layoutable.HeightProperty, FromTemplate(Layoutable.HeightProperty));
                root.Bind(Layoutable.HorizontalAlignmentProperty, FromTemplate(Layoutable.HorizontalAlignmentProperty));
                root.Bind(Layoutable.MarginProperty, FromTemplate(Layoutable.MarginProperty));
                root.Bind(Decorator.PaddingProperty, FromTemplate(TemplatedControl.PaddingProperty));
                root.Bind(Layoutable.WidthProperty, FromTemplate(Layoutable.WidthProperty));

                var grid = new Grid();
                root.Child = grid;
                // The outer columns size to their content and the middle one takes the remaining
                // width, so the text area stretches between the left and right content.
                grid.ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto");

                var leftPresenter = new ContentPresenter();
                grid.Children.Add(leftPresenter);
                leftPresenter.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
                leftPresenter.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left, BindingPriority.Template);
                leftPresenter.SetValue(Layoutable.MarginProperty, new Thickness(0), BindingPriority.Template);
                // Hidden when InnerLeftContent is null, so the Auto column holds nothing visible
                // when there is no left content.
                leftPresenter.Bind(Visual.IsVisibleProperty, FromTemplate(TextBox.InnerLeftContentProperty, isNotNullConverter));
                leftPresenter.Bind(ContentPresenter.ContentProperty, FromTemplate(TextBox.InnerLeftContentProperty));

                var scrollViewer = new ScrollViewer();
                grid.Children.Add(scrollViewer);
                scrollViewer.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
                scrollViewer.Bind(Layoutable.HorizontalAlignmentProperty, FromTemplate(TextBox.HorizontalContentAlignmentProperty));
                scrollViewer.Bind(ScrollViewer.HorizontalScrollBarVisibilityProperty, FromTemplate(ScrollViewer.HorizontalScrollBarVisibilityProperty));
                scrollViewer.Bind(ScrollViewer.VerticalScrollBarVisibilityProperty, FromTemplate(ScrollViewer.VerticalScrollBarVisibilityProperty));

                var textGrid = new Grid();
                scrollViewer.Content = textGrid;
                textGrid.ColumnDefinitions = new ColumnDefinitions("Auto");
                textGrid.RowDefinitions = new RowDefinitions("Auto");
                // The binding finds PART_TextPresenter by element name when it is applied, so the
                // presenter must stay registered under that exact name in this scope even though
                // it is created later.
                textGrid.Bind(Layoutable.HeightProperty, TextPresenterHeight(nameScope));

                var watermark = new TextBlock();
                textGrid.Children.Add(watermark);
                watermark.Name = "PART_Watermark";
                // The part name and the registered name must match, because the name scope lookup
                // uses the registered string.
                nameScope.Register("PART_Watermark", watermark);
                watermark.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
                watermark.SetValue(Grid.RowProperty, 0, BindingPriority.Template);
                watermark.Bind(TextBlock.TextProperty, FromTemplate(TextBox.WatermarkProperty));
                BindResource(watermark, TextBlock.ForegroundProperty, "ForegroundColor");
                watermark.Bind(TextBlock.FontSizeProperty, FromTemplate(TemplatedControl.FontSizeProperty));
                watermark.Bind(TextBlock.FontFamilyProperty, FromTemplate(TemplatedControl.FontFamilyProperty));
                watermark.SetValue(Visual.OpacityProperty, 0.7, BindingPriority.Template);
                // The left margin of 10 equals the text presenter's left margin, so the watermark
                // starts where typed text starts.
                watermark.SetValue(Layoutable.MarginProperty, new Thickness(10, 0, 0, -5), BindingPriority.Template);
                watermark.SetValue(TextBlock.PaddingProperty, new Thickness(0), BindingPriority.Template);
                watermark.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                watermark.Bind(Layoutable.HeightProperty, TextPresenterHeight(nameScope));
                // Shown only while Text is null or empty, so it disappears on the first typed
                // character and the presenter in the same cell takes over.
                watermark.Bind(Visual.IsVisibleProperty, FromTemplate(TextBox.TextProperty, StringConverters.IsNullOrEmpty));

                var textPresenter = new TextPresenter();
                // Added after the watermark, so it sits later in the same cell's child order.
                textGrid.Children.Add(textPresenter);
                textPresenter.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
                textPresenter.SetValue(Grid.RowProperty, 0, BindingPriority.Template);
                textPresenter.Name = "PART_TextPresenter";
                nameScope.Register("PART_TextPresenter", textPresenter);
                // A Color resource under this key is wrapped into a solid brush by BindResource
                // before it reaches the Background property.
                BindResource(textPresenter, TextPresenter.BackgroundProperty, "TextInputBackgroundColor");
                textPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                textPresenter.SetValue(Layoutable.MarginProperty, new Thickness(10, 5, 0, 5), BindingPriority.Template);
                textPresenter.Bind(TextPresenter.PasswordCharProperty, FromTemplate(TextBox.PasswordCharProperty));
                textPresenter.Bind(TextPresenter.RevealPasswordProperty, FromTemplate(TextBox.RevealPasswordProperty));
                textPresenter.Bind(TextPresenter.CaretBrushProperty, FromTemplate(TextBox.CaretBrushProperty));
                textPresenter.Bind(TextPresenter.CaretIndexProperty, FromTemplate(TextBox.CaretIndexProperty));
                textPresenter.Bind(TextPresenter.SelectionBrushProperty, FromTemplate(TextBox.SelectionBrushProperty));
                textPresenter.Bind(TextPresenter.SelectionStartProperty, FromTemplate(TextBox.SelectionStartProperty));
                textPresenter.Bind(TextPresenter.SelectionEndProperty, FromTemplate(TextBox.SelectionEndProperty));
                textPresenter.Bind(InputElement.CursorProperty, FromTemplate(InputElement.CursorProperty));
                // This is the only binding set to TwoWay, so edits made in the presenter flow back
                // to TextBox.Text; the bindings above use their default mode.
                textPresenter.Bind(TextPresenter.TextProperty, FromTemplate(TextBox.TextProperty, null, BindingMode.TwoWay));

                var rightBorder = new Border();
                grid.Children.Add(rightBorder);
                rightBorder.SetValue(Grid.ColumnProperty, 2, BindingPriority.Template);
                rightBorder.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);
                rightBorder.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch, BindingPriority.Template);
                // Only the top-right and bottom-right corners are rounded, by 5, which matches the
                // right end of the field.
                rightBorder.SetValue(Border.CornerRadiusProperty, new CornerRadius(0, 5, 5, 0), BindingPriority.Template);
                // Uses the same converter as the left side, so the whole right column hides when
                // InnerRightContent is null.
                rightBorder.Bind(Visual.IsVisibleProperty, FromTemplate(TextBox.InnerRightContentProperty, isNotNullConverter));

                var rightPresenter = new ContentPresenter();
                rightBorder.Child = rightPresenter;
                rightPresenter.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right, BindingPriority.Template);
                rightPresenter.SetValue(ContentPresenter.PaddingProperty, new Thickness(5), BindingPriority.Template);
                rightPresenter.Bind(ContentPresenter.ContentProperty, FromTemplate(TextBox.InnerRightContentProperty));

                return root;
            }

            /// <summary>
            /// With the defaults, the value passes through unconverted and uses the property's
            /// default binding mode.
            /// </summary>
            private static BindingBase FromTemplate(AvaloniaProperty property, IValueConverter? converter = null, BindingMode mode = BindingMode.Default) {
                return new TemplateBinding(property) { Converter = converter, Mode = mode };
            }

            private static BindingBase TextPresenterHeight(INameScope nameScope) {
                // The element is found in the template's name scope when the binding is applied.
                return new Binding("Bounds.Height") {
                    ElementName = "PART_TextPresenter"
                };
            }

            /// <summary>
            /// The value is bound at Template priority, so a local value set on the element
            /// overrides it. Because the binding is an observable, the property updates whenever
            /// the resource under this key changes. Brush properties are the only ones given a
            /// converter. For example, a resource holding a Color becomes an
            /// ImmutableSolidColorBrush, while a resource that is already a brush passes through
            /// unchanged. A CornerRadius property gets no converter.
            /// </summary>
            private static void BindResource<T>(StyledElement element, StyledProperty<T> property, string key) {
                Func<object?, object?>? converter = null;
                if (typeof(T) == typeof(IBrush)) {
                    converter = value => value is Color color ? new ImmutableSolidColorBrush(color) : value;
                }
                element.Bind(property, element.GetResourceObservable(key, converter), BindingPriority.Template);
            }

            /// <summary>
            /// The root Styles is searched first with no theme variant, then the current
            /// application. The result is null when the key is absent in both places, when there is
            /// no application, or when the found value is not an IValueConverter.
            /// </summary>
            private static IValueConverter? FindConverter(Styles? styles, string key) {
                if (styles != null && styles.TryGetResource(key, null, out object? value)) {
                    return value as IValueConverter;
                }
                return Application.Current?.FindResource(key) as IValueConverter;
            }
        }
    }
}
