/*
 * Registers server version cutoffs with optional cutoff and active dates and an optional
 * condition, and checks a server version asynchronously.
 */
namespace PasswordServer.Client.Services.Interfaces;

public interface IServerVersionCutoffService
{
    Task<bool> CheckServerVersion(string serverVersion);
    void RegisterServerVersionCutoff(string version,
        DateTime? cutoffDate = null,
        DateTime? activeDate = null,
        Func<bool>? condition = null);
}
