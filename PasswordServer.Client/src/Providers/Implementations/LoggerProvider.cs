/*
 * Gives the logging framework a logger that writes to the database and follows configuration
 * changes.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using PasswordServer.Client.Logging;

namespace PasswordServer.Client.Providers.Implementations;

public class LoggerProvider : ILoggerProvider
{
    private ILogger? _log;

    public LoggerProvider(IOptionsMonitor<LogConfiguration> logConfiguration)
    {
        LogConfiguration = logConfiguration.CurrentValue;
        logConfiguration.OnChange(configuration => LogConfiguration = configuration);
    }

    private LogConfiguration LogConfiguration { get; set; }

    public void Dispose()
    {
    }

    public ILogger CreateLogger(string categoryName)
    {
        // Every category gets the same logger instance. It reads configuration through the
        // delegate, so later changes reach it.
        return _log ??= new DatabaseLogger(() => LogConfiguration);
    }
}
