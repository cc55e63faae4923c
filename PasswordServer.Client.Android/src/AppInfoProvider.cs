/*
 * Supplies the Android client's name and alias from localized resources and its version from the
 * installed package.
 */
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Resources;

namespace PasswordServer.Client.Android;

public class AppInfoProvider : IAppInfoProvider
{
    public string GetAppName()
    {
        return LocalizableStrings.AboutPage_ApplicationNameAndroidClient;
    }

    public string GetAppAlias()
    {
        return LocalizableStrings.AboutPage_ApplicationAliasAndroidClient;
    }

    public string GetAppVersion()
    {
        // AppInfo.Version is a System.Version, so this yields its dotted number form.
        return Microsoft.Maui.ApplicationModel.AppInfo.Version.ToString();
    }
}
