using System.ComponentModel;
using System.Globalization;

namespace PasswordServer.Client.Resources;

/// <summary>
/// The localized strings by key, for bindings; changing the culture refreshes every bound string.
/// </summary>
public class TranslationSource : INotifyPropertyChanged
{
    public static TranslationSource Instance { get; } = new();

    private CultureInfo? _currentCulture;

    public string this[string key] => LocalizableStrings.ResourceManager.GetString(key, _currentCulture) ?? key;

    public CultureInfo? CurrentCulture
    {
        get => _currentCulture;
        set
        {
            _currentCulture = value;
            LocalizableStrings.Culture = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;
}
