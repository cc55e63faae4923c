/*
 * Registers and unregisters input elements for auto-lock timeout tracking, and is disposable.
 */
using Avalonia.Input;

namespace PasswordServer.Client.Services.Interfaces;

public interface IAutoLockTimeoutMonitor : IDisposable
{
    void Register(InputElement mainView);
    void Unregister(InputElement mainView);
}
