/*
 * Initializes error reporting and asynchronously reports a critical error, returning a bool.
 */
namespace PasswordServer.Client.Services.Interfaces;

public interface IErrorReportingService
{
    void Initialize();
    Task<bool> ReportCriticalError();
}
