/*
 * Builds the language choices: the device-language option first, then one entry for each language
 * in SettingsProvider.ConfirmedLanguages.
 */
using PasswordServer.Client.Converters;
using PasswordServer.Client.Data;
using PasswordServer.Client.Providers.Implementations;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Resources;
using static PasswordServer.Client.Resources.Enums;
using PasswordServer.Client.Services.Interfaces;

namespace PasswordServer.Client.Services.Implementations;

public class ConfirmedLanguageService : ILanguageService
{
    public IEnumerable<LanguageData> AvailableLanguages()
    {
        var languages = new List<LanguageData>();
        languages.Add(new LanguageData()
        {
            LanguageCode = ISettingsProvider.DeviceSettingsLanguageCode,
            DisplayText = LocalizableStrings.SettingsView_DeviceLanguageSettingsLabel
        });

        foreach (LanguageCodes language in SettingsProvider.ConfirmedLanguages)
        {
            languages.Add(new LanguageData()
            {
                LanguageCode = language.ToString().Replace("_", "-"),
                DisplayText = EnumDescriptionConverter.GetEnumDescription(language)
            });
        }

        return languages;
    }
}
