/*
 * Declares the client's settings contract: typed getters and setters for stored preferences and
 * state, list operations for servers and read announcements, a first-run defaults step, and change
 * events for auto-lock, workspace security and language.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PasswordServer.Client.Providers.Interfaces;

public interface ISettingsProvider
{
    /// <summary>
    /// Marker strings stored in place of a language code. SettingsProvider returns
    /// DeviceSettingsLanguageCode when no language has been chosen.
    /// </summary>
    public static string DeviceSettingsLanguageCode = "use-device-settings";
    public static string ServerSettingsLanguageCode = "use-server-settings";

    /// <summary>
    /// Returns before the defaults are written; in SettingsProvider the work runs on a background
    /// task.
    /// </summary>
    void EnsureFirstRunDefaults(bool biometricsAvailable);
    Task<bool> HasPerformedFirstRunSetup();
    Task FirstRunSetupCompleted();
    Task<bool> IsSettingsReviewRequiredAsync();
    Task SettingsReviewCompleted();
    Task<int> GetAutoLockTimeoutAsync();
    Task SetAutoLockTimeoutAsync(int timeout);
    event EventHandler<int> AutoLockTimeoutChanged;
    Task<bool> IsAutomaticOfflineSyncAsync();
    Task SetIsAutomaticOfflineSyncAsync(bool sync);
    Task<bool> SyncOfflineAttachmentsAsync();
    Task SetSyncOfflineAttachmentsAsync(bool sync);
    /// <summary>
    /// The flag decides the default returned when no option has been stored: device security with
    /// biometrics, otherwise no lock.
    /// </summary>
    Task<WorkspaceSecurityOption> GetWorkspaceSecuritySettingAsync(bool biometricsAvailable);
    Task SetWorkspaceSecuritySettingAsync(WorkspaceSecurityOption option);
    event EventHandler<WorkspaceSecurityOption> WorkspaceSecurityOptionChanged;
    Task<bool> IsServerListMemoryEnabledAsync();
    Task SetIsServerListMemoryEnabledAsync(bool enabled);
    Task<string?> GetSelectedLanguageAsync();
    Task SetSelectedLanguageAsync(string language);
    event EventHandler<string?> SelectedLanguageChanged;
    Task<IEnumerable<string>> GetServerList();
    Task AddServer(string server);
    Task RemoveServer(string server);
    /// <summary>
    /// Raw means the stored string, with no parsing and no default.
    /// </summary>
    Task<string?> GetServerRawAsync();
    Task SetServerRawAsync(string server);
    Task<string?> GetServerVersion();
    Task SetServerVersion(string serverVersion);
    Task<DateTimeOffset> GetLastRunningTime();
    Task SetLastRunningTime(DateTimeOffset time);
    Task<string?> GetTrustedCertHashAsync();
    Task SetTrustedCertHashAsync(string server);
    Task<List<string>> GetExperimentalFeaturesAsync();
    Task SetExperimentalFeaturesAsync(IEnumerable<string> features);
    Task<DateTimeOffset> GetLastReportedCritical();
    Task SetLastReportedCritical(DateTimeOffset lastReportedCritical);
    Task<bool> IsNeverReportCriticalSet();
    Task SetNeverReportCritical(bool neverReport);
    Task<IEnumerable<Guid>> GetReadAnnouncements();
    Task AddReadAnnouncement(Guid id);
    Task<bool> IsEnableBreadcrumbsInFutureAsync();
    Task SetEnableBreadcrumbsInFutureAsync(bool enable);
}
