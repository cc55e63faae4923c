// Stands in for Material.Avalonia's theme (not served here): MaterialTheme hands every control's
// template on to Avalonia's Fluent theme and switches the application between light and dark.
using Avalonia;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Themes.Fluent;
using Material.Colors;

namespace Material.Styles.Themes;

public interface IBaseTheme
{
    ThemeVariant Variant { get; }
}

public interface ITheme
{
    IBaseTheme Base { get; }
    Color PrimaryColor { get; }
    Color SecondaryColor { get; }
}

public static class Theme
{
    private sealed record BaseTheme(ThemeVariant Variant) : IBaseTheme;

    private sealed record ColoredTheme(IBaseTheme Base, Color PrimaryColor, Color SecondaryColor) : ITheme;

    public static IBaseTheme Light { get; } = new BaseTheme(ThemeVariant.Light);
    public static IBaseTheme Dark { get; } = new BaseTheme(ThemeVariant.Dark);

    public static ITheme Create(IBaseTheme baseTheme, Color primary, Color secondary) =>
        new ColoredTheme(baseTheme, primary, secondary);
}

public class MaterialTheme : Avalonia.Styling.Styles
{
    private ITheme? _currentTheme;

    public MaterialTheme()
    {
        Add(new FluentTheme());
    }

    public PrimaryColor PrimaryColor { get; set; }
    public SecondaryColor SecondaryColor { get; set; }

    /// <summary>
    /// Setting it applies the theme's light or dark base to the application, and its colours as the
    /// accent resources.
    /// </summary>
    public ITheme? CurrentTheme
    {
        get => _currentTheme;
        set
        {
            _currentTheme = value;
            if (value is null)
            {
                return;
            }

            Resources["SystemAccentColor"] = value.PrimaryColor;
            Resources["MaterialSecondaryColor"] = value.SecondaryColor;
            if (Application.Current is { } application)
            {
                application.RequestedThemeVariant = value.Base.Variant;
            }
        }
    }
}

public static class MaterialThemeExtensions
{
    /// <summary>The first theme of that type among the application's styles.</summary>
    public static T LocateMaterialTheme<T>(this Application application) where T : MaterialTheme =>
        application.Styles.OfType<T>().FirstOrDefault()
        ?? throw new InvalidOperationException($"No {typeof(T).Name} in the application's styles.");
}
