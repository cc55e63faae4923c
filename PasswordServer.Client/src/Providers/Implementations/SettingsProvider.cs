/*
 * Keeps the client's user settings as strings in ISecureStorage under fixed keys and turns them
 * into typed values on each read. Getters fall back to a default when a value is missing or does
 * not parse, so most settings need no initial write. Lists are stored as JSON arrays, except
 * experimental features, which are joined with semicolons. A stored settings version drives
 * one-time steps that seed defaults, and setting auto-lock, workspace security or language raises
 * a change event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Providers.Interfaces;
using static PasswordServer.Client.Resources.Enums;

namespace PasswordServer.Client.Providers.Implementations;

public class SettingsProvider : ISettingsProvider
{
    /// <summary>
    /// Highest migration step. EnsureFirstRunDefaults runs every step above the stored version up
    /// to this value; a step with no case in the switch is simply counted as done.
    /// </summary>
    private const int SettingsVersion = 5;

    /// <summary>
    /// Storage keys are fixed opaque strings. Renaming one leaves the old value unreachable, and
    /// the matching getter then returns its default.
    /// </summary>
    private const string AutoLockKey = "4DC33BBC-43CF-4A11-8349-19B2142FEADD";
    private const string AutomaticOfflineSyncKey = "A43A06FE-84B5-4FE7-92DC-58F898029082";
    private const string SyncOfflineAttachmentsKey = "AC87A18C-ABB3-4E09-9D17-578CB7A602CC";
    private const string WorkspaceSecurityKey = "B06945B7-18D9-4229-B762-9FB983E44362";
    private const string ServerKey = "A676B363-5337-4052-8F85-B3CEA61FA55A";
    private const string LastActivityKey = "E2136303-94F1-48E8-8975-71D634FDE847";
    private const string SettingsVersionKey = "3AFEB991-8EC6-4175-BB14-7508E1141415";
    private const string IsServerListMemoryEnabledKey = "af13ba56-b3db-4d26-a709-3daea3ff919e";
    private const string ServerListKey = "371dc2b8-0412-4e84-80e8-07ad5d54b3d5";
    private const string HasCompletedSetupKey = "6F81B621-C205-4C56-BE8A-957C6D6214E6";
    private const string TrustedCertHashKey = "6387C3B3-7FE9-4D79-98FA-BA9C5A77312F";
    private const string ServerVersionKey = "2EC07651-9BC9-4C60-9EA9-05604CDB7E89";
    private const string SettingsReviewKey = "677A4E6F-836B-4123-84B7-C08760437AF3";
    private const string ExperimentalFeaturesKey = "FB2CCE60-2610-4723-A4A9-4BC52A9B174B";
    private const string SelectedLanguageKey = "D2A0B018-7021-4C35-AED2-08DAC59BD38A";
    private const string LastReportedCriticalKey = "6E426D7B-DE51-4312-920C-B8869417611D";
    private const string NeverReportCriticalKey = "20CA2348-6C24-4EB5-8ACB-18BC676F7121";
    private const string ReadAnnouncementsKey = "3FA36B3C-CB4A-4F32-A21C-583653B5DC24";
    private const string EnableBreadcrumbsInFutureKey = "9251FCA2-E502-4735-A5CA-2E6ACD2598AB";


    public SettingsProvider(ISecureStorage storage) => Storage = storage;

    private ISecureStorage Storage { get; }

    public static List<LanguageCodes> ConfirmedLanguages =
    [
        LanguageCodes.en,
        LanguageCodes.cs,
        LanguageCodes.de,
        LanguageCodes.es,
        LanguageCodes.fi,
        LanguageCodes.fr,
        LanguageCodes.he,
        LanguageCodes.hu,
        LanguageCodes.it,
        LanguageCodes.ja,
        LanguageCodes.nl,
        LanguageCodes.no,
        LanguageCodes.pl,
        LanguageCodes.pt,
        LanguageCodes.ro,
        LanguageCodes.sv
    ];

    /// <summary>
    /// Starts the migration on a background task and returns at once, so callers cannot wait for
    /// it, and reads made just after may still see old values. Example: stored version 2 runs steps
    /// 3, 4 and 5, of which only 5 does work (breadcrumbs on), then stores 5. A fresh install runs
    /// steps 1 to 5.
    /// </summary>
    public void EnsureFirstRunDefaults(bool biometricsAvailable)
    {
        Task.Run(async () =>
        {
            // A missing or unreadable version counts as 0, so a fresh install runs every step.
            if (!int.TryParse(await Storage.GetAsync(SettingsVersionKey), out var version))
            {
                version = 0;
            }

            if (version == SettingsVersion)
            {
                return;
            }

            // Moves to the first step not yet applied; steps then run in ascending order.
            version++;

            // A version above SettingsVersion skips the loop and is overwritten with SettingsVersion.
            while (version <= SettingsVersion)
            {
                switch (version)
                {
                    case 1:
                        // Seeds an auto-lock timeout of 15 and the workspace security that
                        // GetWorkspaceSecuritySettingAsync would default to; the setter also
                        // raises WorkspaceSecurityOptionChanged.
                        await SetAutoLockTimeoutAsync(15);
                        await SetWorkspaceSecuritySettingAsync(biometricsAvailable
                            ? WorkspaceSecurityOption.DeviceSecurity
                            : WorkspaceSecurityOption.NoLock);
                        break;
                    case 2:
                        // Flags a settings review as required until SettingsReviewCompleted or
                        // FirstRunSetupCompleted writes false.
                        await Storage.SetAsync(SettingsReviewKey, "true");
                        break;
                    case 5:
                        await SetEnableBreadcrumbsInFutureAsync(true);
                        break;
                }

                version++;
            }

            // The version is stored only after every step, so if a step throws, the stored version
            // stays as it was and the steps run again the next time this is called.
            await Storage.SetAsync(SettingsVersionKey, SettingsVersion.ToString());
        });
    }

    /// <summary>
    /// Boolean settings read true only when the stored text parses as true; missing or malformed
    /// values count as false, as in the similar getters below.
    /// </summary>
    public async Task<bool> HasPerformedFirstRunSetup() =>
        bool.TryParse(await Storage.GetAsync(HasCompletedSetupKey), out var hasSetup) && hasSetup;

    /// <summary>
    /// Finishing setup also clears the review flag that migration step 2 may have set.
    /// </summary>
    public async Task FirstRunSetupCompleted()
    {
        await Storage.SetAsync(HasCompletedSetupKey, "true");
        await Storage.SetAsync(SettingsReviewKey, "false");
    }

    public async Task<bool> IsSettingsReviewRequiredAsync() =>
        bool.TryParse(await Storage.GetAsync(SettingsReviewKey), out var reviewRequired) && reviewRequired;

    public async Task SettingsReviewCompleted()
    {
        await Storage.SetAsync(SettingsReviewKey, "false");
    }

    /// <summary>
    /// Missing or non-numeric values read as 0.
    /// </summary>
    public async Task<int> GetAutoLockTimeoutAsync() =>
        int.TryParse(await Storage.GetAsync(AutoLockKey), out var timeout) ? timeout : 0;

    public async Task SetAutoLockTimeoutAsync(int timeout)
    {
        // The event is raised on a thread-pool task that is not awaited, so handlers run on
        // another thread and may run before the value reaches storage. They should use the value
        // passed rather than reading it back.
        _ = Task.Run(() => AutoLockTimeoutChanged?.Invoke(this, timeout));
        await Storage.SetAsync(AutoLockKey, timeout.ToString());
    }

    public async Task<bool> IsAutomaticOfflineSyncAsync() =>
        bool.TryParse(await Storage.GetAsync(AutomaticOfflineSyncKey), out var isAutomatic) && isAutomatic;

    public async Task SetIsAutomaticOfflineSyncAsync(bool sync)
    {
        await Storage.SetAsync(AutomaticOfflineSyncKey, sync.ToString());
    }

    public async Task<bool> SyncOfflineAttachmentsAsync() =>
        bool.TryParse(await Storage.GetAsync(SyncOfflineAttachmentsKey), out var isAutomatic) && isAutomatic;

    public async Task SetSyncOfflineAttachmentsAsync(bool sync)
    {
        await Storage.SetAsync(SyncOfflineAttachmentsKey, sync.ToString());
    }

    /// <summary>
    /// An unset or unparsable value gives the biometrics-based default without storing it. This
    /// matches what migration step 1 writes.
    /// </summary>
    public async Task<WorkspaceSecurityOption> GetWorkspaceSecuritySettingAsync(bool biometricsAvailable) =>
        Enum.TryParse(await Storage.GetAsync(WorkspaceSecurityKey), out WorkspaceSecurityOption option)
            ? option
            : biometricsAvailable
                ? WorkspaceSecurityOption.DeviceSecurity
                : WorkspaceSecurityOption.NoLock;

    public async Task SetWorkspaceSecuritySettingAsync(WorkspaceSecurityOption option)
    {
        await Storage.SetAsync(WorkspaceSecurityKey, option.ToString());
        // Raised on the caller's thread and only after the write finishes, unlike the auto-lock
        // and language events.
        WorkspaceSecurityOptionChanged?.Invoke(this, option);
    }

    /// <summary>
    /// Defaults to enabled: only a stored value that parses as false turns it off. Missing or
    /// malformed text counts as true.
    /// </summary>
    public async Task<bool> IsServerListMemoryEnabledAsync() =>
        !bool.TryParse(await Storage.GetAsync(IsServerListMemoryEnabledKey), out var isEnabled) || isEnabled;

    public async Task SetIsServerListMemoryEnabledAsync(bool enabled)
    {
        await Storage.SetAsync(IsServerListMemoryEnabledKey, enabled.ToString());
    }

    public event EventHandler<int>? AutoLockTimeoutChanged;
    public event EventHandler<string?>? SelectedLanguageChanged;

    public event EventHandler<WorkspaceSecurityOption>? WorkspaceSecurityOptionChanged;

    /// <summary>
    /// No stored list, or a stored JSON null, gives an empty sequence. Malformed JSON makes the
    /// deserializer throw.
    /// </summary>
    public async Task<IEnumerable<string>> GetServerList() =>
        (await Storage.GetAsync(ServerListKey) is { } servers
            ? JsonSerializer.Deserialize<List<string>>(servers)
            : null) ?? [];

    /// <summary>
    /// Read, modify, rewrite. A server already present by exact, case-sensitive match is not added
    /// again, and the list is written back even when unchanged.
    /// </summary>
    public async Task AddServer(string server)
    {
        var storedServers = await Storage.GetAsync(ServerListKey);
        var serverNames = (storedServers != null ? JsonSerializer.Deserialize<List<string>>(storedServers) : null) ?? [];
        if (!serverNames.Contains(server))
        {
            serverNames.Add(server);
        }

        await Storage.SetAsync(ServerListKey, JsonSerializer.Serialize(serverNames));
    }

    public async Task RemoveServer(string server)
    {
        var storedServers = await Storage.GetAsync(ServerListKey);
        var serverNames = (storedServers != null ? JsonSerializer.Deserialize<List<string>>(storedServers) : null) ?? [];
        // Only the first match is removed; a server that is not in the list leaves it as it was.
        serverNames.Remove(server);

        await Storage.SetAsync(ServerListKey, JsonSerializer.Serialize(serverNames));
    }

    public async Task<IEnumerable<Guid>> GetReadAnnouncements() =>
        (await Storage.GetAsync(ReadAnnouncementsKey) is { } announcements
            ? JsonSerializer.Deserialize<List<Guid>>(announcements)
            : null) ?? [];

    /// <summary>
    /// Same read, add-if-absent, rewrite pattern as AddServer, keyed by announcement id.
    /// </summary>
    public async Task AddReadAnnouncement(Guid id)
    {
        var storedRead = await Storage.GetAsync(ReadAnnouncementsKey);
        var read =
            (storedRead != null ? JsonSerializer.Deserialize<List<Guid>>(storedRead) : null) ?? [];
        if (!read.Contains(id))
        {
            read.Add(id);
        }

        await Storage.SetAsync(ReadAnnouncementsKey, JsonSerializer.Serialize(read));
    }

    public async Task<string?> GetServerRawAsync() => await Storage.GetAsync(ServerKey);

    public async Task SetServerRawAsync(string server)
    {
        await Storage.SetAsync(ServerKey, server);
    }

    /// <summary>
    /// An unset or unreadable time gives DateTimeOffset.MinValue, which is earlier than any real
    /// time.
    /// </summary>
    public async Task<DateTimeOffset> GetLastRunningTime() =>
        DateTimeOffset.TryParse(await Storage.GetAsync(LastActivityKey), out var time) ? time : DateTimeOffset.MinValue;

    public async Task SetLastRunningTime(DateTimeOffset time)
    {
        // Uses the default text format, which keeps whole seconds and the offset, so the value
        // read back drops any fraction of a second. The critical-report time below uses the
        // round-trip format instead.
        await Storage.SetAsync(LastActivityKey, time.ToString());
    }

    public async Task<string?> GetTrustedCertHashAsync() => await Storage.GetAsync(TrustedCertHashKey);

    public async Task SetTrustedCertHashAsync(string server)
    {
        await Storage.SetAsync(TrustedCertHashKey, server);
    }

    /// <summary>
    /// Unset gives an empty list; otherwise the text is split on semicolons. Features a and b read
    /// back from a;b, and an empty stored string reads back as one empty entry.
    /// </summary>
    public async Task<List<string>> GetExperimentalFeaturesAsync() =>
        (await Storage.GetAsync(ExperimentalFeaturesKey))?.Split(';').ToList() ?? [];

    public async Task SetExperimentalFeaturesAsync(IEnumerable<string> features) =>
        await Storage.SetAsync(ExperimentalFeaturesKey, String.Join(';', features));

    public async Task<string?> GetServerVersion() => await Storage.GetAsync(ServerVersionKey);

    public async Task SetServerVersion(string serverVersion) =>
        await Storage.SetAsync(ServerVersionKey, serverVersion);

    /// <summary>
    /// With nothing stored, the DeviceSettingsLanguageCode marker is returned instead of null.
    /// </summary>
    public async Task<string?> GetSelectedLanguageAsync() =>
        await Storage.GetAsync(SelectedLanguageKey) ?? ISettingsProvider.DeviceSettingsLanguageCode;

    public async Task SetSelectedLanguageAsync(string language)
    {
        // As with the auto-lock event, handlers run on a separate task and may run before the new
        // language is stored.
        _ = Task.Run(() => SelectedLanguageChanged?.Invoke(this, language));
        await Storage.SetAsync(SelectedLanguageKey, language);
    }

    public async Task<DateTimeOffset> GetLastReportedCritical() =>
        DateTimeOffset.TryParse(await Storage.GetAsync(LastReportedCriticalKey), out var time) ? time : DateTimeOffset.MinValue;

    // Kept to the tick ("O"), so an error logged in the same second before the answer is not
    // offered again.
    public async Task SetLastReportedCritical(DateTimeOffset lastReportedCritical) =>
        await Storage.SetAsync(LastReportedCriticalKey, lastReportedCritical.ToString("O"));

    public async Task<bool> IsNeverReportCriticalSet() =>
        bool.TryParse(await Storage.GetAsync(NeverReportCriticalKey), out var isSet) && isSet;

    public async Task SetNeverReportCritical(bool neverReport) =>
        await Storage.SetAsync(NeverReportCriticalKey, neverReport.ToString());

    public async Task<bool> IsEnableBreadcrumbsInFutureAsync() =>
        bool.TryParse(await Storage.GetAsync(EnableBreadcrumbsInFutureKey), out var isEnabled) && isEnabled;

    public async Task SetEnableBreadcrumbsInFutureAsync(bool enable) =>
        await Storage.SetAsync(EnableBreadcrumbsInFutureKey, enable.ToString());
}
