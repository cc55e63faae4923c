/*
 * Decides whether a server version is still supported by checking it against registered cutoffs,
 * and informs the user through message boxes. Cutoffs are checked in registration order. A cutoff
 * applies when its condition is absent or true, the server is older than the cutoff's version, and
 * its active date, if any, has passed. A warning lets checking go on, while a rejection returns
 * false at once.
 */
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PasswordServer.Client.Services.Implementations
{
    public class ServerVersionCutoffService(IDialogService dialogService) : IServerVersionCutoffService
    {
        private List<ServerVersionCutoff> _serverVersionCutoffs = new List<ServerVersionCutoff>();

        private IDialogService DialogService { get; } = dialogService;

        public async Task<bool> CheckServerVersion(string serverVersion)
        {
            // Drops a suffix after the first dash; for example, "2.3.1-beta" becomes "2.3.1".
            // Version.Parse throws on text it cannot read, such as a bare "2".
            if (serverVersion.Contains("-"))
            {
                serverVersion = serverVersion.Split('-')[0];
            }

            var version = Version.Parse(serverVersion!);
            foreach (var cutoff in _serverVersionCutoffs)
            {
                var cutoffVersion = Version.Parse(cutoff.Version);
                if(cutoff.Condition == null || cutoff.Condition())
                {
                    if (version < cutoffVersion)
                    {
                        // A cutoff is skipped until the local time has passed its ActiveDate.
                        if(cutoff.ActiveDate.HasValue && DateTime.Now <= cutoff.ActiveDate)
                        {
                            continue;
                        }

                        // Without a cutoff date, an older version is rejected outright.
                        if (cutoff.CutoffDate == null)
                        {
                            await DialogService.ShowMessageBox(Resources.LocalizableStrings.SignInView_ServerVersionNotSupportedError, Resources.LocalizableStrings.SignInView_ServerVersionNotSupportedErrorTitle, Resources.LocalizableStrings.MessageBox_Ok, Resources.LocalizableStrings.MessageBox_Cancel);
                            return false;
                        }

                        // Before the cutoff date the user is only warned, with the days left
                        // rounded up, so 1.2 days shows 2. On or after that date the version is
                        // rejected.
                        if (DateTime.Now < cutoff.CutoffDate)
                        {
                            await DialogService.ShowMessageBox(string.Format(Resources.LocalizableStrings.SignInView_TimeLimitedSupportAlertMessage, Math.Ceiling((cutoff.CutoffDate.Value - DateTime.Now).TotalDays)), Resources.LocalizableStrings.SignInView_TimeLimitedSupportAlertMessageTitle, Resources.LocalizableStrings.MessageBox_Ok, Resources.LocalizableStrings.MessageBox_Cancel);
                        }
                        else 
                        {
                            await DialogService.ShowMessageBox(Resources.LocalizableStrings.SignInView_ServerVersionNotSupportedError, Resources.LocalizableStrings.SignInView_ServerVersionNotSupportedErrorTitle, Resources.LocalizableStrings.MessageBox_Ok, Resources.LocalizableStrings.MessageBox_Cancel);
                            return false;
                        }
                    }
                }
            }

            // Reached when nothing rejected the version, including when no cutoffs are registered
            // or only warnings were shown.
            return true;
        }

        public void RegisterServerVersionCutoff(string version, DateTime? cutoffDate = default, DateTime? activeDate = default, Func<bool>? condition = null)
        {
            // Entries are only appended, so duplicates are each checked and can each show a
            // dialog.
            _serverVersionCutoffs.Add(new ServerVersionCutoff(version, cutoffDate, activeDate, condition));
        }

        private record ServerVersionCutoff(string Version, DateTime? CutoffDate = default, DateTime? ActiveDate = default, Func<bool>? Condition = null);
    }
}
