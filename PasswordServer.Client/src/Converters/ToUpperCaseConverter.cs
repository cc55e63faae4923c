using System.Globalization;
using Avalonia.Data.Converters;

namespace PasswordServer.Client.Converters;

public class ToUpperCaseConverter : IValueConverter
{
    /// <summary>
    /// Uses the binding culture's casing rules; null stays null.
    /// </summary>
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        value?.ToString()?.ToUpper(culture);

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
