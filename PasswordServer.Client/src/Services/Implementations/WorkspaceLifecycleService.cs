/*
 * Locks and unlocks the workspace with biometrics or a PIN, keeping the setup marker, PIN length
 * and PIN hash in secure storage under fixed keys. Setup asks for a PIN only when application
 * security is chosen and no hash exists, then writes the marker "2". IsWorkspaceLockedAsync turns
 * an older "1" marker into "2" and deletes the PIN hash. It reports locked only while the
 * in-memory flag is set, setup exists, a lock option is active and reauthentication or offline
 * mode is possible. UnlockWorkspaceAsync clears the flag on success, and LockWorkspace sets it,
 * stops auto-lock monitoring and raises WorkspaceLocked.
 */
using Avalonia.Controls.ApplicationLifetimes;
using Microsoft.Extensions.DependencyInjection;
using PasswordServer.Client.Exceptions;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Resources;
using PasswordServer.Client.Services.Interfaces;
using Prisavo.Client.Authentication;
using System;
using System.Threading.Tasks;

namespace PasswordServer.Client.Services.Implementations;
public class WorkspaceLifecycleService(
    IOfflineAccountAuthenticationService accountAuthenticationService,
    IBiometricsService biometricsService,
    IDialogService dialogService,
    ISecureStorage storage,
    IEncryptionService encryptionService,
    IToastService toastService,
    IOfflineService offlineService,
    ISettingsProvider settingsProvider) : IWorkspaceLifecycleService
{
    /// <summary>
    /// Starts locked, so the first check after launch can demand an unlock; only a successful
    /// UnlockWorkspaceAsync clears it.
    /// </summary>
    private bool _isLocked = true;
    private const string WorkspaceSetupKey = "FECBF587-E7E3-41D8-BB36-3500AC68F228";
    private const string PinHashKey = "8DD9AD4E-B77A-409E-A2A3-71130CEBF1E1";
    private const string PinLengthKey = "44B1D304-A786-4ECA-9388-1E322B5D22AB";
    private IOfflineAccountAuthenticationService AccountAuthenticationService { get; } = accountAuthenticationService;
    private IBiometricsService BiometricsService { get; } = biometricsService;
    private IDialogService DialogService { get; } = dialogService;
    private ISecureStorage Storage { get; } = storage;
    private IEncryptionService EncryptionService { get; } = encryptionService;
    private IOfflineService OfflineService { get; } = offlineService;
    private IToastService ToastService { get; } = toastService;
    private ISettingsProvider SettingsProvider { get; } = settingsProvider;

    public async Task<bool> SetupWorkspaceAsync(WorkspaceSecurityOption option)
    {
        //requires the use of pin since biometrics are no longer available
        if(option == WorkspaceSecurityOption.ApplicationSecurity && string.IsNullOrEmpty(await Storage.GetAsync(PinHashKey)))
        {
            var pin = await DialogService.ShowSetupWorkspaceDialog(6);
            // A null or empty PIN means the user aborted, so nothing is stored and the workspace
            // is not marked as set up.
            if (string.IsNullOrEmpty(pin))
            {
                ToastService.ToastInfo(LocalizableStrings.ToastInfo_PinAborted);
                return false;
            }

            // The length is kept for the unlock dialog. Only a hash of the PIN is stored, and
            // CheckPinValueAsync compares against it later.
            await Storage.SetAsync(PinLengthKey, pin.Length.ToString());
            await Storage.SetAsync(PinHashKey, EncryptionService.GenerateHash(pin));

            ToastService.ToastSuccess(LocalizableStrings.ToastSuccess_PinSet);
        }

        // Written for every option, including when a PIN already existed.
        await Storage.SetAsync(WorkspaceSetupKey, "2");

        return true;
    }

    public async Task<bool> IsWorkspaceLockedAsync() 
    {
        //handles upgrade scenario where value has not been written to disk yet
        var fingerprintSetup = await Storage.GetAsync(WorkspaceSetupKey);
        // The old marker drops the PIN hash, so a device without biometrics counts as not set up
        // until a new PIN is stored.
        if (fingerprintSetup == "1")
        {
            //delete pin hash
            await Storage.DeleteAsync(PinHashKey);

            await Storage.SetAsync(WorkspaceSetupKey, "2");
        }

        // Without biometrics, setup counts only if a PIN hash exists.
        var biometricsAvailable = await BiometricsService.IsAvailableAsync();

        //Use PIN as setup key if biometrics are not available
        var setupValue = biometricsAvailable
            ? await Storage.GetAsync(WorkspaceSetupKey)
            : await Storage.GetAsync(PinHashKey);

        // Conditions short-circuit, so once the flag is clear the settings and authentication
        // services are not queried.
        if (_isLocked && !string.IsNullOrEmpty(setupValue) && 
            await SettingsProvider.GetWorkspaceSecuritySettingAsync(biometricsAvailable) != WorkspaceSecurityOption.NoLock && 
            (await AccountAuthenticationService.CanReauthenticateAsync() || await OfflineService.IsOfflineAsync()))
        {
            return true;
        }

        return false;
    }

    public void LockWorkspace()
    {
        _isLocked = true;

        // Resolved from the app host at call time, so the host must be built before the workspace
        // is locked.
        var auto = App.Current.Host!.Services.GetRequiredService<IAutoLockTimeoutMonitor>();
        // Unregisters whichever root the app lifetime has; other lifetimes skip this step.
        if (App.Current.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            auto.Unregister(desktop.MainWindow!);
        }
        else if (App.Current.ApplicationLifetime is ISingleViewApplicationLifetime singleView)
        {
            auto.Unregister(singleView.MainView!);
        }

        // Raised after the flag is set, so handlers already see the workspace as locked.
        WorkspaceLocked?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Unlocks the workspace either by using biometrics
    /// or by prompting the user for the pin.
    /// </summary>
    /// <returns>True if the workspace has been unlocked.</returns>
    public async Task<bool> UnlockWorkspaceAsync()
    {
        bool unlockedWorkspace;

        var biometricsAvailable = await BiometricsService.IsAvailableAsync();
        // Biometrics are used only when both available and enabled; otherwise the PIN dialog runs.
        if (biometricsAvailable && await BiometricsService.IsEnabledAsync())
        {
            unlockedWorkspace = await BiometricsService.AuthenticateAsync();
        }
        else
        {
            //We should always have a pin length if the workspace is setup.
            int pinLength = int.Parse(await Storage.GetAsync(PinLengthKey) ?? throw new SetupWorkspaceException());

            // Reading the stored length throws SetupWorkspaceException when it is missing and
            // FormatException when it is not a number.
            unlockedWorkspace = await DialogService.ShowUnlockWorkspaceDialog(pinLength);
        }

        // A failed attempt leaves the workspace locked.
        _isLocked = !unlockedWorkspace;

        return unlockedWorkspace;
    }

    /// <summary>
    /// Checks a given pin against the pin hash in persistent storage.
    /// </summary>
    /// <param name="pin">The pin to compare to storage.</param>
    /// <returns>true if the pin and pinHash match.</returns>
    public async Task<bool> CheckPinValueAsync(string pin) 
    {
        var pinHash = await Storage.GetAsync(PinHashKey);
        var pinInputHash = EncryptionService.GenerateHash(pin);
        
        // Compares hash strings, so GenerateHash must give the same output for a PIN as when it
        // was stored.
        return pinHash == pinInputHash;
    }

    public event EventHandler? WorkspaceLocked;
}
