/*
 * Tracks the server and user the client works as and derives a short key from them, which the
 * database provider uses in its file name. ReloadUserContextAsync reads both again and raises
 * UserContextChanged only when either has changed.
 */
using System;
using System.Threading.Tasks;
using Prisavo.Client.Authentication;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Services.Interfaces;

namespace PasswordServer.Client.Providers.Implementations;

public class UserContextProvider : IUserContextProvider
{
    public UserContextProvider(ISettingsProvider settingsProvider, IOfflineAccountAuthenticationService accountAuthenticationService, IEncryptionService encryptionService)
    {
        SettingsProvider = settingsProvider;
        AccountAuthenticationService = accountAuthenticationService;
        EncryptionService = encryptionService;
    }

    private ISettingsProvider SettingsProvider { get; }
    private IOfflineAccountAuthenticationService AccountAuthenticationService { get; }
    private IEncryptionService EncryptionService { get;  }
    
    public string? CurrentUser { get; private set; }
    public string? CurrentServer { get; private set; }
    
    public event EventHandler? UserContextChanged;

    /// <summary>
    /// Each argument left null falls back to the current value; if either part ends up null or
    /// empty, there is no key. Example: server Srv and user Bob hash the text srvbob, and the key
    /// is the first 10 characters of that hash.
    /// </summary>
    public string? GetContextKey(string? server = null, string? username = null)
    {
        server ??= CurrentServer;
        username ??= CurrentUser;
        if (string.IsNullOrEmpty(server) || string.IsNullOrEmpty(username))
        {
            return null;
        }
        
        var hash = EncryptionService.GenerateHash(server.ToLower() + username.ToLower());
        return hash?[..10];
    }

    public async Task ReloadUserContextAsync()
    {
        var server = await SettingsProvider.GetServerUrlAsync();
        var user = await AccountAuthenticationService.GetCurrentUserAsync();
        // Both values are updated before the event fires, so handlers read the new pair.
        if (server != CurrentServer || user != CurrentUser)
        {
            CurrentUser = user;
            CurrentServer = server;
            UserContextChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
