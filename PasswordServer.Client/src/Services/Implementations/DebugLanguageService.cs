using PasswordServer.Client.Converters;
using PasswordServer.Client.Data;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Resources;
using static PasswordServer.Client.Resources.Enums;
using PasswordServer.Client.Services.Interfaces;

namespace PasswordServer.Client.Services.Implementations;

/// <summary>
/// A language service that supplies all languages for use in a debug environment. Do not use in production, this
/// provides languages that have not had their translations confirmed.
/// </summary>
public class DebugLanguageService : ILanguageService
{
    public IEnumerable<LanguageData> AvailableLanguages()
    {
        var languages = new List<LanguageData>();
        languages.Add(new LanguageData()
        {
            LanguageCode = ISettingsProvider.DeviceSettingsLanguageCode,
            DisplayText = LocalizableStrings.SettingsView_DeviceLanguageSettingsLabel
        });
        
        // Debug builds also offer the server-chosen language option, which the confirmed list does
        // not.
        languages.Add(new LanguageData()
        {
            LanguageCode = ISettingsProvider.ServerSettingsLanguageCode,
            DisplayText = LocalizableStrings.SettingsView_ServerLanguageSettingsLabel
        });

        // Every enum value is listed, including unconfirmed translations, each formatted with
        // underscores turned into hyphens.
        foreach (LanguageCodes language in Enum.GetValues(typeof(LanguageCodes)))
        {
            languages.Add(new LanguageData()
            {
                LanguageCode = language.ToString().Replace("_", "-"),
                DisplayText = EnumDescriptionConverter.GetEnumDescription(language)
            });
        }

        // Order is device option, server option, then the enum's declared order.
        return languages;
    }
}
