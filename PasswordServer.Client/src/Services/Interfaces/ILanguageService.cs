/*
 * Lists the languages the client offers as LanguageData entries.
 */
namespace PasswordServer.Client.Services.Interfaces;

public interface ILanguageService
{
    IEnumerable<PasswordServer.Client.Data.LanguageData> AvailableLanguages();
}
