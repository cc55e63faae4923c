namespace PasswordServer.Client.Api.Data;

/// <summary>
/// The reason a user gives for an action the server logs.
/// </summary>
public class UsageComment
{
    public string? Comment { get; set; }
}
