using System.Globalization;
using Avalonia.Data.Converters;

namespace PasswordServer.Client.Converters;

/// <summary>
/// True when every bound value is true.
/// </summary>
public class BooleanMultiConverter : IMultiValueConverter
{
    public object? Convert(IList<object?> values, Type targetType, object? parameter, CultureInfo culture) =>
        values.All(value => value is true);
}
