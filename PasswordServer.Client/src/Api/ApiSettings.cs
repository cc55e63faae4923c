/*
 * Provides per-platform API settings: an interface, a base class holding request header names and
 * a static version field, and mobile and desktop variants whose platform subclasses supply the app
 * identifier.
 */
namespace PasswordServer.Client.Api;

public interface IApiSettings
{
    string RedirectUri { get; }
    
    string AppIdentifier { get; }
    
    int CurrentApiVersion { get; }
    
    int ApiVersion { get; }
}

public abstract class ApiSettings
{
    /// <summary>
    /// A mutable static field, separate from IApiSettings.ApiVersion, which the variants below
    /// report as 7.
    /// </summary>
    public static int ApiVersion = 6;
    public const string TwoFactorHeader = "X-Prisavo-OTP";
    public const string TwoFactorProviderHeader = "X-Prisavo-OTP-Provider";
    public const string ClientIdentifierHeader = "X-Prisavo-Client-Identifier";
    public const string ClientVersionHeader = "X-Prisavo-Client-Version-Number";
    public const string MacAddressesHeader = "X-Prisavo-MAC-Addresses";
}

public class MobileApiSettings : ApiSettings, IApiSettings
{
    /// <summary>
    /// Implemented explicitly, so these values are readable only through an IApiSettings reference.
    /// </summary>
    string IApiSettings.RedirectUri  => "ppsredirect://callback";
    
    /// <summary>
    /// Getter-only auto-property, so it stays null unless a subclass overrides it.
    /// </summary>
    public virtual string AppIdentifier { get; }
    
    int IApiSettings.CurrentApiVersion => 7;

    int IApiSettings.ApiVersion =>  7;
}

public class DesktopApiSettings : ApiSettings, IApiSettings
{
    /// <summary>
    /// Desktop redirects go to the local loopback address.
    /// </summary>
    string IApiSettings.RedirectUri  => "http://127.0.0.1";
    
    public virtual string AppIdentifier { get; }
    
    int IApiSettings.CurrentApiVersion => 7;

    int IApiSettings.ApiVersion =>  7;
}


public class MobileIosApiSettings : MobileApiSettings
{
    public override string AppIdentifier => "{IOS-APP-IDENTIFIER-PLACEHOLDER}";
}

public class MobileAndroidApiSettings : MobileApiSettings
{
    public override string AppIdentifier  => "{ANDROID-APP-IDENTIFIER-PLACEHOLDER}";
}

public class DesktopLinuxApiSettings : DesktopApiSettings
{
    public override string AppIdentifier => "{LINUX-APP-IDENTIFIER-PLACEHOLDER}";
}

public class DesktopMacApiSettings : DesktopApiSettings
{
    public override string AppIdentifier => "{MAC-APP-IDENTIFIER-PLACEHOLDER}";
}

public class DesktopWindowsApiSettings : DesktopApiSettings
{
    public override string AppIdentifier => "{WINDOWS-APP-IDENTIFIER-PLACEHOLDER}";
}

public static class ApiVersions
{
    /// <summary>
    /// Same value as the default of the static ApiSettings.ApiVersion field.
    /// </summary>
    public const int TwoFactorVersion = 6;
}
