/*
 * Sets up a workspace with a WorkspaceSecurityOption, checks and changes its lock state, verifies
 * a PIN, and raises WorkspaceLocked when it locks.
 */
using PasswordServer.Client.Providers.Interfaces;

namespace PasswordServer.Client.Services.Interfaces;

public interface IWorkspaceLifecycleService
{
    Task<bool> SetupWorkspaceAsync(WorkspaceSecurityOption option);
    Task<bool> IsWorkspaceLockedAsync();
    void LockWorkspace();
    Task<bool> UnlockWorkspaceAsync();
    Task<bool> CheckPinValueAsync(string pin);
    event EventHandler WorkspaceLocked;
}
