using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using Avalonia.Data.Converters;

namespace PasswordServer.Client.Converters;

/// <summary>
/// An enum value's [Description]; a value without one shows its own name.
/// </summary>
public class EnumDescriptionConverter : IValueConverter
{
    /// <summary>
    /// Combined flags or undefined values have no field of that name, so their ToString is shown,
    /// e.g. "5".
    /// </summary>
    public static string GetEnumDescription(Enum value) =>
        value.GetType().GetField(value.ToString())?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();

    /// <summary>
    /// Non-enum values pass through unchanged.
    /// </summary>
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        value is Enum member ? GetEnumDescription(member) : value;

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
