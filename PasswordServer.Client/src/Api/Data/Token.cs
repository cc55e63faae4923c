using System.Text.Json.Serialization;

namespace PasswordServer.Client.Api.Data;

/// <summary>
/// The token endpoint's answer, under the OAuth names.
/// </summary>
public class Token
{
    [JsonPropertyName("access_token")]
    public string AccessToken { get; set; } = string.Empty;

    [JsonPropertyName("expires_in")]
    public int ExpiresIn { get; set; }

    [JsonPropertyName("refresh_token")]
    public string? RefreshToken { get; set; }
}
