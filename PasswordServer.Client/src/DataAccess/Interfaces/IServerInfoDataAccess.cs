/*
 * Returns ApplicationInfo synchronously, even though it accepts a cancellation token.
 */
using PasswordServer.Client.Data;

namespace PasswordServer.Client.DataAccess.Interfaces;

public interface IServerInfoDataAccess
{
    ApplicationInfo GetApplicationInfo(CancellationToken token = default);
}
