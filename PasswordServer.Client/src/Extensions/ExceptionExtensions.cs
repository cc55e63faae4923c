/*
 * Logs an exception through a logger resolved from the app host, with the logger category taken
 * from T. It can also show the user an error dialog whose text depends on the exception type. Both
 * methods swallow their own failures, so they are meant to be called from catch blocks without any
 * further guarding.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using PasswordServer.Client.Exceptions;
using PasswordServer.Client.Services.Interfaces;
using Refit;
using System;
using System.Net;
using System.Threading.Tasks;
using PasswordServer.Client.Resources;

namespace PasswordServer.Client.Extensions
{
    public static class ExceptionExtensions
    {
        public static async Task LogAndReportErrorAsync<T>(this Exception exception, string message = null, string title = null,
            bool splitLines = false, LogLevel logLevel = LogLevel.Error)
        {
            // Everything, including resolving services from the host, sits inside the try, so
            // reporting an error never throws back to the caller.
            try
            {
                // Log Exception
                var logger = App.Current.Host.Services.GetService<ILogger<T>>();
                var dialog = App.Current.Host.Services.GetService<IDialogService>();
                // A null message concatenates as empty, so the log entry then starts with a
                // newline followed by the exception text.
                logger.Log(logLevel, exception, "{Message}", message + "\n" + exception.Message);
                // Display messages
                if (exception is PPassException)
                {
                    // The app's own exception type shows its text directly when no message is
                    // supplied.
                    await dialog.ShowMessageBox(message ?? exception.Message, title ?? LocalizableStrings.MessageBox_Title_Error, LocalizableStrings.MessageBox_Ok,
                        LocalizableStrings.MessageBox_Cancel, splitLines);
                }
                else if (exception is ApiException apiEx)
                {
                    // Bad request and forbidden responses that carry a reason phrase surface that
                    // phrase. Any other API failure gets the generic text with splitLines forced
                    // on.
                    if ((apiEx.StatusCode == HttpStatusCode.BadRequest || apiEx.StatusCode == HttpStatusCode.Forbidden)
                        && !string.IsNullOrEmpty(apiEx.ReasonPhrase))
                    {
                        await dialog.ShowMessageBox(message ?? apiEx.ReasonPhrase, title ?? LocalizableStrings.MessageBox_Title_Error, LocalizableStrings.MessageBox_Ok,
                            LocalizableStrings.MessageBox_Cancel, splitLines);
                    }
                    else
                    {
                        await dialog.ShowMessageBox(message ?? LocalizableStrings.UnexpectedError, title ?? LocalizableStrings.MessageBox_Title_Error,
                            LocalizableStrings.MessageBox_Ok, LocalizableStrings.MessageBox_Cancel, splitLines: true);
                    }
                    
                }
                else
                {
                    await dialog.ShowMessageBox(message ?? LocalizableStrings.UnexpectedError, title ?? LocalizableStrings.MessageBox_Title_Error,
                        LocalizableStrings.MessageBox_Ok, LocalizableStrings.MessageBox_Cancel, splitLines: true);
                }
            }
            catch (Exception)
            {
                // well we tried
            }
        }

        /// <summary>
        /// Logs like LogAndReportErrorAsync but shows nothing, and runs synchronously, returning an
        /// already-completed task.
        /// </summary>
        public static Task LogErrorAsync<T>(this Exception exception, string message = null, LogLevel logLevel = LogLevel.Error)
        {
            try
            {
                var logger = App.Current.Host.Services.GetService<ILogger<T>>();
                logger.Log(logLevel, exception, "{Message}", message + "\n" + exception.Message);
            }
            catch (Exception)
            {
                // well we tried
            }
            return Task.CompletedTask;
        }
    }
}
