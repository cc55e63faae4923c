using System.Globalization;
using Avalonia.Data.Converters;

namespace PasswordServer.Client.Converters;

public class IsNotNullConverter : IValueConverter
{
    /// <summary>
    /// False only for null; empty strings and zero count as set.
    /// </summary>
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value != null;

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
