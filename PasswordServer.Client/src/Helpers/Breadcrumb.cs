/*
 * Models one step in a folder's path and fetches a folder's whole path from the data access layer.
 * Failures are reported to the user and yield an empty list rather than an exception.
 */
using PasswordServer.Client.DataAccess.Interfaces;
using PasswordServer.Client.Exceptions;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace PasswordServer.Client.Helpers
{
    /// <summary>
    /// Represents a breadcrum navigation for the folder history
    /// </summary>
    public class Breadcrumb
    {
        public string Text { get; set; }
        public Guid? FolderId { get; set; }
        /// <summary>
        /// Steps without a folder id act as plain text rather than navigable links.
        /// </summary>
        public bool IsLink => FolderId != null;
        public Breadcrumb(string text, Guid? folderId = null)
        {
            Text = text;
            FolderId = folderId;
        }
        /// <summary>
        /// Returns the data layer's path unchanged on success. The empty result list is returned
        /// only when an exception was caught.
        /// </summary>
        public static async Task<IList<Breadcrumb>> GetBreadcrumbs(ICredentialGroupDataAccess credentialGroupDataAccess, Func<Task> reAuthAction, Guid folderId, bool hideLastCarat = false)
        {
            var result = new List<Breadcrumb>();
            try
            {
                return await credentialGroupDataAccess.GetPathInfo(folderId, hideLastCarat);
            }
            catch (ReAuthenticationRequiredException ex)
            {
                // An expired session is logged as a warning and shown to the user, then the
                // caller's re-authentication action runs; no retry of the path lookup follows.
                await ex.LogAndReportErrorAsync<FolderViewModel>(logLevel: LogLevel.Warning);
                await reAuthAction();
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<FolderViewModel>();
            }
            return result;
        }
    }
}
