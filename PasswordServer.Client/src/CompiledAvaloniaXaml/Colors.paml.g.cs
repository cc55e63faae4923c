namespace CompiledAvaloniaXaml
{
    using System;

    public partial class os
    {
    
    
    
        public static void ejh(System.IServiceProvider serviceProvider, Avalonia.Controls.ResourceDictionary root)
        {
            XamlIlContext.Context<Avalonia.Controls.ResourceDictionary> context = new XamlIlContext.Context<Avalonia.Controls.ResourceDictionary>(serviceProvider, new object[] {
                        ((object)(os.ov.Singleton))}, "avares://PasswordServer.Client/Styles/Base/Colors.axaml");
            context.RootObject = root;
            context.IntermediateRoot = root;
            Avalonia.Controls.ResourceDictionary obj = ((Avalonia.Controls.ResourceDictionary)(root));
            Avalonia.Controls.ResourceDictionary parent0 = ((Avalonia.Controls.ResourceDictionary)(obj));
            context.PushParent(parent0);
            Avalonia.Controls.ResourceDictionary CO1 = parent0;
            Avalonia.Controls.ResourceDictionary CO2 = parent0;
            System.Collections.Generic.IDictionary<Avalonia.Styling.ThemeVariant, Avalonia.Controls.IThemeVariantProvider> CO3 = parent0.ThemeDictionaries;
            Avalonia.Styling.ThemeVariant CO4 = Avalonia.Styling.ThemeVariant.Default;
            Avalonia.Controls.ResourceDictionary CO5 = new Avalonia.Controls.ResourceDictionary();
            parent0 = (CO5);
            context.PushParent(parent0);
            ((Avalonia.Controls.IThemeVariantProvider)(parent0)).Key = Avalonia.Styling.ThemeVariant.Default;
            parent0.Add("Gradient0", Avalonia.Media.Color.FromUInt32(4282356171u));
            parent0.Add("Gradient1", Avalonia.Media.Color.FromUInt32(4283197610u));
            parent0.Add("Gradient2", Avalonia.Media.Color.FromUInt32(4283197610u));
            parent0.Add("Gradient3", Avalonia.Media.Color.FromUInt32(4287179063u));
            parent0.Add("CheckColor", Avalonia.Media.Color.FromUInt32(4278190080u));
            parent0.Add("CheckBackgroundColor", Avalonia.Media.Color.FromUInt32(4286611584u));
            parent0.Add("CheckBorderColor", Avalonia.Media.Color.FromUInt32(4278190080u));
            parent0.Add("DialogBackgroundColor", Avalonia.Media.Color.FromUInt32(4281220943u));
            parent0.Add("DialogHeaderColor", Avalonia.Media.Color.FromUInt32(4281220943u));
            parent0.Add("BackgroundColor", Avalonia.Media.Color.FromUInt32(4294967295u));
            parent0.Add("ThemeBackgroundColor", Avalonia.Media.Color.FromUInt32(4283197610u));
            parent0.Add("FloatingButtonBackgroundColor", Avalonia.Media.Color.FromUInt32(4285837055u));
            parent0.Add("FloatingButtonForegroundColor", Avalonia.Media.Color.FromUInt32(4278190080u));
            parent0.Add("FlyoutForegroundColor", Avalonia.Media.Color.FromUInt32(4278190080u));
            parent0.Add("FlyoutBackgroundColor", Avalonia.Media.Color.FromUInt32(4294967295u));
            parent0.Add("ForegroundColor", Avalonia.Media.Color.FromUInt32(4278190080u));
            parent0.Add("PrimaryTextColor", Avalonia.Media.Color.FromUInt32(4278190080u));
            parent0.Add("SecondaryTextColor", Avalonia.Media.Color.FromUInt32(4278203647u));
            parent0.Add("TertiaryTextColor", Avalonia.Media.Color.FromUInt32(4294606962u));
            parent0.Add("TextInputBackgroundColor", Avalonia.Media.Color.FromUInt32(4292072403u));
            parent0.Add("FormBackgroundColor", Avalonia.Media.Color.FromUInt32(4292730333u));
            parent0.Add("FormButtonColor", Avalonia.Media.Color.FromUInt32(4285837055u));
            parent0.Add("HighlightColor", Avalonia.Media.Color.FromUInt32(4285837055u));
            parent0.Add("HyperlinkColor", Avalonia.Media.Color.FromUInt32(4278190335u));
            parent0.Add("NavBarColor", Avalonia.Media.Color.FromUInt32(4294967295u));
            parent0.Add("PopupMenuAccentColor", Avalonia.Media.Color.FromUInt32(4285837055u));
            parent0.Add("PrimaryButtonColor", Avalonia.Media.Color.FromUInt32(4285837055u));
            parent0.Add("PrisavoDesktopBackgroundColor", Avalonia.Media.Color.FromUInt32(4294967295u));
            parent0.Add("SearchAccentColor", Avalonia.Media.Color.FromUInt32(4287658751u));
            parent0.Add("ServerBackgroundColor", Avalonia.Media.Color.FromUInt32(4294967295u));
            parent0.Add("SelectionColor", Avalonia.Media.Color.FromUInt32(4287658751u));
            parent0.Add("SectionHeadColor", Avalonia.Media.Color.FromUInt32(4286611584u));
            parent0.Add("TabStripColor", Avalonia.Media.Color.FromUInt32(4294967295u));
            parent0.Add("TimerColor", Avalonia.Media.Color.FromUInt32(4278963934u));
            parent0.Add("ToggleButtonOnBackgroundColor", Avalonia.Media.Color.FromUInt32(4287658751u));
            parent0.Add("ToggleButtonOnColor", Avalonia.Media.Color.FromUInt32(4278190080u));
            parent0.Add("ToggleButtonOffColor", Avalonia.Media.Color.FromUInt32(4285837055u));
            parent0.Add("ToggleButtonOffBackgroundColor", Avalonia.Media.Color.FromUInt32(4285837055u));
            parent0.Add("LoadingSpinnerColor", Avalonia.Media.Color.FromUInt32(4278190080u));
            parent0.Add("ValidationErrorColor", Avalonia.Media.Color.FromUInt32(4294901760u));
            parent0.Add("ErrorColor", Avalonia.Media.Color.FromUInt32(4294929532u));
            parent0.Add("WarningColor", Avalonia.Media.Color.FromUInt32(4294946889u));
            parent0.Add("SuccessColor", Avalonia.Media.Color.FromUInt32(4279543852u));
            parent0.Add("NotificationBackgroundColor", Avalonia.Media.Color.FromUInt32(4282734213u));
            parent0.Add("SearchHeaderTextColor", Avalonia.Media.Color.FromUInt32(4291413759u));
            parent0.AddDeferred("TextEntryBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<System.Object>(new System.Func<System.IServiceProvider, System.Object>(os.XamlClosure_18.Build), ((System.IServiceProvider)(context))));
            parent0.AddDeferred("TextSelectListBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<System.Object>(new System.Func<System.IServiceProvider, System.Object>(os.XamlClosure_19.Build), ((System.IServiceProvider)(context))));
            parent0.AddDeferred("BreadcrumbBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<System.Object>(new System.Func<System.IServiceProvider, System.Object>(os.XamlClosure_20.Build), ((System.IServiceProvider)(context))));
            parent0.AddDeferred("BreadcrumbForegroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<System.Object>(new System.Func<System.IServiceProvider, System.Object>(os.XamlClosure_21.Build), ((System.IServiceProvider)(context))));
            parent0.AddDeferred("SelectionBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<System.Object>(new System.Func<System.IServiceProvider, System.Object>(os.XamlClosure_22.Build), ((System.IServiceProvider)(context))));
            parent0.AddDeferred("ButtonBorderBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<System.Object>(new System.Func<System.IServiceProvider, System.Object>(os.XamlClosure_23.Build), ((System.IServiceProvider)(context))));
            parent0.AddDeferred("MaterialBodyLightBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<System.Object>(new System.Func<System.IServiceProvider, System.Object>(os.XamlClosure_24.Build), ((System.IServiceProvider)(context))));
            parent0.AddDeferred("HoverHighlightBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<System.Object>(new System.Func<System.IServiceProvider, System.Object>(os.XamlClosure_25.Build), ((System.IServiceProvider)(context))));
            parent0.AddDeferred("SearchHeaderBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<System.Object>(new System.Func<System.IServiceProvider, System.Object>(os.XamlClosure_26.Build), ((System.IServiceProvider)(context))));
            parent0.AddDeferred("BooleanSwitchOffCircleBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<System.Object>(new System.Func<System.IServiceProvider, System.Object>(os.XamlClosure_27.Build), ((System.IServiceProvider)(context))));
            parent0.AddDeferred("BooleanSwitchOnTrackBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<System.Object>(new System.Func<System.IServiceProvider, System.Object>(os.XamlClosure_28.Build), ((System.IServiceProvider)(context))));
            parent0.AddDeferred("BooleanSwitchOnCircleBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<System.Object>(new System.Func<System.IServiceProvider, System.Object>(os.XamlClosure_29.Build), ((System.IServiceProvider)(context))));
            parent0.AddDeferred("MenuButtonHighlightBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<System.Object>(new System.Func<System.IServiceProvider, System.Object>(os.XamlClosure_30.Build), ((System.IServiceProvider)(context))));
            context.PopParent();
            CO3.Add(CO4, ((Avalonia.Controls.IThemeVariantProvider)(CO5)));
            System.Collections.Generic.IDictionary<Avalonia.Styling.ThemeVariant, Avalonia.Controls.IThemeVariantProvider> CO6 = CO2.ThemeDictionaries;
            Avalonia.Styling.ThemeVariant CO7 = Avalonia.Styling.ThemeVariant.Dark;
            Avalonia.Controls.ResourceDictionary CO8 = new Avalonia.Controls.ResourceDictionary();
            ((Avalonia.Controls.IThemeVariantProvider)(CO8)).Key = Avalonia.Styling.ThemeVariant.Dark;
            CO8.Add("Gradient0", Avalonia.Media.Color.FromUInt32(4286619877u));
            CO8.Add("Gradient1", Avalonia.Media.Color.FromUInt32(4284512442u));
            CO8.Add("Gradient2", Avalonia.Media.Color.FromUInt32(4284512442u));
            CO8.Add("Gradient3", Avalonia.Media.Color.FromUInt32(4281220943u));
            CO8.Add("CheckColor", Avalonia.Media.Color.FromUInt32(4287245628u));
            CO8.Add("CheckBackgroundColor", Avalonia.Media.Color.FromUInt32(4287074724u));
            CO8.Add("CheckBorderColor", Avalonia.Media.Color.FromUInt32(4291284181u));
            CO8.Add("DialogBackgroundColor", Avalonia.Media.Color.FromUInt32(4281220943u));
            CO8.Add("DialogHeaderColor", Avalonia.Media.Color.FromUInt32(4284512442u));
            CO8.Add("DialogButtonColor", Avalonia.Media.Color.FromUInt32(4284512442u));
            CO8.Add("BackgroundColor", Avalonia.Media.Color.FromUInt32(4281220943u));
            CO8.Add("ThemeBackgroundColor", Avalonia.Media.Color.FromUInt32(4281220943u));
            CO8.Add("FloatingButtonBackgroundColor", Avalonia.Media.Color.FromUInt32(4284512442u));
            CO8.Add("FloatingButtonForegroundColor", Avalonia.Media.Color.FromUInt32(4294967295u));
            CO8.Add("FlyoutForegroundColor", Avalonia.Media.Color.FromUInt32(4294967295u));
            CO8.Add("FlyoutBackgroundColor", Avalonia.Media.Color.FromUInt32(4281220943u));
            CO8.Add("ForegroundColor", Avalonia.Media.Color.FromUInt32(4294967295u));
            CO8.Add("PrimaryTextColor", Avalonia.Media.Color.FromUInt32(4294967295u));
            CO8.Add("SecondaryTextColor", Avalonia.Media.Color.FromUInt32(4285116159u));
            CO8.Add("TertiaryTextColor", Avalonia.Media.Color.FromUInt32(4294606962u));
            CO8.Add("TextInputBackgroundColor", Avalonia.Media.Color.FromUInt32(16777215u));
            CO8.Add("FormBackgroundColor", Avalonia.Media.Color.FromUInt32(4282734213u));
            CO8.Add("FormButtonColor", Avalonia.Media.Color.FromUInt32(4279247945u));
            CO8.Add("HighlightColor", Avalonia.Media.Color.FromUInt32(4282734213u));
            CO8.Add("HyperlinkColor", Avalonia.Media.Color.FromUInt32(4285638143u));
            CO8.Add("NavBarColor", Avalonia.Media.Color.FromUInt32(4281088326u));
            CO8.Add("PrisavoDesktopBackgroundColor", Avalonia.Media.Color.FromUInt32(4281220943u));
            CO8.Add("PopupMenuAccentColor", Avalonia.Media.Color.FromUInt32(4291631914u));
            CO8.Add("PrimaryButtonColor", Avalonia.Media.Color.FromUInt32(4288358197u));
            CO8.Add("SearchAccentColor", Avalonia.Media.Color.FromUInt32(4279651675u));
            CO8.Add("SelectionColor", Avalonia.Media.Color.FromUInt32(4281613641u));
            CO8.Add("SectionHeadColor", Avalonia.Media.Color.FromUInt32(4289309097u));
            CO8.Add("ServerBackgroundColor", Avalonia.Media.Color.FromUInt32(4281812563u));
            CO8.Add("TabStripColor", Avalonia.Media.Color.FromUInt32(4281088326u));
            CO8.Add("SelectedTabColor", Avalonia.Media.Color.FromUInt32(4284512442u));
            CO8.Add("TimerColor", Avalonia.Media.Color.FromUInt32(4278225803u));
            CO8.Add("ToggleButtonOnBackgroundColor", Avalonia.Media.Color.FromUInt32(4287245628u));
            CO8.Add("ToggleButtonOnColor", Avalonia.Media.Color.FromUInt32(4291810267u));
            CO8.Add("ToggleButtonOffColor", Avalonia.Media.Color.FromUInt32(4281419371u));
            CO8.Add("ToggleButtonOffBackgroundColor", Avalonia.Media.Color.FromUInt32(4281419371u));
            CO8.Add("LoadingSpinnerColor", Avalonia.Media.Color.FromUInt32(4283662513u));
            CO8.Add("ValidationErrorColor", Avalonia.Media.Color.FromUInt32(4294929532u));
            CO8.Add("ErrorColor", Avalonia.Media.Color.FromUInt32(4294929532u));
            CO8.Add("WarningColor", Avalonia.Media.Color.FromUInt32(4294946889u));
            CO8.Add("SuccessColor", Avalonia.Media.Color.FromUInt32(4279543852u));
            CO8.Add("NotificationBackgroundColor", Avalonia.Media.Color.FromUInt32(4282734213u));
            CO8.Add("SearchHeaderTextColor", Avalonia.Media.Color.FromUInt32(4285247487u));
            CO8.AddDeferred("TextEntryBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<System.Object>(new System.Func<System.IServiceProvider, System.Object>(os.XamlClosure_31.Build), ((System.IServiceProvider)(context))));
            CO8.AddDeferred("TextSelectListBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<System.Object>(new System.Func<System.IServiceProvider, System.Object>(os.XamlClosure_32.Build), ((System.IServiceProvider)(context))));
            CO8.AddDeferred("BreadcrumbBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<System.Object>(new System.Func<System.IServiceProvider, System.Object>(os.XamlClosure_33.Build), ((System.IServiceProvider)(context))));
            CO8.AddDeferred("BreadcrumbForegroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<System.Object>(new System.Func<System.IServiceProvider, System.Object>(os.XamlClosure_34.Build), ((System.IServiceProvider)(context))));
            CO8.AddDeferred("SelectionBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<System.Object>(new System.Func<System.IServiceProvider, System.Object>(os.XamlClosure_35.Build), ((System.IServiceProvider)(context))));
            CO8.AddDeferred("LightSelectionBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<System.Object>(new System.Func<System.IServiceProvider, System.Object>(os.XamlClosure_36.Build), ((System.IServiceProvider)(context))));
            CO8.AddDeferred("ButtonBorderBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<System.Object>(new System.Func<System.IServiceProvider, System.Object>(os.XamlClosure_37.Build), ((System.IServiceProvider)(context))));
            CO8.AddDeferred("MaterialBodyLightBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<System.Object>(new System.Func<System.IServiceProvider, System.Object>(os.XamlClosure_38.Build), ((System.IServiceProvider)(context))));
            CO8.AddDeferred("HoverHighlightBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<System.Object>(new System.Func<System.IServiceProvider, System.Object>(os.XamlClosure_39.Build), ((System.IServiceProvider)(context))));
            CO8.AddDeferred("SearchHeaderBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<System.Object>(new System.Func<System.IServiceProvider, System.Object>(os.XamlClosure_40.Build), ((System.IServiceProvider)(context))));
            CO8.AddDeferred("BooleanSwitchOffTrackBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<System.Object>(new System.Func<System.IServiceProvider, System.Object>(os.XamlClosure_41.Build), ((System.IServiceProvider)(context))));
            CO8.AddDeferred("BooleanSwitchOffCircleBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<System.Object>(new System.Func<System.IServiceProvider, System.Object>(os.XamlClosure_42.Build), ((System.IServiceProvider)(context))));
            CO8.AddDeferred("BooleanSwitchOnTrackBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<System.Object>(new System.Func<System.IServiceProvider, System.Object>(os.XamlClosure_43.Build), ((System.IServiceProvider)(context))));
            CO8.AddDeferred("BooleanSwitchOnCircleBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<System.Object>(new System.Func<System.IServiceProvider, System.Object>(os.XamlClosure_44.Build), ((System.IServiceProvider)(context))));
            CO8.AddDeferred("MenuButtonHighlightBackgroundBrush", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<System.Object>(new System.Func<System.IServiceProvider, System.Object>(os.XamlClosure_45.Build), ((System.IServiceProvider)(context))));
            CO6.Add(CO7, ((Avalonia.Controls.IThemeVariantProvider)(CO8)));
            context.PopParent();
            if (((object)obj as Avalonia.StyledElement != null))
            {
                Avalonia.Controls.NameScope.SetNameScope(((Avalonia.StyledElement)((object)obj)), context.AvaloniaNameScope);
            }
            ;
            context.AvaloniaNameScope.Complete();
        }

        public static Avalonia.Controls.ResourceDictionary eji(System.IServiceProvider serviceProvider)
        {
            Avalonia.Controls.ResourceDictionary root = new Avalonia.Controls.ResourceDictionary();
            ejh(serviceProvider, root);
            return root;
        }

        public static void ejj(System.IServiceProvider serviceProvider, Avalonia.Styling.Styles root)
        {
            XamlIlContext.Context<Avalonia.Styling.Styles> context = new XamlIlContext.Context<Avalonia.Styling.Styles>(serviceProvider, new object[] {
                        ((object)(os.pm.Singleton))}, "avares://PasswordServer.Client/Styles/ControlStyles/PrisavoControlStyles.axaml");
            context.RootObject = root;
            context.IntermediateRoot = root;
            Avalonia.Styling.Styles obj = ((Avalonia.Styling.Styles)(root));
            Avalonia.Styling.Styles parent0 = ((Avalonia.Styling.Styles)(obj));
            context.PushParent(parent0);
            parent0.Add(((Avalonia.Styling.IStyle)(ehq(Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.CreateRootServiceProviderV3(((System.IServiceProvider)(context)))))));
            parent0.Add(((Avalonia.Styling.IStyle)(ehs(Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.CreateRootServiceProviderV3(((System.IServiceProvider)(context)))))));
            parent0.Add(((Avalonia.Styling.IStyle)(eiq(Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.CreateRootServiceProviderV3(((System.IServiceProvider)(context)))))));
            parent0.Add(((Avalonia.Styling.IStyle)(eis(Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.CreateRootServiceProviderV3(((System.IServiceProvider)(context)))))));
            context.PopParent();
            if (((object)obj as Avalonia.StyledElement != null))
            {
                Avalonia.Controls.NameScope.SetNameScope(((Avalonia.StyledElement)((object)obj)), context.AvaloniaNameScope);
            }
            ;
            context.AvaloniaNameScope.Complete();
        }

        public static Avalonia.Styling.Styles ejk(System.IServiceProvider serviceProvider)
        {
            Avalonia.Styling.Styles root = new Avalonia.Styling.Styles();
            ejj(serviceProvider, root);
            return root;
        }
    }
}
