/*
 * Tracks the current user and server, raises UserContextChanged, builds context keys with optional
 * server or username overrides, and reloads.
 */
namespace PasswordServer.Client.Providers.Interfaces;

public interface IUserContextProvider
{
    string CurrentUser { get; }
    string CurrentServer { get; }
    event EventHandler UserContextChanged;
    string GetContextKey(string? server = null, string? username = null);
    Task ReloadUserContextAsync();
}
