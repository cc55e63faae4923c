/*
 * Declares Refit HTTP calls that send user feedback, either serialized or as multipart with
 * attachments, and read the server version.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PasswordServer.Client.Api.Data;
using Refit;

namespace PasswordServer.Client.Api.Interfaces;

public interface IPrisavoApi
{
    [Post("/api/feedback")]
    public Task<string> SendFeedback([Body(BodySerializationMethod.Serialized)] FeedbackData feedback,
        CancellationToken cancellationToken);

    /// <summary>
    /// Overload of SendFeedback that posts multipart form data, naming the parts "feedback" and
    /// "attachments".
    /// </summary>
    [Multipart]
    [Post("/api/AttachmentFeedback")]
    public Task<string> SendFeedback(
        [AliasAs("feedback")] MultipartItem feedback,
        [AliasAs("attachments")] IEnumerable<MultipartItem> attachments,
        CancellationToken cancellationToken);

    /// <summary>
    /// Sent as a bodiless POST that takes no cancellation token.
    /// </summary>
    [Post("/api/server/version")]
    public Task<string> GetServerVersion();
}
