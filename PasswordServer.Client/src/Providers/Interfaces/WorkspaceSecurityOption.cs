/*
 * Lists the three workspace lock modes that IWorkspaceLifecycleService.SetupWorkspaceAsync
 * accepts.
 */
namespace PasswordServer.Client.Providers.Interfaces;

public enum WorkspaceSecurityOption
{
    NoLock,
    DeviceSecurity,
    ApplicationSecurity,
}
