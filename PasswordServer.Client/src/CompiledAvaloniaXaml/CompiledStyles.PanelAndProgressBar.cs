/*
 * Builds two Avalonia style sets in code. One set is for WrapPanel and StackPanel containers that
 * carry the Editor or Detail class, and for the Border, StackPanel and input controls nested
 * inside them. The other is for ProgressBar controls that carry the Spinning or FadeIn class. Each
 * Populate method appends rules, in a fixed order, to a Styles collection the caller supplies,
 * working through a XamlIlContext that tracks a parent stack and a name scope. Each Build method
 * creates an empty Styles collection, fills it through the matching Populate method and returns
 * it. Every PushParent call below is matched by a PopParent before the name scope is completed.
 */
#pragma warning disable 1591

namespace CompiledAvaloniaXaml
{
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public partial class CompiledStyles
    {
        /// <summary>
        /// Appends five rules to target, in order: the containers themselves, underlines inside
        /// Editor wrap panels, the inner StackPanel, its framing Border, and the TextBox,
        /// NumericUpDown and ComboBox fields inside. Rules already in target are left in place.
        /// </summary>
        public static void PopulatePanelStyles(System.IServiceProvider serviceProvider, Avalonia.Styling.Styles target)
        {
            // The context carries the service provider, this style set's namespace info and its
            // resource URI. Markup extensions such as DynamicResourceExtension below receive it as
            // their service provider.
            XamlIlContext.Context<Avalonia.Styling.Styles> context = new XamlIlContext.Context<Avalonia.Styling.Styles>(serviceProvider, new object[]{PanelNamespaceInfo.Singleton}, "avares://PasswordServer.Client/Styles/ControlStyles/Panel.axaml");
            // RootObject and IntermediateRoot both point at the collection being filled, so
            // anything that asks the context for its root gets the caller's Styles rather than a
            // new object.
            context.RootObject = target;
            context.IntermediateRoot = target;
            Avalonia.Styling.Styles root = target;
            Avalonia.Styling.Styles rootStyles = root;
            // The root collection goes onto the parent stack first and stays there for the whole
            // method; the matching pop is the last PopParent before the name-scope step.
            context.PushParent(rootStyles);
            Avalonia.Styling.Styles styles = rootStyles;
            Avalonia.Styling.Styles panelStylesOwner = rootStyles;
            Avalonia.Styling.Style panelStyle = new Avalonia.Styling.Style();
            Avalonia.Styling.Style panelStyleBuilder = panelStyle;
            // The Or selector matches any of three containers: a WrapPanel with class Editor, a
            // WrapPanel with class Detail, or a StackPanel with class Detail. The same three roots
            // recur in every later selector of this method, so adding a container kind means
            // adding a branch to each of them.
            panelStyleBuilder.Selector = Avalonia.Styling.Selectors.Or((System.Collections.Generic.IReadOnlyList<Avalonia.Styling.Selector>)new System.Collections.Generic.List<Avalonia.Styling.Selector>(){Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.OfType((Avalonia.Styling.Selector)null, typeof(Avalonia.Controls.WrapPanel)), "Editor"), Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.OfType((Avalonia.Styling.Selector)null, typeof(Avalonia.Controls.WrapPanel)), "Detail"), Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.OfType((Avalonia.Styling.Selector)null, typeof(Avalonia.Controls.StackPanel)), "Detail")});
            ((Avalonia.Styling.StyleBase)panelStyleBuilder).Add((Avalonia.Styling.SetterBase)new Avalonia.Styling.Setter(){Property = Avalonia.Layout.Layoutable.MarginProperty, Value = new Avalonia.Thickness(0d, 0d, 0d, 0d)});
            ((Avalonia.Styling.StyleBase)panelStyleBuilder).Add((Avalonia.Styling.SetterBase)new Avalonia.Styling.Setter(){Property = Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, Value = Avalonia.Layout.HorizontalAlignment.Stretch});
            // Adding the style to the root collection is what makes it take effect; a Style built
            // but not added here would never be applied.
            panelStylesOwner.Add((Avalonia.Styling.IStyle)panelStyle);
            Avalonia.Styling.Styles underlineStylesOwner = styles;
            // Descendant matches a MaterialUnderline at any depth below a WrapPanel with class
            // Editor, and setting IsVisible to false hides it. Detail containers have no branch
            // here, so their underlines stay visible.
            Avalonia.Styling.Style underlineStyle = new Avalonia.Styling.Style(){Selector = Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Descendant(Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.OfType((Avalonia.Styling.Selector)null, typeof(Avalonia.Controls.WrapPanel)), "Editor")), typeof(Material.Styles.Controls.MaterialUnderline))};
            ((Avalonia.Styling.StyleBase)underlineStyle).Add((Avalonia.Styling.SetterBase)new Avalonia.Styling.Setter(){Property = Avalonia.Visual.IsVisibleProperty, Value = (object)false});
            underlineStylesOwner.Add((Avalonia.Styling.IStyle)underlineStyle);
            Avalonia.Styling.Styles innerStylesOwner = styles;
            Avalonia.Styling.Style innerPanelStyle = new Avalonia.Styling.Style();
            Avalonia.Styling.Style innerPanelStyleBuilder = innerPanelStyle;
            // Child means a direct child, so this matches only the chain container, then Border,
            // then StackPanel, with nothing in between. If any extra wrapper sits between those
            // levels, that StackPanel gets none of the margin, stretch or minimum width below.
            innerPanelStyleBuilder.Selector = Avalonia.Styling.Selectors.Or((System.Collections.Generic.IReadOnlyList<Avalonia.Styling.Selector>)new System.Collections.Generic.List<Avalonia.Styling.Selector>(){Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.OfType((Avalonia.Styling.Selector)null, typeof(Avalonia.Controls.WrapPanel)), "Editor")), typeof(Avalonia.Controls.Border))), typeof(Avalonia.Controls.StackPanel)), Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.OfType((Avalonia.Styling.Selector)null, typeof(Avalonia.Controls.WrapPanel)), "Detail")), typeof(Avalonia.Controls.Border))), typeof(Avalonia.Controls.StackPanel)), Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.OfType((Avalonia.Styling.Selector)null, typeof(Avalonia.Controls.StackPanel)), "Detail")), typeof(Avalonia.Controls.Border))), typeof(Avalonia.Controls.StackPanel))});
            ((Avalonia.Styling.StyleBase)innerPanelStyleBuilder).Add((Avalonia.Styling.SetterBase)new Avalonia.Styling.Setter(){Property = Avalonia.Layout.Layoutable.MarginProperty, Value = new Avalonia.Thickness(10d, 10d, 10d, 10d)});
            ((Avalonia.Styling.StyleBase)innerPanelStyleBuilder).Add((Avalonia.Styling.SetterBase)new Avalonia.Styling.Setter(){Property = Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, Value = Avalonia.Layout.HorizontalAlignment.Stretch});
            ((Avalonia.Styling.StyleBase)innerPanelStyleBuilder).Add((Avalonia.Styling.SetterBase)new Avalonia.Styling.Setter(){Property = Avalonia.Layout.Layoutable.MinWidthProperty, Value = (object)300d});
            // The inner StackPanel gets a uniform 10-unit margin and a 300-unit minimum width,
            // while the outer containers get a zero margin, so the spacing comes from this inner
            // level.
            innerStylesOwner.Add((Avalonia.Styling.IStyle)innerPanelStyle);
            Avalonia.Styling.Styles borderStylesOwner = styles;
            // The Border rule differs from its siblings because its brushes come from dynamic
            // resources, so it is built while on the context's parent stack.
            Avalonia.Styling.Style borderStyle = new Avalonia.Styling.Style();
            Avalonia.Styling.Style borderStyleParent = borderStyle;
            // Pushing the style lets the markup extension below see the setter inside this style
            // on the parent stack; it is popped after both resource setters are attached.
            context.PushParent(borderStyleParent);
            Avalonia.Styling.Style borderStyleBuilder = borderStyleParent;
            // Matches a Border that is the direct child of one of the three containers, the same
            // Border level the inner StackPanel and field selectors pass through.
            borderStyleParent.Selector = Avalonia.Styling.Selectors.Or((System.Collections.Generic.IReadOnlyList<Avalonia.Styling.Selector>)new System.Collections.Generic.List<Avalonia.Styling.Selector>(){Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.OfType((Avalonia.Styling.Selector)null, typeof(Avalonia.Controls.WrapPanel)), "Editor")), typeof(Avalonia.Controls.Border)), Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.OfType((Avalonia.Styling.Selector)null, typeof(Avalonia.Controls.WrapPanel)), "Detail")), typeof(Avalonia.Controls.Border)), Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.OfType((Avalonia.Styling.Selector)null, typeof(Avalonia.Controls.StackPanel)), "Detail")), typeof(Avalonia.Controls.Border))});
            Avalonia.Styling.Style borderStyleTarget = borderStyleBuilder;
            Avalonia.Styling.Setter borderBrushSetter = new Avalonia.Styling.Setter();
            Avalonia.Styling.Setter setter = borderBrushSetter;
            // The setter is pushed as the nearest parent while its value is produced, then popped
            // again before the setter is added to the style.
            context.PushParent(setter);
            setter.Property = Avalonia.Controls.Border.BorderBrushProperty;
            Avalonia.Styling.Setter borderBrushTarget = setter;
            // The value is looked up by the key EditorBorderBrush as a dynamic resource, so the
            // border follows whatever that key resolves to where the control is, rather than a
            // brush fixed at build time.
            Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension borderBrushResource = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(@"EditorBorderBrush");
            XamlIlContext.Context<Avalonia.Styling.Styles> borderBrushContext = context;
            // ProvideTargetProperty names Setter.Value as the property being filled, so the
            // extension produces a value suited to a setter; it is reset to null right after so
            // the next ProvideValue call does not see a stale target.
            context.ProvideTargetProperty = XamlIlHelpers.SetterValuePropertyInfo();
            // ProvideValue returns a binding, not a brush; it is stored as the setter's value and
            // resolved when the style applies.
            Avalonia.Data.BindingBase borderBrushBinding = borderBrushResource.ProvideValue(borderBrushContext);
            context.ProvideTargetProperty = null;
            borderBrushTarget.Value = borderBrushBinding;
            // Pops the border-brush setter, leaving the Border style on top for the thickness and
            // background setters.
            context.PopParent();
            ((Avalonia.Styling.StyleBase)borderStyleTarget).Add((Avalonia.Styling.SetterBase)borderBrushSetter);
            ((Avalonia.Styling.StyleBase)borderStyleBuilder).Add((Avalonia.Styling.SetterBase)new Avalonia.Styling.Setter(){Property = Avalonia.Controls.Border.BorderThicknessProperty, Value = new Avalonia.Thickness(1d, 1d, 1d, 1d)});
            // Same sequence as the border brush: push the setter, set the property, provide a
            // dynamic resource with the Setter.Value target, clear the target, pop. The setter
            // local is reused for the new instance.
            Avalonia.Styling.Setter backgroundSetter = new Avalonia.Styling.Setter();
            setter = backgroundSetter;
            context.PushParent(setter);
            setter.Property = Avalonia.Controls.Border.BackgroundProperty;
            Avalonia.Styling.Setter backgroundTarget = setter;
            // Border background comes from the EditorBackgroundBrush dynamic resource key,
            // resolved the same way as the border brush.
            Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension backgroundResource = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(@"EditorBackgroundBrush");
            XamlIlContext.Context<Avalonia.Styling.Styles> backgroundContext = context;
            context.ProvideTargetProperty = XamlIlHelpers.SetterValuePropertyInfo();
            Avalonia.Data.BindingBase backgroundBinding = backgroundResource.ProvideValue(backgroundContext);
            context.ProvideTargetProperty = null;
            backgroundTarget.Value = backgroundBinding;
            context.PopParent();
            ((Avalonia.Styling.StyleBase)borderStyleBuilder).Add((Avalonia.Styling.SetterBase)backgroundSetter);
            // Pops the Border style pushed before its setters, leaving only the root collection on
            // the stack.
            context.PopParent();
            borderStylesOwner.Add((Avalonia.Styling.IStyle)borderStyle);
            // From here on each rule is added to styles, which is the same collection as target,
            // so all rules land together in one list.
            Avalonia.Styling.Styles textBoxStylesOwner = styles;
            Avalonia.Styling.Style textBoxStyle = new Avalonia.Styling.Style();
            Avalonia.Styling.Style textBoxStyleBuilder = textBoxStyle;
            // Matches a TextBox that is the direct child of the inner StackPanel, three Child
            // steps below the container. A Thickness of (5, 10, 5, 10) gives 5 units left and
            // right and 10 above and below.
            textBoxStyleBuilder.Selector = Avalonia.Styling.Selectors.Or((System.Collections.Generic.IReadOnlyList<Avalonia.Styling.Selector>)new System.Collections.Generic.List<Avalonia.Styling.Selector>(){Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.OfType((Avalonia.Styling.Selector)null, typeof(Avalonia.Controls.WrapPanel)), "Editor")), typeof(Avalonia.Controls.Border))), typeof(Avalonia.Controls.StackPanel))), typeof(Avalonia.Controls.TextBox)), Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.OfType((Avalonia.Styling.Selector)null, typeof(Avalonia.Controls.WrapPanel)), "Detail")), typeof(Avalonia.Controls.Border))), typeof(Avalonia.Controls.StackPanel))), typeof(Avalonia.Controls.TextBox)), Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.OfType((Avalonia.Styling.Selector)null, typeof(Avalonia.Controls.StackPanel)), "Detail")), typeof(Avalonia.Controls.Border))), typeof(Avalonia.Controls.StackPanel))), typeof(Avalonia.Controls.TextBox))});
            ((Avalonia.Styling.StyleBase)textBoxStyleBuilder).Add((Avalonia.Styling.SetterBase)new Avalonia.Styling.Setter(){Property = Avalonia.Layout.Layoutable.MarginProperty, Value = new Avalonia.Thickness(5d, 10d, 5d, 10d)});
            ((Avalonia.Styling.StyleBase)textBoxStyleBuilder).Add((Avalonia.Styling.SetterBase)new Avalonia.Styling.Setter(){Property = Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, Value = Avalonia.Layout.HorizontalAlignment.Stretch});
            textBoxStylesOwner.Add((Avalonia.Styling.IStyle)textBoxStyle);
            // The NumericUpDown rule repeats the TextBox rule's selector chain and setter values
            // with only the final control type changed; if the two should stay in step, change
            // both.
            Avalonia.Styling.Styles numericStylesOwner = styles;
            Avalonia.Styling.Style numericStyle = new Avalonia.Styling.Style();
            Avalonia.Styling.Style numericStyleBuilder = numericStyle;
            // Same three-branch chain as the TextBox rule, ending in NumericUpDown, so only fields
            // placed directly in the inner StackPanel are matched.
            numericStyleBuilder.Selector = Avalonia.Styling.Selectors.Or((System.Collections.Generic.IReadOnlyList<Avalonia.Styling.Selector>)new System.Collections.Generic.List<Avalonia.Styling.Selector>(){Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.OfType((Avalonia.Styling.Selector)null, typeof(Avalonia.Controls.WrapPanel)), "Editor")), typeof(Avalonia.Controls.Border))), typeof(Avalonia.Controls.StackPanel))), typeof(Avalonia.Controls.NumericUpDown)), Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.OfType((Avalonia.Styling.Selector)null, typeof(Avalonia.Controls.WrapPanel)), "Detail")), typeof(Avalonia.Controls.Border))), typeof(Avalonia.Controls.StackPanel))), typeof(Avalonia.Controls.NumericUpDown)), Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.OfType((Avalonia.Styling.Selector)null, typeof(Avalonia.Controls.StackPanel)), "Detail")), typeof(Avalonia.Controls.Border))), typeof(Avalonia.Controls.StackPanel))), typeof(Avalonia.Controls.NumericUpDown))});
            ((Avalonia.Styling.StyleBase)numericStyleBuilder).Add((Avalonia.Styling.SetterBase)new Avalonia.Styling.Setter(){Property = Avalonia.Layout.Layoutable.MarginProperty, Value = new Avalonia.Thickness(5d, 10d, 5d, 10d)});
            ((Avalonia.Styling.StyleBase)numericStyleBuilder).Add((Avalonia.Styling.SetterBase)new Avalonia.Styling.Setter(){Property = Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, Value = Avalonia.Layout.HorizontalAlignment.Stretch});
            numericStylesOwner.Add((Avalonia.Styling.IStyle)numericStyle);
            // Third copy of the field rule, for ComboBox, with the same 5 and 10 margins and
            // horizontal stretch.
            Avalonia.Styling.Style comboBoxStyle = new Avalonia.Styling.Style();
            Avalonia.Styling.Style comboBoxStyleBuilder = comboBoxStyle;
            // As with the other field rules, a ComboBox nested any deeper than the inner
            // StackPanel does not match.
            comboBoxStyleBuilder.Selector = Avalonia.Styling.Selectors.Or((System.Collections.Generic.IReadOnlyList<Avalonia.Styling.Selector>)new System.Collections.Generic.List<Avalonia.Styling.Selector>(){Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.OfType((Avalonia.Styling.Selector)null, typeof(Avalonia.Controls.WrapPanel)), "Editor")), typeof(Avalonia.Controls.Border))), typeof(Avalonia.Controls.StackPanel))), typeof(Avalonia.Controls.ComboBox)), Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.OfType((Avalonia.Styling.Selector)null, typeof(Avalonia.Controls.WrapPanel)), "Detail")), typeof(Avalonia.Controls.Border))), typeof(Avalonia.Controls.StackPanel))), typeof(Avalonia.Controls.ComboBox)), Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Child(Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.OfType((Avalonia.Styling.Selector)null, typeof(Avalonia.Controls.StackPanel)), "Detail")), typeof(Avalonia.Controls.Border))), typeof(Avalonia.Controls.StackPanel))), typeof(Avalonia.Controls.ComboBox))});
            ((Avalonia.Styling.StyleBase)comboBoxStyleBuilder).Add((Avalonia.Styling.SetterBase)new Avalonia.Styling.Setter(){Property = Avalonia.Layout.Layoutable.MarginProperty, Value = new Avalonia.Thickness(5d, 10d, 5d, 10d)});
            ((Avalonia.Styling.StyleBase)comboBoxStyleBuilder).Add((Avalonia.Styling.SetterBase)new Avalonia.Styling.Setter(){Property = Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, Value = Avalonia.Layout.HorizontalAlignment.Stretch});
            // Unlike the earlier rules, this one is added to styles directly rather than through a
            // separately named owner; it is the same collection either way.
            styles.Add((Avalonia.Styling.IStyle)comboBoxStyle);
            // Pops the root collection pushed at the start, so the parent stack is back to empty
            // before the name scope is handled.
            context.PopParent();
            Avalonia.StyledElement rootElement;
            // The root is declared as Styles; it gets the context's name scope attached only if it
            // is also a StyledElement, and otherwise this step is skipped.
            if ((object)(rootElement = (object)root as Avalonia.StyledElement) != null)
            {
                Avalonia.Controls.NameScope.SetNameScope(rootElement, context.AvaloniaNameScope);
            }
            // Completing the name scope runs whether or not it was attached, marking it as fully
            // populated for anything that looks up names in it.
            context.AvaloniaNameScope.Complete();
        }
    
        /// <summary>
        /// Creates an empty Styles collection, fills it with the panel rules and returns it; a new
        /// collection each call, so callers do not share instances.
        /// </summary>
        public static Avalonia.Styling.Styles BuildPanelStyles(System.IServiceProvider serviceProvider)
        {
            Avalonia.Styling.Styles styles = new Avalonia.Styling.Styles();
            PopulatePanelStyles(serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// Appends two animated rules to target: a repeating rotation for ProgressBar.Spinning and
        /// a one-second fade for ProgressBar.FadeIn. No markup extensions are used, so nothing is
        /// pushed on the parent stack.
        /// </summary>
        public static void PopulateProgressBarStyles(System.IServiceProvider serviceProvider, Avalonia.Styling.Styles target)
        {
            XamlIlContext.Context<Avalonia.Styling.Styles> context = new XamlIlContext.Context<Avalonia.Styling.Styles>(serviceProvider, new object[]{ProgressBarNamespaceInfo.Singleton}, "avares://PasswordServer.Client/Styles/ControlStyles/ProgressBar.axaml");
            context.RootObject = target;
            context.IntermediateRoot = target;
            Avalonia.Styling.Styles root = target;
            // Both owner locals refer to target, so Spinning is added first and FadeIn second to
            // the same collection.
            Avalonia.Styling.Styles fadeInStylesOwner = target;
            Avalonia.Styling.Styles spinningStylesOwner = target;
            // Matches only ProgressBar controls carrying the Spinning class; the animation runs
            // while the style matches.
            Avalonia.Styling.Style spinningStyle = new Avalonia.Styling.Style(){Selector = Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.OfType((Avalonia.Styling.Selector)null, typeof(Avalonia.Controls.ProgressBar)), "Spinning")};
            // Animations added to a style's Animations list run on the controls the style matches,
            // not on the Style object.
            System.Collections.Generic.IList<Avalonia.Animation.IAnimation> spinningAnimations = ((Avalonia.Styling.StyleBase)spinningStyle).Animations;
            // TimeSpan ticks are 100 nanoseconds, so 30,000,000 ticks is 3 seconds per turn, and
            // the parsed INFINITE count repeats it with no end.
            Avalonia.Animation.Animation spinAnimation = new Avalonia.Animation.Animation(){Duration = System.TimeSpan.FromTicks(30000000L), IterationCount = Avalonia.Animation.IterationCount.Parse("INFINITE")};
            Avalonia.Animation.Animation spinAnimationBuilder = spinAnimation;
            Avalonia.Animation.KeyFrames spinStartFrames = spinAnimationBuilder.Children;
            // Cues are parsed with the invariant culture so the percent text reads the same under
            // any user locale.
            Avalonia.Animation.KeyFrame spinStartFrame = new Avalonia.Animation.KeyFrame(){Cue = Avalonia.Animation.Cue.Parse("0%", System.Globalization.CultureInfo.InvariantCulture)};
            // At 0% the rotation angle is 0 degrees.
            spinStartFrame.Setters.Add((Avalonia.Animation.IAnimationSetter)new Avalonia.Styling.Setter(){Property = Avalonia.Media.RotateTransform.AngleProperty, Value = (object)0d});
            ((Avalonia.Collections.AvaloniaList<Avalonia.Animation.KeyFrame>)spinStartFrames).Add(spinStartFrame);
            Avalonia.Animation.KeyFrames spinEndFrames = spinAnimationBuilder.Children;
            // At 100% the angle is 360 degrees. 0 and 360 look the same, so each new 3-second
            // cycle starts where the last one visually ended.
            Avalonia.Animation.KeyFrame spinEndFrame = new Avalonia.Animation.KeyFrame(){Cue = Avalonia.Animation.Cue.Parse("100%", System.Globalization.CultureInfo.InvariantCulture)};
            spinEndFrame.Setters.Add((Avalonia.Animation.IAnimationSetter)new Avalonia.Styling.Setter(){Property = Avalonia.Media.RotateTransform.AngleProperty, Value = (object)360d});
            ((Avalonia.Collections.AvaloniaList<Avalonia.Animation.KeyFrame>)spinEndFrames).Add(spinEndFrame);
            // The animation has to be in the style's list before the style is added to target.
            spinningAnimations.Add((Avalonia.Animation.IAnimation)spinAnimation);
            spinningStylesOwner.Add((Avalonia.Styling.IStyle)spinningStyle);
            // Matches only ProgressBar controls carrying the FadeIn class.
            Avalonia.Styling.Style fadeInStyle = new Avalonia.Styling.Style(){Selector = Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.OfType((Avalonia.Styling.Selector)null, typeof(Avalonia.Controls.ProgressBar)), "FadeIn")};
            System.Collections.Generic.IList<Avalonia.Animation.IAnimation> fadeInAnimations = ((Avalonia.Styling.StyleBase)fadeInStyle).Animations;
            // 10,000,000 ticks is 1 second. No IterationCount is set, so this animation uses the
            // library's default count, unlike the spin's infinite repeat.
            Avalonia.Animation.Animation fadeInAnimation = new Avalonia.Animation.Animation(){Duration = System.TimeSpan.FromTicks(10000000L)};
            Avalonia.Animation.Animation fadeInAnimationBuilder = fadeInAnimation;
            Avalonia.Animation.KeyFrames fadeStartFrames = fadeInAnimationBuilder.Children;
            Avalonia.Animation.KeyFrame fadeStartFrame = new Avalonia.Animation.KeyFrame(){Cue = Avalonia.Animation.Cue.Parse("0%", System.Globalization.CultureInfo.InvariantCulture)};
            // Opacity starts at 0, fully transparent, and rises to 1, fully opaque, at the 100%
            // cue below.
            fadeStartFrame.Setters.Add((Avalonia.Animation.IAnimationSetter)new Avalonia.Styling.Setter(){Property = Avalonia.Visual.OpacityProperty, Value = (object)0d});
            ((Avalonia.Collections.AvaloniaList<Avalonia.Animation.KeyFrame>)fadeStartFrames).Add(fadeStartFrame);
            Avalonia.Animation.KeyFrames fadeEndFrames = fadeInAnimationBuilder.Children;
            Avalonia.Animation.KeyFrame fadeEndFrame = new Avalonia.Animation.KeyFrame(){Cue = Avalonia.Animation.Cue.Parse("100%", System.Globalization.CultureInfo.InvariantCulture)};
            fadeEndFrame.Setters.Add((Avalonia.Animation.IAnimationSetter)new Avalonia.Styling.Setter(){Property = Avalonia.Visual.OpacityProperty, Value = (object)1d});
            ((Avalonia.Collections.AvaloniaList<Avalonia.Animation.KeyFrame>)fadeEndFrames).Add(fadeEndFrame);
            // The fade animation is attached to its style before the style joins target, mirroring
            // the spin rule's order.
            fadeInAnimations.Add((Avalonia.Animation.IAnimation)fadeInAnimation);
            fadeInStylesOwner.Add((Avalonia.Styling.IStyle)fadeInStyle);
            Avalonia.StyledElement rootElement;
            // Same name-scope step as the panel method: attached only if the Styles root is also a
            // StyledElement.
            if ((object)(rootElement = (object)root as Avalonia.StyledElement) != null)
            {
                Avalonia.Controls.NameScope.SetNameScope(rootElement, context.AvaloniaNameScope);
            }
            // The scope is completed unconditionally, even though no names were registered during
            // this method.
            context.AvaloniaNameScope.Complete();
        }
    
        /// <summary>
        /// Creates and fills a new Styles collection with the two progress-bar rules; each call
        /// returns an independent instance.
        /// </summary>
        public static Avalonia.Styling.Styles BuildProgressBarStyles(System.IServiceProvider serviceProvider)
        {
            Avalonia.Styling.Styles styles = new Avalonia.Styling.Styles();
            PopulateProgressBarStyles(serviceProvider, styles);
            return styles;
        }
    }
}
