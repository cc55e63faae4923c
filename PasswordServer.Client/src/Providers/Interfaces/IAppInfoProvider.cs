/*
 * Supplies the application's name, alias and version as strings.
 */
namespace PasswordServer.Client.Providers.Interfaces
{
    public interface IAppInfoProvider
    {
        string GetAppName();
        string GetAppAlias();
        string GetAppVersion();
    }
}
