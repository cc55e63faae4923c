/*
 * Builds the visual tree of a text box template. An outer Border with the class Underline wraps an
 * inner themed Border, which holds a three-column Grid: optional left content, a scrolling text
 * area, and optional right content. Build creates each element inside a BeginInit/EndInit pair and
 * pushes it on the context's parent stack while its properties and bindings are set, then pops it,
 * so the stack always mirrors the current nesting depth. Theme values come from dynamic resources
 * resolved through the context, and most behaviour comes from template bindings to the templated
 * TextBox. In the text area a watermark and the text presenter share one grid cell, and that
 * cell's height follows the presenter's measured height.
 */
namespace CompiledAvaloniaXaml
{
    public partial class CompiledStyles
    {
        /// <summary>
        /// Holds only the static Build method and no fields, so every call returns a new,
        /// independent element tree.
        /// </summary>
        private class TextBoxTemplate
        {
            /// <summary>
            /// The service provider may be null; in that case no root object is taken from it and
            /// only the context's own services are used. The result is the root Border, typed as
            /// object.
            /// </summary>
            public static global::System.Object Build(global::System.IServiceProvider serviceProvider)
            {
                // The context carries the namespace info and the resource URI, and it owns the
                // name scope where the PART_ elements are registered further down.
                XamlIlContext.Context<global::Avalonia.Styling.Styles> context = new XamlIlContext.Context<global::Avalonia.Styling.Styles>(serviceProvider, new object[] { TextBoxNamespaceInfo.Singleton }, "avares://PasswordServer.Client/Styles/ControlStyles/TextBox.axaml");
                object rootProvider;
                // The root object is cast directly to Styles, so a provider whose root is some
                // other type throws InvalidCastException here instead of being ignored.
                if (serviceProvider != null && ((rootProvider = serviceProvider.GetService(typeof(global::Avalonia.Markup.Xaml.IRootObjectProvider))) != null))
                    context.RootObject = (global::Avalonia.Styling.Styles)((global::Avalonia.Markup.Xaml.IRootObjectProvider)rootProvider).RootObject;

                // The root Border is recorded as the intermediate root and is the first parent
                // pushed. It is also the last element popped and ended, after all of its
                // descendants.
                context.IntermediateRoot = new global::Avalonia.Controls.Border();
                var root = (global::Avalonia.Controls.Border)context.IntermediateRoot;
                ((global::System.ComponentModel.ISupportInitialize)root).BeginInit();
                // Every PushParent in this method has a matching PopParent. Markup extensions that
                // run while an element is on top of the stack see that element as their target.
                context.PushParent(root);
                ((global::Avalonia.StyledElement)root).Classes.Add(@"Underline");

                var innerBorder = new global::Avalonia.Controls.Border();
                ((global::System.ComponentModel.ISupportInitialize)innerBorder).BeginInit();
                ((global::Avalonia.Controls.Decorator)root).Child = innerBorder;
                context.PushParent(innerBorder);
                // Each dynamic resource follows the same three steps: set ProvideTargetProperty,
                // call ProvideValue, then clear it. The extension uses the target property to
                // shape the binding it returns. Clearing it keeps a stale target from leaking into
                // the next extension.
                var cornerRadiusResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(@"ThemeCornerRadius");
                context.ProvideTargetProperty = global::Avalonia.Controls.Border.CornerRadiusProperty;
                var cornerRadiusBinding = cornerRadiusResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                innerBorder.Bind(global::Avalonia.Controls.Border.CornerRadiusProperty, cornerRadiusBinding);
                var backgroundResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(@"TextEntryBackgroundBrush");
                context.ProvideTargetProperty = global::Avalonia.Controls.Border.BackgroundProperty;
                var backgroundBinding = backgroundResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                innerBorder.Bind(global::Avalonia.Controls.Border.BackgroundProperty, backgroundBinding);
                // Values set at Template priority, as here, are still outranked by local values
                // and animations on the same element.
                innerBorder.SetValue(global::Avalonia.Controls.Decorator.PaddingProperty, new global::Avalonia.Thickness(0.0, 0.0, 0.0, 0.0), global::Avalonia.Data.BindingPriority.Template);

                var layoutGrid = new global::Avalonia.Controls.Grid();
                ((global::System.ComponentModel.ISupportInitialize)layoutGrid).BeginInit();
                ((global::Avalonia.Controls.Decorator)innerBorder).Child = layoutGrid;
                context.PushParent(layoutGrid);
                // The columns are Auto, 1*, Auto: the outer columns fit their content and the
                // middle one takes the rest. For example, in a 300-wide grid with left content 30
                // wide (plus its 20 left margin, so 50) and right content 60 wide, the text area
                // gets 190.
                var layoutColumns = new global::Avalonia.Controls.ColumnDefinitions();
                layoutColumns.Capacity = 3;
                layoutColumns.Add(new global::Avalonia.Controls.ColumnDefinition(global::Avalonia.Controls.GridLength.Auto));
                layoutColumns.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(1d, global::Avalonia.Controls.GridUnitType.Star)));
                layoutColumns.Add(new global::Avalonia.Controls.ColumnDefinition(global::Avalonia.Controls.GridLength.Auto));
                layoutGrid.ColumnDefinitions = layoutColumns;

                var leftPresenter = new global::Avalonia.Controls.Presenters.ContentPresenter();
                ((global::System.ComponentModel.ISupportInitialize)leftPresenter).BeginInit();
                layoutGrid.Children.Add(leftPresenter);
                context.PushParent(leftPresenter);
                // The left presenter sits in column 0, aligned left, 20 units in from the edge.
                leftPresenter.SetValue(global::Avalonia.Controls.Grid.ColumnProperty, 0, global::Avalonia.Data.BindingPriority.Template);
                leftPresenter.SetValue(global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, global::Avalonia.Layout.HorizontalAlignment.Left, global::Avalonia.Data.BindingPriority.Template);
                leftPresenter.SetValue(global::Avalonia.Layout.Layoutable.MarginProperty, new global::Avalonia.Thickness(20.0, 0.0, 0.0, 0.0), global::Avalonia.Data.BindingPriority.Template);
                // Visibility reads InnerLeftContent through the resource named IsNotNullConverter.
                // Content is bound separately below with a second, converter-free binding to the
                // same property.
                var leftVisibilityBinding = new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.TextBox.InnerLeftContentProperty);
                // The binding is pushed as the parent so the static resource lookup below has it
                // as its target object. It is popped before the binding is applied to the
                // presenter.
                context.PushParent(leftVisibilityBinding);
                var leftConverterResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension(@"IsNotNullConverter");
                // Setting the target property to the converter property tells the static resource
                // lookup that it is filling the binding's Converter.
                context.ProvideTargetProperty = XamlIlHelpers.TemplateBindingConverterPropertyInfo();
                var leftConverter = leftConverterResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                // A direct cast: a resource under that key that is not an IValueConverter throws
                // here.
                leftVisibilityBinding.Converter = (global::Avalonia.Data.Converters.IValueConverter)leftConverter;
                context.PopParent();
                leftPresenter.Bind(global::Avalonia.Visual.IsVisibleProperty, leftVisibilityBinding.ProvideValue());
                leftPresenter.Bind(global::Avalonia.Controls.Presenters.ContentPresenter.ContentProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.TextBox.InnerLeftContentProperty).ProvideValue());
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)leftPresenter).EndInit();

                // The scroll viewer fills the 1* middle column and holds the watermark and the
                // text presenter.
                var scrollViewer = new global::Avalonia.Controls.ScrollViewer();
                ((global::System.ComponentModel.ISupportInitialize)scrollViewer).BeginInit();
                layoutGrid.Children.Add(scrollViewer);
                context.PushParent(scrollViewer);
                scrollViewer.SetValue(global::Avalonia.Controls.Grid.ColumnProperty, 1, global::Avalonia.Data.BindingPriority.Template);
                // Horizontal alignment follows the TextBox's HorizontalContentAlignment. The two
                // scroll bar visibility bindings read the ScrollViewer attached properties set on
                // the TextBox.
                scrollViewer.Bind(global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.TextBox.HorizontalContentAlignmentProperty).ProvideValue());
                scrollViewer.Bind(global::Avalonia.Controls.ScrollViewer.HorizontalScrollBarVisibilityProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.ScrollViewer.HorizontalScrollBarVisibilityProperty).ProvideValue());
                scrollViewer.Bind(global::Avalonia.Controls.ScrollViewer.VerticalScrollBarVisibilityProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.ScrollViewer.VerticalScrollBarVisibilityProperty).ProvideValue());

                var contentGrid = new global::Avalonia.Controls.Grid();
                ((global::System.ComponentModel.ISupportInitialize)contentGrid).BeginInit();
                ((global::Avalonia.Controls.ContentControl)scrollViewer).Content = contentGrid;
                context.PushParent(contentGrid);
                // There is one Auto column and one Auto row, so the watermark and the text
                // presenter overlap in the same cell. Later children draw on top of earlier ones.
                var contentColumns = new global::Avalonia.Controls.ColumnDefinitions();
                contentColumns.Capacity = 1;
                contentColumns.Add(new global::Avalonia.Controls.ColumnDefinition(global::Avalonia.Controls.GridLength.Auto));
                contentGrid.ColumnDefinitions = contentColumns;
                var contentRows = new global::Avalonia.Controls.RowDefinitions();
                contentRows.Capacity = 1;
                contentRows.Add(new global::Avalonia.Controls.RowDefinition(global::Avalonia.Controls.GridLength.Auto));
                contentGrid.RowDefinitions = contentRows;
                // The path goes from the element named PART_TextPresenter to its Bounds and then
                // to Bounds.Height. The presenter is created and registered further down, so it is
                // found by name rather than by reference. For example, if the presenter's bounds
                // are 24 high, the grid height becomes 24.
                var heightBinding = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(
                    new global::Avalonia.Data.CompiledBindingPathBuilder()
                        .ElementName(context.AvaloniaNameScope, "PART_TextPresenter")
                        .Property((global::Avalonia.Data.Core.IPropertyInfo)global::Avalonia.Visual.BoundsProperty, global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                        .Property(XamlIlHelpers.RectHeightPropertyInfo(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                        .Build());
                // The target is HeightProperty so the compiled binding is produced for a
                // double-valued height.
                context.ProvideTargetProperty = global::Avalonia.Layout.Layoutable.HeightProperty;
                var providedHeightBinding = heightBinding.ProvideValue(context);
                context.ProvideTargetProperty = null;
                contentGrid.Bind(global::Avalonia.Layout.Layoutable.HeightProperty, providedHeightBinding);

                // The watermark shows the TextBox's Watermark text behind the typed text.
                var watermark = new global::Avalonia.Controls.TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)watermark).BeginInit();
                contentGrid.Children.Add(watermark);
                context.PushParent(watermark);
                ((global::Avalonia.StyledElement)watermark).Name = "PART_Watermark";
                // Registered so that template code can find it by the name PART_Watermark.
                context.AvaloniaNameScope.Register("PART_Watermark", watermark);
                watermark.SetValue(global::Avalonia.Controls.Grid.ColumnProperty, 0, global::Avalonia.Data.BindingPriority.Template);
                watermark.Bind(global::Avalonia.Controls.TextBlock.TextProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.TextBox.WatermarkProperty).ProvideValue());
                var foregroundResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(@"ForegroundColor");
                context.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.ForegroundProperty;
                var foregroundBinding = foregroundResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                watermark.Bind(global::Avalonia.Controls.TextBlock.ForegroundProperty, foregroundBinding);
                // The watermark uses the ForegroundColor resource at 0.7 opacity. It sits 10 units
                // from the left, with a bottom margin of -5, and is centred vertically in the
                // shared cell.
                watermark.SetValue(global::Avalonia.Visual.OpacityProperty, 0.7, global::Avalonia.Data.BindingPriority.Template);
                watermark.SetValue(global::Avalonia.Layout.Layoutable.MarginProperty, new global::Avalonia.Thickness(10.0, 0.0, 0.0, -5.0), global::Avalonia.Data.BindingPriority.Template);
                watermark.SetValue(global::Avalonia.Controls.TextBlock.PaddingProperty, new global::Avalonia.Thickness(0.0, 0.0, 0.0, 0.0), global::Avalonia.Data.BindingPriority.Template);
                watermark.SetValue(global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty, global::Avalonia.Layout.VerticalAlignment.Center, global::Avalonia.Data.BindingPriority.Template);
                // StringConverters.IsNullOrEmpty shows the watermark only while Text is empty. For
                // example, Text "" or null makes it visible, and Text "abc" hides it.
                watermark.Bind(global::Avalonia.Visual.IsVisibleProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.TextBox.TextProperty) { Converter = global::Avalonia.Data.Converters.StringConverters.IsNullOrEmpty }.ProvideValue());
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)watermark).EndInit();

                // The text presenter draws the text, caret and selection, and it is registered
                // under PART_TextPresenter. The height binding above resolves against this
                // element.
                var textPresenter = new global::Avalonia.Controls.Presenters.TextPresenter();
                ((global::System.ComponentModel.ISupportInitialize)textPresenter).BeginInit();
                contentGrid.Children.Add(textPresenter);
                context.PushParent(textPresenter);
                textPresenter.SetValue(global::Avalonia.Controls.Grid.ColumnProperty, 0, global::Avalonia.Data.BindingPriority.Template);
                ((global::Avalonia.StyledElement)textPresenter).Name = "PART_TextPresenter";
                context.AvaloniaNameScope.Register("PART_TextPresenter", textPresenter);
                var textBackgroundResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(@"TextInputBackgroundColor");
                context.ProvideTargetProperty = global::Avalonia.Controls.Presenters.TextPresenter.BackgroundProperty;
                var textBackgroundBinding = textBackgroundResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                textPresenter.Bind(global::Avalonia.Controls.Presenters.TextPresenter.BackgroundProperty, textBackgroundBinding);
                // Bottom alignment with a 5-unit top and bottom margin keeps the typed text below
                // the centred watermark line.
                textPresenter.SetValue(global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty, global::Avalonia.Layout.VerticalAlignment.Bottom, global::Avalonia.Data.BindingPriority.Template);
                textPresenter.SetValue(global::Avalonia.Layout.Layoutable.MarginProperty, new global::Avalonia.Thickness(10.0, 5.0, 0.0, 5.0), global::Avalonia.Data.BindingPriority.Template);
                // PasswordChar and RevealPassword pass straight through from the TextBox, so
                // masking is decided by the TextBox's own values.
                textPresenter.Bind(global::Avalonia.Controls.Presenters.TextPresenter.PasswordCharProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.TextBox.PasswordCharProperty).ProvideValue());
                textPresenter.Bind(global::Avalonia.Controls.Presenters.TextPresenter.RevealPasswordProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.TextBox.RevealPasswordProperty).ProvideValue());
                textPresenter.Bind(global::Avalonia.Controls.Presenters.TextPresenter.CaretBrushProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.TextBox.CaretBrushProperty).ProvideValue());
                // Caret index and the selection start and end mirror the TextBox, so the presenter
                // draws the caret and the selection range the TextBox holds.
                textPresenter.Bind(global::Avalonia.Controls.Presenters.TextPresenter.CaretIndexProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.TextBox.CaretIndexProperty).ProvideValue());
                var selectionBrushResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(@"SelectionBrush");
                context.ProvideTargetProperty = global::Avalonia.Controls.Presenters.TextPresenter.SelectionBrushProperty;
                var selectionBrushBinding = selectionBrushResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                textPresenter.Bind(global::Avalonia.Controls.Presenters.TextPresenter.SelectionBrushProperty, selectionBrushBinding);
                textPresenter.Bind(global::Avalonia.Controls.Presenters.TextPresenter.SelectionStartProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.TextBox.SelectionStartProperty).ProvideValue());
                textPresenter.Bind(global::Avalonia.Controls.Presenters.TextPresenter.SelectionEndProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.TextBox.SelectionEndProperty).ProvideValue());
                textPresenter.Bind(global::Avalonia.Input.InputElement.CursorProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Input.InputElement.CursorProperty).ProvideValue());
                // Text is the only TwoWay binding here, so text changed in the presenter flows
                // back to TextBox.Text. All the other template bindings flow one way, from the
                // TextBox.
                textPresenter.Bind(global::Avalonia.Controls.Presenters.TextPresenter.TextProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.TextBox.TextProperty) { Mode = global::Avalonia.Data.BindingMode.TwoWay }.ProvideValue());
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)textPresenter).EndInit();

                // Closes the content grid and then the scroll viewer, in reverse order of opening.
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)contentGrid).EndInit();
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)scrollViewer).EndInit();

                // The right border fills column 2. Its CornerRadius(0, 5, 5, 0) rounds only the
                // top-right and bottom-right corners.
                var rightBorder = new global::Avalonia.Controls.Border();
                ((global::System.ComponentModel.ISupportInitialize)rightBorder).BeginInit();
                layoutGrid.Children.Add(rightBorder);
                context.PushParent(rightBorder);
                rightBorder.SetValue(global::Avalonia.Controls.Grid.ColumnProperty, 2, global::Avalonia.Data.BindingPriority.Template);
                rightBorder.SetValue(global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, global::Avalonia.Layout.HorizontalAlignment.Stretch, global::Avalonia.Data.BindingPriority.Template);
                rightBorder.SetValue(global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty, global::Avalonia.Layout.VerticalAlignment.Stretch, global::Avalonia.Data.BindingPriority.Template);
                rightBorder.SetValue(global::Avalonia.Controls.Border.CornerRadiusProperty, new global::Avalonia.CornerRadius(0.0, 5.0, 5.0, 0.0), global::Avalonia.Data.BindingPriority.Template);
                // The right border gets the same visibility pattern as the left presenter, driven
                // by InnerRightContent through the IsNotNullConverter resource. Here the whole
                // border is shown or hidden, not only the presenter.
                var rightVisibilityBinding = new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.TextBox.InnerRightContentProperty);
                context.PushParent(rightVisibilityBinding);
                var rightConverterResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension(@"IsNotNullConverter");
                context.ProvideTargetProperty = XamlIlHelpers.TemplateBindingConverterPropertyInfo();
                var rightConverter = rightConverterResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                rightVisibilityBinding.Converter = (global::Avalonia.Data.Converters.IValueConverter)rightConverter;
                context.PopParent();
                rightBorder.Bind(global::Avalonia.Visual.IsVisibleProperty, rightVisibilityBinding.ProvideValue());

                // The right presenter is never pushed as a parent, because it uses only template
                // bindings and no extensions that read the context. It aligns itself and its
                // content to the right.
                var rightPresenter = new global::Avalonia.Controls.Presenters.ContentPresenter();
                ((global::System.ComponentModel.ISupportInitialize)rightPresenter).BeginInit();
                ((global::Avalonia.Controls.Decorator)rightBorder).Child = rightPresenter;
                rightPresenter.SetValue(global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, global::Avalonia.Layout.HorizontalAlignment.Right, global::Avalonia.Data.BindingPriority.Template);
                rightPresenter.SetValue(global::Avalonia.Controls.Presenters.ContentPresenter.HorizontalContentAlignmentProperty, global::Avalonia.Layout.HorizontalAlignment.Right, global::Avalonia.Data.BindingPriority.Template);
                rightPresenter.Bind(global::Avalonia.Controls.Presenters.ContentPresenter.ContentProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.TextBox.InnerRightContentProperty).ProvideValue());
                ((global::System.ComponentModel.ISupportInitialize)rightPresenter).EndInit();
                // Pops the right border, then the layout grid, the inner border and the root, in
                // that order. This leaves the parent stack as it was before Build pushed anything.
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)rightBorder).EndInit();

                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)layoutGrid).EndInit();
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)innerBorder).EndInit();
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)root).EndInit();
                // The root is returned only after every EndInit has run, so the caller receives a
                // fully initialised tree.
                return root;
            }
        }
    }
}
