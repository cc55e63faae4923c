using System.Globalization;
using Avalonia.Data;
using Avalonia.Data.Converters;

namespace PasswordServer.Client.Converters;

/// <summary>
/// Checks a radio button when the bound enum equals the parameter; checking it sets the parameter.
/// </summary>
public class EnumValueConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => Equals(value, parameter);

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        value is true ? parameter : BindingOperations.DoNothing;
}
