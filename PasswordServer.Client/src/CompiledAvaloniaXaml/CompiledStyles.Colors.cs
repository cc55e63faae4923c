/*
 * Builds colour resources and control styles in code. PopulateColors fills a given resource
 * dictionary with two theme dictionaries, default and dark. Each maps names to colours and to
 * brushes that are built on first use. BuildColors runs PopulateColors on a new dictionary. The
 * control-style pair does the same for a Styles collection, adding four style groups. Both
 * populate methods follow one order: create a context bound to the root, push the root as parent,
 * add nested objects between matching push and pop calls, pop the root, then attach and complete
 * the context's name scope.
 */
namespace CompiledAvaloniaXaml
{
    using System;

    public partial class CompiledStyles
    {
        /// <summary>
        /// The root must not yet hold Default or Dark theme dictionaries, since
        /// ThemeDictionaries.Add does not replace an existing key; the variant in effect then
        /// decides which set a key resolves from.
        /// </summary>
        public static void PopulateColors(System.IServiceProvider serviceProvider, Avalonia.Controls.ResourceDictionary root)
        {
            // The context carries the service provider, the namespace info singleton and the
            // source resource's URI; the deferred brush factories below capture it, so it stays
            // referenced after this method returns.
            XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> context = new XamlIlContext.Context<Avalonia.Controls.ResourceDictionary>(serviceProvider, new object[] {
                        ColorsNamespaceInfo.Singleton}, "avares://PasswordServer.Client/Styles/Base/Colors.axaml");
            // Root and intermediate root are both the dictionary being filled, because it is the
            // outermost object here.
            context.RootObject = root;
            context.IntermediateRoot = root;
            // Pushes form a stack that must stay balanced: the default dictionary is popped once
            // its entries are in, and root is popped last, after the dark dictionary is attached.
            context.PushParent(root);
            // A fresh dictionary for the default variant; its entries never land in root's own
            // entries and are reached only through root's ThemeDictionaries.
            Avalonia.Controls.ResourceDictionary defaultColors = new Avalonia.Controls.ResourceDictionary();
            // The default dictionary becomes the current parent while it is filled. Its variant
            // key is set to Default so it matches the key it is stored under in ThemeDictionaries.
            context.PushParent(defaultColors);
            ((Avalonia.Controls.IThemeVariantProvider)defaultColors).Key = Avalonia.Styling.ThemeVariant.Default;
            // Color.FromUInt32 reads one packed 32-bit value with alpha in the highest byte, then
            // red, green and blue. Gradient1 and Gradient2 share one value, here and in the dark
            // set.
            defaultColors.Add("Gradient0", Avalonia.Media.Color.FromUInt32(4282356171u));
            defaultColors.Add("Gradient1", Avalonia.Media.Color.FromUInt32(4283197610u));
            defaultColors.Add("Gradient2", Avalonia.Media.Color.FromUInt32(4283197610u));
            defaultColors.Add("Gradient3", Avalonia.Media.Color.FromUInt32(4287179063u));
            // Several keys reuse one value, such as CheckColor, CheckBorderColor, ForegroundColor
            // and PrimaryTextColor. Each is a separate entry, so changing one leaves the others as
            // they are.
            defaultColors.Add("CheckColor", Avalonia.Media.Color.FromUInt32(4278190080u));
            defaultColors.Add("CheckBackgroundColor", Avalonia.Media.Color.FromUInt32(4286611584u));
            defaultColors.Add("CheckBorderColor", Avalonia.Media.Color.FromUInt32(4278190080u));
            defaultColors.Add("DialogBackgroundColor", Avalonia.Media.Color.FromUInt32(4281220943u));
            defaultColors.Add("DialogHeaderColor", Avalonia.Media.Color.FromUInt32(4281220943u));
            defaultColors.Add("BackgroundColor", Avalonia.Media.Color.FromUInt32(4294967295u));
            defaultColors.Add("ThemeBackgroundColor", Avalonia.Media.Color.FromUInt32(4283197610u));
            defaultColors.Add("FloatingButtonBackgroundColor", Avalonia.Media.Color.FromUInt32(4285837055u));
            defaultColors.Add("FloatingButtonForegroundColor", Avalonia.Media.Color.FromUInt32(4278190080u));
            defaultColors.Add("FlyoutForegroundColor", Avalonia.Media.Color.FromUInt32(4278190080u));
            defaultColors.Add("FlyoutBackgroundColor", Avalonia.Media.Color.FromUInt32(4294967295u));
            defaultColors.Add("ForegroundColor", Avalonia.Media.Color.FromUInt32(4278190080u));
            defaultColors.Add("PrimaryTextColor", Avalonia.Media.Color.FromUInt32(4278190080u));
            defaultColors.Add("SecondaryTextColor", Avalonia.Media.Color.FromUInt32(4278203647u));
            // TertiaryTextColor holds the same value in the dark set. So do DialogBackgroundColor
            // and the error, warning, success and notification colours further down. These keys
            // therefore stay the same when the theme changes.
            defaultColors.Add("TertiaryTextColor", Avalonia.Media.Color.FromUInt32(4294606962u));
            defaultColors.Add("TextInputBackgroundColor", Avalonia.Media.Color.FromUInt32(4292072403u));
            defaultColors.Add("FormBackgroundColor", Avalonia.Media.Color.FromUInt32(4292730333u));
            defaultColors.Add("FormButtonColor", Avalonia.Media.Color.FromUInt32(4285837055u));
            defaultColors.Add("HighlightColor", Avalonia.Media.Color.FromUInt32(4285837055u));
            defaultColors.Add("HyperlinkColor", Avalonia.Media.Color.FromUInt32(4278190335u));
            defaultColors.Add("NavBarColor", Avalonia.Media.Color.FromUInt32(4294967295u));
            defaultColors.Add("PopupMenuAccentColor", Avalonia.Media.Color.FromUInt32(4285837055u));
            defaultColors.Add("PrimaryButtonColor", Avalonia.Media.Color.FromUInt32(4285837055u));
            defaultColors.Add("PrisavoDesktopBackgroundColor", Avalonia.Media.Color.FromUInt32(4294967295u));
            defaultColors.Add("SearchAccentColor", Avalonia.Media.Color.FromUInt32(4287658751u));
            defaultColors.Add("ServerBackgroundColor", Avalonia.Media.Color.FromUInt32(4294967295u));
            defaultColors.Add("SelectionColor", Avalonia.Media.Color.FromUInt32(4287658751u));
            defaultColors.Add("SectionHeadColor", Avalonia.Media.Color.FromUInt32(4286611584u));
            defaultColors.Add("TabStripColor", Avalonia.Media.Color.FromUInt32(4294967295u));
            defaultColors.Add("TimerColor", Avalonia.Media.Color.FromUInt32(4278963934u));
            defaultColors.Add("ToggleButtonOnBackgroundColor", Avalonia.Media.Color.FromUInt32(4287658751u));
            defaultColors.Add("ToggleButtonOnColor", Avalonia.Media.Color.FromUInt32(4278190080u));
            // ToggleButtonOffColor and ToggleButtonOffBackgroundColor share one value, as they
            // also do in the dark set.
            defaultColors.Add("ToggleButtonOffColor", Avalonia.Media.Color.FromUInt32(4285837055u));
            defaultColors.Add("ToggleButtonOffBackgroundColor", Avalonia.Media.Color.FromUInt32(4285837055u));
            defaultColors.Add("LoadingSpinnerColor", Avalonia.Media.Color.FromUInt32(4278190080u));
            // ValidationErrorColor and ErrorColor differ here but share one value in the dark set.
            defaultColors.Add("ValidationErrorColor", Avalonia.Media.Color.FromUInt32(4294901760u));
            defaultColors.Add("ErrorColor", Avalonia.Media.Color.FromUInt32(4294929532u));
            defaultColors.Add("WarningColor", Avalonia.Media.Color.FromUInt32(4294946889u));
            defaultColors.Add("SuccessColor", Avalonia.Media.Color.FromUInt32(4279543852u));
            defaultColors.Add("NotificationBackgroundColor", Avalonia.Media.Color.FromUInt32(4282734213u));
            defaultColors.Add("SearchHeaderTextColor", Avalonia.Media.Color.FromUInt32(4291413759u));
            // AddDeferred stores a factory rather than a brush. The Build method runs with the
            // shared context only when the key is first requested, and the brush then replaces the
            // factory. A brush nobody requests is never built.
            defaultColors.AddDeferred("TextEntryBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DefaultTextEntryBackgroundBrush.Build, context));
            defaultColors.AddDeferred("TextSelectListBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DefaultTextSelectListBackgroundBrush.Build, context));
            defaultColors.AddDeferred("BreadcrumbBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DefaultBreadcrumbBackgroundBrush.Build, context));
            defaultColors.AddDeferred("BreadcrumbForegroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DefaultBreadcrumbForegroundBrush.Build, context));
            defaultColors.AddDeferred("SelectionBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DefaultSelectionBrush.Build, context));
            defaultColors.AddDeferred("ButtonBorderBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DefaultButtonBorderBrush.Build, context));
            defaultColors.AddDeferred("MaterialBodyLightBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DefaultMaterialBodyLightBrush.Build, context));
            defaultColors.AddDeferred("HoverHighlightBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DefaultHoverHighlightBrush.Build, context));
            defaultColors.AddDeferred("SearchHeaderBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DefaultSearchHeaderBrush.Build, context));
            // The default set has no BooleanSwitchOffTrackBackgroundBrush; only the dark set
            // defines it.
            defaultColors.AddDeferred("BooleanSwitchOffCircleBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DefaultBooleanSwitchOffCircleBackgroundBrush.Build, context));
            defaultColors.AddDeferred("BooleanSwitchOnTrackBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DefaultBooleanSwitchOnTrackBackgroundBrush.Build, context));
            defaultColors.AddDeferred("BooleanSwitchOnCircleBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DefaultBooleanSwitchOnCircleBackgroundBrush.Build, context));
            defaultColors.AddDeferred("MenuButtonHighlightBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DefaultMenuButtonHighlightBackgroundBrush.Build, context));
            // Pops the default dictionary so root is the current parent again before the set is
            // stored under ThemeVariant.Default.
            context.PopParent();
            // Lookups for a variant with no dictionary of its own here fall back to this set.
            root.ThemeDictionaries.Add(Avalonia.Styling.ThemeVariant.Default, defaultColors);
            // The dark set is built the same way with its own values. It adds four keys the
            // default set lacks: DialogButtonColor, SelectedTabColor, LightSelectionBrush and
            // BooleanSwitchOffTrackBackgroundBrush. Those keys therefore resolve here only under
            // the dark variant.
            Avalonia.Controls.ResourceDictionary darkColors = new Avalonia.Controls.ResourceDictionary();
            ((Avalonia.Controls.IThemeVariantProvider)darkColors).Key = Avalonia.Styling.ThemeVariant.Dark;
            darkColors.Add("Gradient0", Avalonia.Media.Color.FromUInt32(4286619877u));
            darkColors.Add("Gradient1", Avalonia.Media.Color.FromUInt32(4284512442u));
            darkColors.Add("Gradient2", Avalonia.Media.Color.FromUInt32(4284512442u));
            darkColors.Add("Gradient3", Avalonia.Media.Color.FromUInt32(4281220943u));
            darkColors.Add("CheckColor", Avalonia.Media.Color.FromUInt32(4287245628u));
            darkColors.Add("CheckBackgroundColor", Avalonia.Media.Color.FromUInt32(4287074724u));
            darkColors.Add("CheckBorderColor", Avalonia.Media.Color.FromUInt32(4291284181u));
            darkColors.Add("DialogBackgroundColor", Avalonia.Media.Color.FromUInt32(4281220943u));
            darkColors.Add("DialogHeaderColor", Avalonia.Media.Color.FromUInt32(4284512442u));
            darkColors.Add("DialogButtonColor", Avalonia.Media.Color.FromUInt32(4284512442u));
            darkColors.Add("BackgroundColor", Avalonia.Media.Color.FromUInt32(4281220943u));
            darkColors.Add("ThemeBackgroundColor", Avalonia.Media.Color.FromUInt32(4281220943u));
            darkColors.Add("FloatingButtonBackgroundColor", Avalonia.Media.Color.FromUInt32(4284512442u));
            darkColors.Add("FloatingButtonForegroundColor", Avalonia.Media.Color.FromUInt32(4294967295u));
            darkColors.Add("FlyoutForegroundColor", Avalonia.Media.Color.FromUInt32(4294967295u));
            darkColors.Add("FlyoutBackgroundColor", Avalonia.Media.Color.FromUInt32(4281220943u));
            darkColors.Add("ForegroundColor", Avalonia.Media.Color.FromUInt32(4294967295u));
            darkColors.Add("PrimaryTextColor", Avalonia.Media.Color.FromUInt32(4294967295u));
            darkColors.Add("SecondaryTextColor", Avalonia.Media.Color.FromUInt32(4285116159u));
            darkColors.Add("TertiaryTextColor", Avalonia.Media.Color.FromUInt32(4294606962u));
            darkColors.Add("TextInputBackgroundColor", Avalonia.Media.Color.FromUInt32(16777215u));
            darkColors.Add("FormBackgroundColor", Avalonia.Media.Color.FromUInt32(4282734213u));
            darkColors.Add("FormButtonColor", Avalonia.Media.Color.FromUInt32(4279247945u));
            darkColors.Add("HighlightColor", Avalonia.Media.Color.FromUInt32(4282734213u));
            darkColors.Add("HyperlinkColor", Avalonia.Media.Color.FromUInt32(4285638143u));
            darkColors.Add("NavBarColor", Avalonia.Media.Color.FromUInt32(4281088326u));
            darkColors.Add("PrisavoDesktopBackgroundColor", Avalonia.Media.Color.FromUInt32(4281220943u));
            darkColors.Add("PopupMenuAccentColor", Avalonia.Media.Color.FromUInt32(4291631914u));
            darkColors.Add("PrimaryButtonColor", Avalonia.Media.Color.FromUInt32(4288358197u));
            darkColors.Add("SearchAccentColor", Avalonia.Media.Color.FromUInt32(4279651675u));
            darkColors.Add("SelectionColor", Avalonia.Media.Color.FromUInt32(4281613641u));
            darkColors.Add("SectionHeadColor", Avalonia.Media.Color.FromUInt32(4289309097u));
            darkColors.Add("ServerBackgroundColor", Avalonia.Media.Color.FromUInt32(4281812563u));
            darkColors.Add("TabStripColor", Avalonia.Media.Color.FromUInt32(4281088326u));
            darkColors.Add("SelectedTabColor", Avalonia.Media.Color.FromUInt32(4284512442u));
            darkColors.Add("TimerColor", Avalonia.Media.Color.FromUInt32(4278225803u));
            darkColors.Add("ToggleButtonOnBackgroundColor", Avalonia.Media.Color.FromUInt32(4287245628u));
            darkColors.Add("ToggleButtonOnColor", Avalonia.Media.Color.FromUInt32(4291810267u));
            darkColors.Add("ToggleButtonOffColor", Avalonia.Media.Color.FromUInt32(4281419371u));
            darkColors.Add("ToggleButtonOffBackgroundColor", Avalonia.Media.Color.FromUInt32(4281419371u));
            darkColors.Add("LoadingSpinnerColor", Avalonia.Media.Color.FromUInt32(4283662513u));
            darkColors.Add("ValidationErrorColor", Avalonia.Media.Color.FromUInt32(4294929532u));
            darkColors.Add("ErrorColor", Avalonia.Media.Color.FromUInt32(4294929532u));
            darkColors.Add("WarningColor", Avalonia.Media.Color.FromUInt32(4294946889u));
            darkColors.Add("SuccessColor", Avalonia.Media.Color.FromUInt32(4279543852u));
            darkColors.Add("NotificationBackgroundColor", Avalonia.Media.Color.FromUInt32(4282734213u));
            darkColors.Add("SearchHeaderTextColor", Avalonia.Media.Color.FromUInt32(4285247487u));
            // Each dark brush has its own Build method, separate from the default one for the same
            // key, so one key can yield a different brush per theme.
            darkColors.AddDeferred("TextEntryBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkTextEntryBackgroundBrush.Build, context));
            darkColors.AddDeferred("TextSelectListBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkTextSelectListBackgroundBrush.Build, context));
            darkColors.AddDeferred("BreadcrumbBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkBreadcrumbBackgroundBrush.Build, context));
            darkColors.AddDeferred("BreadcrumbForegroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkBreadcrumbForegroundBrush.Build, context));
            darkColors.AddDeferred("SelectionBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkSelectionBrush.Build, context));
            darkColors.AddDeferred("LightSelectionBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkLightSelectionBrush.Build, context));
            darkColors.AddDeferred("ButtonBorderBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkButtonBorderBrush.Build, context));
            darkColors.AddDeferred("MaterialBodyLightBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkMaterialBodyLightBrush.Build, context));
            darkColors.AddDeferred("HoverHighlightBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkHoverHighlightBrush.Build, context));
            darkColors.AddDeferred("SearchHeaderBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkSearchHeaderBrush.Build, context));
            darkColors.AddDeferred("BooleanSwitchOffTrackBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkBooleanSwitchOffTrackBackgroundBrush.Build, context));
            darkColors.AddDeferred("BooleanSwitchOffCircleBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkBooleanSwitchOffCircleBackgroundBrush.Build, context));
            darkColors.AddDeferred("BooleanSwitchOnTrackBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkBooleanSwitchOnTrackBackgroundBrush.Build, context));
            darkColors.AddDeferred("BooleanSwitchOnCircleBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkBooleanSwitchOnCircleBackgroundBrush.Build, context));
            darkColors.AddDeferred("MenuButtonHighlightBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(DarkMenuButtonHighlightBackgroundBrush.Build, context));
            // Stored under ThemeVariant.Dark; under that variant its keys take precedence over the
            // default set's.
            root.ThemeDictionaries.Add(Avalonia.Styling.ThemeVariant.Dark, darkColors);
            // Pops root, which leaves the context's parent stack empty again.
            context.PopParent();
            // Only a root that is a StyledElement gets the context's name scope attached. The
            // scope is completed either way, and after that it accepts no further names.
            if ((object)root is Avalonia.StyledElement styledRoot)
            {
                Avalonia.Controls.NameScope.SetNameScope(styledRoot, context.AvaloniaNameScope);
            }
            context.AvaloniaNameScope.Complete();
        }

        /// <summary>
        /// Hands a new, empty dictionary to PopulateColors and returns it filled, for callers that
        /// have no dictionary of their own.
        /// </summary>
        public static Avalonia.Controls.ResourceDictionary BuildColors(System.IServiceProvider serviceProvider)
        {
            Avalonia.Controls.ResourceDictionary root = new Avalonia.Controls.ResourceDictionary();
            // Root's own entries stay empty; every colour and brush sits in one of its two theme
            // dictionaries.
            PopulateColors(serviceProvider, root);
            return root;
        }

        /// <summary>
        /// Fills a Styles collection with four style groups: grid, image, panel and progress bar,
        /// added in that order.
        /// </summary>
        public static void PopulatePrisavoControlStyles(System.IServiceProvider serviceProvider, Avalonia.Styling.Styles root)
        {
            // Same context set-up as for the colours, with this resource's own namespace info and
            // URI.
            XamlIlContext.Context<Avalonia.Styling.Styles> context = new XamlIlContext.Context<Avalonia.Styling.Styles>(serviceProvider, new object[] {
                        PrisavoControlStylesNamespaceInfo.Singleton}, "avares://PasswordServer.Client/Styles/ControlStyles/PrisavoControlStyles.axaml");
            context.RootObject = root;
            context.IntermediateRoot = root;
            context.PushParent(root);
            // Each group builder gets a new root service provider made from this shared context,
            // whose root object is the collection being filled.
            root.Add(BuildGridStyles(Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.CreateRootServiceProviderV3(context)));
            root.Add(BuildImageStyles(Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.CreateRootServiceProviderV3(context)));
            root.Add(BuildPanelStyles(Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.CreateRootServiceProviderV3(context)));
            root.Add(BuildProgressBarStyles(Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.CreateRootServiceProviderV3(context)));
            // Pops root, balancing the push above, before the name scope is attached and
            // completed.
            context.PopParent();
            if ((object)root is Avalonia.StyledElement styledRoot)
            {
                Avalonia.Controls.NameScope.SetNameScope(styledRoot, context.AvaloniaNameScope);
            }
            context.AvaloniaNameScope.Complete();
        }

        /// <summary>
        /// Counterpart of BuildColors: a new Styles collection, populated and returned.
        /// </summary>
        public static Avalonia.Styling.Styles BuildPrisavoControlStyles(System.IServiceProvider serviceProvider)
        {
            Avalonia.Styling.Styles root = new Avalonia.Styling.Styles();
            PopulatePrisavoControlStyles(serviceProvider, root);
            return root;
        }
    }
}
