/*
 * Sends FeedbackData with optional files as (name, Stream) pairs and returns a nullable string
 * result.
 */
using PasswordServer.Client.Api.Data;

namespace PasswordServer.Client.DataAccess.Interfaces;

public interface IFeedbackDataAccess
{
    Task<string?> SendFeedback(FeedbackData feedback, IEnumerable<(string, Stream)>? files = null,
        CancellationToken token = default);
}
