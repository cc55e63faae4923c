/*
 * Builds the app's name, alias and version text from IAppInfoProvider, placing the version number
 * into the localized About-page format string. It reads neither the database nor secure storage
 * itself, though it passes both to the base class.
 */
using PasswordServer.Client.Data;
using PasswordServer.Client.DataAccess.Interfaces;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Resources;
using Prisavo.Client.SQLite;

namespace PasswordServer.Client.DataAccess.Implementations;

public class ServerInfoDataAccess : DataAccessBase, IServerInfoDataAccess
{
    private readonly IAppInfoProvider _applicationService;
    public ServerInfoDataAccess(ISettingsProvider settings, IDatabase database, ISecureStorage storage, IAppInfoProvider applicationService) : base(settings, database, storage)
    {
        _applicationService = applicationService;
    }

    public ApplicationInfo GetApplicationInfo(CancellationToken token = default)
    {
        return new ApplicationInfo
        {
            Name = _applicationService.GetAppName(),
            Alias = _applicationService.GetAppAlias(),
            Version = string.Format(LocalizableStrings.AboutPage_VersionText, _applicationService.GetAppVersion()),
        };
    }
}
