/*
 * Builds shareable log text asynchronously from a LogLevel and a start time.
 */
using Microsoft.Extensions.Logging;

namespace PasswordServer.Client.Logging;

public interface ILogShareProvider
{
    Task<string> GenerateLogTextAsync(LogLevel logLevel, DateTimeOffset startDate);
}
