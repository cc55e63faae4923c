using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using CompiledAvaloniaXaml;
using PasswordServer.Client.Controls;

namespace PasswordServer.Client.Styles;

/// <summary>
/// The app's own styles, on top of the Material theme: the colour dictionaries, the compiled control
/// styles and the control style files.
/// </summary>
public class PrisavoStyles : Avalonia.Styling.Styles
{
    public PrisavoStyles()
    {
        var context = new XamlIlContext.Context<Avalonia.Styling.Styles>(XamlIlRuntimeHelpers.CreateRootServiceProviderV3(null), [], "avares://PasswordServer.Client/Styles/PrisavoStyles.axaml")
        {
            RootObject = this,
            IntermediateRoot = this
        };
        // The styles are pushed as parent before any Build call, and all of those calls take this
        // context.
        context.PushParent(this);

        var colors = CompiledStyles.BuildColors(context);
        // Each theme dictionary must hold Gradient0 to Gradient3 as Color values. A missing one
        // makes the cast below throw.
        foreach (var theme in colors.ThemeDictionaries.Values.OfType<ResourceDictionary>())
        {
            // Offsets of i / 3 give stops at 0, 1/3, 2/3 and 1, spread evenly along the diagonal
            // from top left to bottom right.
            theme["PrisavoGradientBrush"] = new LinearGradientBrush
            {
                StartPoint = new RelativePoint(0, 0, RelativeUnit.Relative),
                EndPoint = new RelativePoint(1, 1, RelativeUnit.Relative),
                GradientStops = [.. Enumerable.Range(0, 4).Select(i => new GradientStop((Color)theme[$"Gradient{i}"]!, i / 3d))]
            };
        }
        Resources.MergedDictionaries.Add(colors);

        // Sizes, fonts and brushes the styles and views look up that the colour dictionaries don't hold.
        Resources["ThemeCornerRadius"] = new CornerRadius(5);
        Resources["DialogCornerRadius"] = new CornerRadius(10);
        Resources["ThemeWidth"] = 400d;
        Resources["ThemeHeight"] = 50d;
        Resources["LogoWidth"] = 250d;
        Resources["UIFont"] = new FontFamily("fonts:Inter#Inter");
        // Chained assignment, so all three platform keys get 14.
        Resources["BaseFontSize"] = Resources["AndroidBaseFontSize"] = Resources["IosBaseFontSize"] = 14d;
        Resources["SignInFontSize"] = Resources["AndroidSignInFontSize"] = Resources["IosSignInFontSize"] = 18d;
        Resources["SmallButtonWidth"] = Resources["SmallButtonHeight"] = 40d;
        Resources["SmallButtonIconWidth"] = Resources["SmallButtonIconHeight"] = 20d;
        Resources["EditorBorderBrush"] = new SolidColorBrush(Color.FromUInt32(0x80808080));
        Resources["EditorBackgroundBrush"] = Brushes.Transparent;

        // Order matters: where selectors match equally, a style added later overrides an earlier
        // one.
        Add(CompiledStyles.BuildPrisavoControlStyles(context));
        // This adds its styles to this object directly instead of returning them for Add.
        ButtonStyles.PopulateButtonStyles(context, this);
        Add(CompiledStyles.BuildNotificationStyles(context));
        Add(CompiledStyles.BuildAutoCompleteBoxStyles(context));
        Add(CompiledStyles.BuildPopupStyles(context));
        Add(CompiledStyles.BuildNumericUpDownStyles(context));
        Add(CompiledStyles.BuildScrollViewerStyles(context));
        Add(CompiledStyles.BuildListBoxStyles(context));
        Add(CompiledStyles.BuildItemsControlStyles(context));
        // A form section: its header above its content.
        Add(new Avalonia.Styling.Style(x => Avalonia.Styling.Selectors.OfType<FormSection>(x))
        {
            Setters =
            {
                new Avalonia.Styling.Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<FormSection>((section, _) => new StackPanel
                {
                    Spacing = 5,
                    Margin = new Thickness(0, 10),
                    Children =
                    {
                        new TextBlock { Classes = { "Header" }, FontWeight = FontWeight.Bold, [!TextBlock.TextProperty] = section[!FormSection.HeaderProperty] },
                        new ContentPresenter { [!ContentPresenter.ContentProperty] = section[!FormSection.ContentProperty] }
                    }
                }))
            }
        });
        // These files are loaded from their axaml at run time and added after all the other
        // styles.
        foreach (var file in new[] { "Border", "ToggleSwitch" })
        {
            // The constructor's URI is only the base; Source is already absolute.
            Add(new StyleInclude(new Uri("avares://PasswordServer.Client/"))
            {
                Source = new Uri($"avares://PasswordServer.Client/Styles/ControlStyles/{file}.axaml")
            });
        }
    }
}
