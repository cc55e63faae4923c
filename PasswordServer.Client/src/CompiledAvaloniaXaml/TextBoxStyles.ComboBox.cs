/*
 * Builds a combo box template's visual tree in code: a DataValidationErrors root around a
 * two-column grid that holds the backgrounds, the placeholder text, the selected-item content, a
 * drop-down glyph and a popup. Build takes a name scope from the service provider, or makes a new
 * one, and registers the named parts in it so the control and its styles can find them. Most
 * values come from template bindings to the owning ComboBox or from dynamic resources, so they
 * follow the control and the active theme. Grid children added later draw over earlier ones. The
 * popup holds a border, then a scroll viewer, then the items presenter.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;

namespace CompiledAvaloniaXaml
{
    public partial class TextBoxStyles
    {
        private class ComboBoxStyleFactory
        {
            /// <summary>
            /// Returns the root typed as object, so callers must cast it. A null provider, or one
            /// without an INameScope, gives a fresh NameScope that nothing outside this call can
            /// see.
            /// </summary>
            public static object Build(IServiceProvider serviceProvider)
            {
                var nameScope = serviceProvider?.GetService(typeof(INameScope)) as INameScope ?? new NameScope();

                // Sets the element's Name and registers it under the same string, so the element's
                // own name and the scope lookup agree; the names below must stay distinct within
                // one scope.
                void Register(StyledElement element, string name)
                {
                    element.Name = name;
                    nameScope.Register(name, element);
                }

                // The root shows the templated control's validation errors around the grid, which
                // becomes its content.
                var root = new DataValidationErrors();

                var grid = new Grid();
                var columns = new ColumnDefinitions();
                // Column 0 takes whatever width is left, and column 1 is a fixed 32 px. For
                // example, a 200 px wide control gives column 0 168 px and column 1 32 px.
                columns.Add(new ColumnDefinition(new GridLength(1d, GridUnitType.Star)));
                columns.Add(new ColumnDefinition(new GridLength(32d, GridUnitType.Pixel)));
                grid.ColumnDefinitions = columns;
                root.Content = grid;

                var background = new Border();
                Register(background, "Background");
                // Background spans both columns, and its 5 px left and right margin insets it, so
                // on a 200 px control the border is 190 px wide.
                background.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
                background.SetValue(Grid.ColumnSpanProperty, 2, BindingPriority.Template);
                background.SetValue(Layoutable.MarginProperty, new Thickness(5d, 0d, 5d, 0d), BindingPriority.Template);
                background.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
                background.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
                background.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
                background.Bind(Border.CornerRadiusProperty, new DynamicResourceExtension("ThemeCornerRadius"));
                background.Bind(Layoutable.MinWidthProperty, new DynamicResourceExtension("ComboBoxThemeMinWidth"));
                grid.Children.Add(background);

                // HighlightBackground uses the same column span and margin as Background so it
                // lies exactly over it. It takes its brushes from theme resources rather than from
                // the control, and it starts hidden at template priority.
                var highlightBackground = new Border();
                Register(highlightBackground, "HighlightBackground");
                highlightBackground.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
                highlightBackground.SetValue(Grid.ColumnSpanProperty, 2, BindingPriority.Template);
                highlightBackground.SetValue(Layoutable.MarginProperty, new Thickness(5d, 0d, 5d, 0d), BindingPriority.Template);
                highlightBackground.Bind(Border.BackgroundProperty, new DynamicResourceExtension("HoverHighlightBrush"));
                highlightBackground.Bind(Border.BorderBrushProperty, new DynamicResourceExtension("ComboBoxBackgroundBorderBrushUnfocused"));
                highlightBackground.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
                highlightBackground.Bind(Border.CornerRadiusProperty, new DynamicResourceExtension("ThemeCornerRadius"));
                highlightBackground.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
                grid.Children.Add(highlightBackground);

                var placeholderTextBlock = new TextBlock();
                Register(placeholderTextBlock, "PlaceholderTextBlock");
                placeholderTextBlock.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
                placeholderTextBlock.Bind(Layoutable.HorizontalAlignmentProperty, new TemplateBinding(ComboBox.HorizontalContentAlignmentProperty));
                placeholderTextBlock.Bind(Layoutable.VerticalAlignmentProperty, new TemplateBinding(ComboBox.VerticalContentAlignmentProperty));
                placeholderTextBlock.Bind(Layoutable.MarginProperty, new TemplateBinding(TemplatedControl.PaddingProperty));
                placeholderTextBlock.Bind(TextBlock.TextProperty, new TemplateBinding(ComboBox.PlaceholderTextProperty));
                placeholderTextBlock.Bind(TextBlock.ForegroundProperty, new TemplateBinding(ComboBox.PlaceholderForegroundProperty));
                // The IsNull converter makes the placeholder visible only while SelectionBoxItem
                // is null. Once an item is selected, the placeholder hides and ContentPresenter
                // shows the item in the same column.
                placeholderTextBlock.Bind(Visual.IsVisibleProperty, new TemplateBinding(ComboBox.SelectionBoxItemProperty) { Converter = ObjectConverters.IsNull });
                grid.Children.Add(placeholderTextBlock);

                // This part sits in column 0 with the same padding-derived margin as the
                // placeholder, so the selected item and the placeholder line up. It renders the
                // item through the control's ItemTemplate.
                var contentPresenter = new ContentControl();
                Register(contentPresenter, "ContentPresenter");
                contentPresenter.Bind(ContentControl.ContentProperty, new TemplateBinding(ComboBox.SelectionBoxItemProperty));
                contentPresenter.Bind(ContentControl.ContentTemplateProperty, new TemplateBinding(ItemsControl.ItemTemplateProperty));
                contentPresenter.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
                contentPresenter.Bind(Layoutable.MarginProperty, new TemplateBinding(TemplatedControl.PaddingProperty));
                contentPresenter.Bind(ContentControl.HorizontalContentAlignmentProperty, new TemplateBinding(ComboBox.HorizontalContentAlignmentProperty));
                contentPresenter.Bind(ContentControl.VerticalContentAlignmentProperty, new TemplateBinding(ComboBox.VerticalContentAlignmentProperty));
                grid.Children.Add(contentPresenter);

                var dropDownOverlay = new Border();
                Register(dropDownOverlay, "DropDownOverlay");
                dropDownOverlay.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
                // Column 1 is 32 px. A 30 px width plus the 1 px right margin places this fully
                // transparent overlay against the right edge. It also starts hidden.
                dropDownOverlay.SetValue(Border.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu), BindingPriority.Template);
                dropDownOverlay.SetValue(Layoutable.MarginProperty, new Thickness(0d, 1d, 1d, 1d), BindingPriority.Template);
                dropDownOverlay.SetValue(Layoutable.WidthProperty, 30d, BindingPriority.Template);
                dropDownOverlay.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
                dropDownOverlay.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right, BindingPriority.Template);
                grid.Children.Add(dropDownOverlay);

                var dropDownGlyph = new PathIcon();
                Register(dropDownGlyph, "DropDownGlyph");
                dropDownGlyph.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
                dropDownGlyph.SetValue(Layoutable.UseLayoutRoundingProperty, false, BindingPriority.Template);
                // Turning off hit testing lets pointer input pass through the glyph to the
                // control. Its size is fixed at 12 by 12, and it is held 10 px from the right edge
                // of column 1.
                dropDownGlyph.SetValue(InputElement.IsHitTestVisibleProperty, false, BindingPriority.Template);
                dropDownGlyph.SetValue(Layoutable.HeightProperty, 12d, BindingPriority.Template);
                dropDownGlyph.SetValue(Layoutable.WidthProperty, 12d, BindingPriority.Template);
                dropDownGlyph.SetValue(Layoutable.MarginProperty, new Thickness(0d, 0d, 10d, 0d), BindingPriority.Template);
                dropDownGlyph.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right, BindingPriority.Template);
                dropDownGlyph.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                dropDownGlyph.Bind(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("ForegroundColor"));
                dropDownGlyph.SetValue(PathIcon.DataProperty, Geometry.Parse("M1939 486L2029 576L1024 1581L19 576L109 486L1024 1401L1939 486Z"), BindingPriority.Template);
                grid.Children.Add(dropDownGlyph);

                var popup = new Popup();
                Register(popup, "PART_Popup");
                popup.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
                popup.SetValue(Popup.WindowManagerAddShadowHintProperty, false, BindingPriority.Template);
                // The two-way binding keeps IsOpen and the control's IsDropDownOpen in step.
                // Opening from the control shows the popup. A light-dismiss click outside closes
                // the popup and writes false back to IsDropDownOpen.
                popup.Bind(Popup.IsOpenProperty, new TemplateBinding(ComboBox.IsDropDownOpenProperty) { Mode = BindingMode.TwoWay });
                // MinWidth follows the templated control's laid-out width, so the list is never
                // narrower than the control. For example, a 200 px control gives a popup at least
                // 200 px wide.
                popup.Bind(Layoutable.MinWidthProperty, new Binding("Bounds.Width") { RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent) });
                popup.Bind(Layoutable.MaxHeightProperty, new TemplateBinding(ComboBox.MaxDropDownHeightProperty));
                // The popup is placed relative to the inset Background border, not the whole grid,
                // so it lines up with the visible box.
                popup.SetValue(Popup.PlacementTargetProperty, background, BindingPriority.Template);
                popup.SetValue(Popup.IsLightDismissEnabledProperty, true, BindingPriority.Template);
                popup.SetValue(Popup.InheritsTransformProperty, true, BindingPriority.Template);
                grid.Children.Add(popup);

                var popupBorder = new Border();
                Register(popupBorder, "PopupBorder");
                popupBorder.Bind(Border.BackgroundProperty, new DynamicResourceExtension("FlyoutBackgroundColor"));
                popupBorder.Bind(Border.BorderBrushProperty, new DynamicResourceExtension("ButtonBorderBrush"));
                // The popup border's thickness is fixed at 2 px on each side. Its brushes, padding
                // and corner radius come from theme resources.
                popupBorder.SetValue(Border.BorderThicknessProperty, new Thickness(2d, 2d, 2d, 2d), BindingPriority.Template);
                popupBorder.Bind(Decorator.PaddingProperty, new DynamicResourceExtension("ComboBoxDropdownBorderPadding"));
                popupBorder.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);
                popupBorder.Bind(Border.CornerRadiusProperty, new DynamicResourceExtension("OverlayCornerRadius"));
                popup.Child = popupBorder;

                var scrollViewer = new ScrollViewer();
                // These template bindings read the ScrollViewer properties set on the ComboBox, so
                // setting them there controls scrolling in the drop-down list.
                scrollViewer.Bind(ScrollViewer.HorizontalScrollBarVisibilityProperty, new TemplateBinding(ScrollViewer.HorizontalScrollBarVisibilityProperty));
                scrollViewer.Bind(ScrollViewer.VerticalScrollBarVisibilityProperty, new TemplateBinding(ScrollViewer.VerticalScrollBarVisibilityProperty));
                scrollViewer.Bind(ScrollViewer.IsDeferredScrollingEnabledProperty, new TemplateBinding(ScrollViewer.IsDeferredScrollingEnabledProperty));
                popupBorder.Child = scrollViewer;

                var itemsPresenter = new ItemsPresenter();
                // The PART_ prefix marks the parts the ComboBox looks up by name in its template.
                // The presenter lays out the items with the control's ItemsPanel.
                Register(itemsPresenter, "PART_ItemsPresenter");
                itemsPresenter.Bind(Layoutable.MarginProperty, new DynamicResourceExtension("ComboBoxDropdownContentMargin"));
                itemsPresenter.Bind(ItemsPresenter.ItemsPanelProperty, new TemplateBinding(ItemsControl.ItemsPanelProperty));
                scrollViewer.Content = itemsPresenter;

                // The root is returned with the whole tree attached. The named parts can be found
                // through the name scope.
                return root;
            }
        }
    }
}
