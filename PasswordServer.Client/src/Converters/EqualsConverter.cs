using System.Globalization;
using Avalonia.Data.Converters;

namespace PasswordServer.Client.Converters;

public class EqualsConverter : IValueConverter
{
    /// <summary>
    /// Equals compares boxed values by type too: a value of 1 and a parameter of "1" are not equal.
    /// Two nulls are equal.
    /// </summary>
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => Equals(value, parameter);

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
