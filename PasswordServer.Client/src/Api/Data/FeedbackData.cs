/*
 * Holds one feedback report: reporter, organization, message, source system and version, plus
 * system details as name-value pairs; strings default to empty.
 */
namespace PasswordServer.Client.Api.Data;

public class FeedbackData
{
    public string SourceSystem { get; set; } = string.Empty;
    public string Version { get; set; } = string.Empty;
    public string ReporterName { get; set; } = string.Empty;
    public string ReporterEmail { get; set; } = string.Empty;
    public string OrganizationName { get; set; } = string.Empty;
    public string Message { get; set; } = string.Empty;
    public Dictionary<string, string> SystemInfo { get; set; } = [];
}
