/*
 * Sends user feedback to a feedback service through a Refit client created for each call. Without
 * files, the feedback object is posted as it is. With files, a multipart request is sent: its
 * first part is the feedback serialized as data.json, followed by one part per file, named by the
 * string in that file's tuple.
 */
using Microsoft.Extensions.Configuration;
using Refit;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using PasswordServer.Client.Api.Data;
using PasswordServer.Client.Api.Interfaces;
using PasswordServer.Client.DataAccess.Interfaces;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Providers.Interfaces;
using Prisavo.Client.SQLite;

namespace PasswordServer.Client.DataAccess.Implementations
{
    /// <summary>
    /// Feedback always goes to the feedback endpoint, whatever server is configured: the fixed one,
    /// unless the FeedbackUrl setting names another.
    /// </summary>
    public class FeedbackDataAccess : DataAccessBase, IFeedbackDataAccess
    {
        private IConfiguration Configuration { get; }

        public FeedbackDataAccess(ISettingsProvider settings, IDatabase database, ISecureStorage storage, IConfiguration configuration) : base(settings, database, storage)
        {
            Configuration = configuration;
        }

        public async Task<string> SendFeedback(FeedbackData feedback, IEnumerable<(string, Stream)>? files, CancellationToken token = default)
        {
            // When configuration has no FeedbackUrl, the indexer returns null and the built-in
            // address is used instead.
            var feedbackApi = RestService.For<IPrisavoApi>(Configuration["FeedbackUrl"] ?? "https://feedback.example");

            if (files == null)
            {
                return await feedbackApi.SendFeedback(feedback, token);
            }

            // Each tuple is (file name, content stream). The streams are wrapped rather than read
            // here, so they must stay open until the request has been sent.
            return await feedbackApi.SendFeedback(new StreamPart(await this.Serialize(feedback), "data.json"),
                                                  files.Select(file => new StreamPart(file.Item2, file.Item1)), 
                                                  token);
        }
    }
}
