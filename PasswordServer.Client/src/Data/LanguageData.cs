namespace PasswordServer.Client.Data;

/// <summary>
/// A language the user can pick: its code (or one of the settings codes) and the text shown for it.
/// </summary>
public class LanguageData
{
    public string LanguageCode { get; set; } = string.Empty;
    public string DisplayText { get; set; } = string.Empty;
}
