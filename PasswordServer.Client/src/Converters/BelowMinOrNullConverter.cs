using System.Globalization;
using Avalonia.Data.Converters;

namespace PasswordServer.Client.Converters;

/// <summary>
/// The bound size when it is below the minimum given as the parameter, otherwise null.
/// </summary>
public class BelowMinOrNullConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        var minimum = System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
        return value is double size && size < minimum ? size : null;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
