/*
 * Offers device authentication on Android and iOS through the Plugin.Fingerprint library. It
 * requires both that the device supports it and that the workspace security setting is
 * DeviceSecurity.
 */
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Resources;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;

namespace PasswordServer.Client.Services.Implementations;

public class BiometricsService : Interfaces.IBiometricsService
{
    private ISettingsProvider SettingsProvider { get; }

    public BiometricsService(ISecureStorage storage, ISettingsProvider settingsProvider)
    {
        Storage = storage;
        SettingsProvider = settingsProvider;
    }

    private ISecureStorage Storage { get; }

    public async Task<bool> IsAvailableAsync()
    {
        // Other platforms report unavailable without asking the plugin.
        var androidOrIos = OperatingSystem.IsAndroid() || OperatingSystem.IsIOS(); 
        
        if (androidOrIos)
        {
            androidOrIos = await CrossFingerprint.Current.IsAvailableAsync(true);
        }

        return androidOrIos;
    }

    public async Task<bool> IsEnabledAsync()
    {
        // The availability result is handed to the setting lookup; enabled means the stored option
        // equals DeviceSecurity.
        return await SettingsProvider.GetWorkspaceSecuritySettingAsync(await IsAvailableAsync()) == WorkspaceSecurityOption.DeviceSecurity;
    }
    
    public async Task<bool> AuthenticateAsync()
    {
        if (await IsAvailableAsync() == false)
        {
            return false;
        }

        if (await IsEnabledAsync() == false)
        {
            return false;
        }

        // AllowAlternativeAuthentication lets the user fall back to the device's own unlock
        // method; only the Authenticated flag of the result is returned.
        return (await CrossFingerprint.Current.AuthenticateAsync(new AuthenticationRequestConfiguration( 
                   LocalizableStrings.BiometricSignInPrompt_Title, 
                   LocalizableStrings.BiometricSignInPrompt_Description)
               {
                   AllowAlternativeAuthentication = true
               })).Authenticated;

    }
}
