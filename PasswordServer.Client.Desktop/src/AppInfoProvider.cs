using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Resources;

namespace PasswordServer.Client.Desktop;

public class AppInfoProvider : IAppInfoProvider
{
    public string GetAppName() => LocalizableStrings.AboutPage_ApplicationNameDesktopClient;

    public string GetAppAlias() => LocalizableStrings.AboutPage_ApplicationAliasDesktopClient;

    public string GetAppVersion() => typeof(App).Assembly.GetName().Version!.ToString();
}
