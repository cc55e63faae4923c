/*
 * Three answers to an error reporting prompt: No, Yes and Never.
 */
namespace PasswordServer.Client.ViewModels.Dialogs;

public enum ErrorReportingResult
{
    No,
    Yes,
    Never
}
