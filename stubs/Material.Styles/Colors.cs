// Stands in for Material.Avalonia's colours (not served here): the swatches the app names, with
// their Material Design 500 shades.
using Avalonia.Media;

namespace Material.Colors;

public enum PrimaryColor
{
    Grey
}

public enum SecondaryColor
{
    Teal
}

public static class SwatchHelper
{
    public static IReadOnlyDictionary<Enum, Color> Lookup { get; } = new Dictionary<Enum, Color>
    {
        [PrimaryColor.Grey] = Color.Parse("#9E9E9E"),
        [SecondaryColor.Teal] = Color.Parse("#009688"),
    };
}
