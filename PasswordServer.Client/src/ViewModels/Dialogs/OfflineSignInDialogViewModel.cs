/*
 * Collects a server, username and offline password for signing in without a connection.
 * InitializeAsync prefills the message, username and server from OfflineSignInSettings, but leaves
 * the password empty. On Ok, the handler checks that all three fields are filled. It then derives
 * a user context key, requires a local database file named from that key in the application data
 * folder, and asks the offline service to validate the password. Any failure sets ErrorMessage and
 * args.Cancel and returns without touching Result. Success stores the entered values in Result.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using Prisavo.Client.Authentication;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Resources;
using PasswordServer.Client.Router;
using PasswordServer.Client.Services.Interfaces;

namespace PasswordServer.Client.ViewModels.Dialogs;

public partial class OfflineSignInDialogViewModel : ViewModelBase, IDialogViewModel<OfflineSignInSettings, OfflineSignInResult>
{
    [ObservableProperty] private string _message = null!;

    [ObservableProperty] private string _server = null!;
    
    [ObservableProperty] private string _username = null!;
    
    [ObservableProperty] private string _password = null!;
    
    [ObservableProperty] private string _errorMessage = null!;

    public OfflineSignInDialogViewModel(
        HistoryRouterStack<ViewModelBase> router,
        IOfflineAccountAuthenticationService accountAuthenticationService,
        IToastService toastService,
        IUserContextProvider userContextProvider,
        IApplicationDataProvider applicationDataProvider,
        IOfflineService offlineService)
        : base(router, accountAuthenticationService, toastService)
    {
        this.UserContextProvider = userContextProvider;
        this.ApplicationDataProvider = applicationDataProvider;
        this.OfflineService = offlineService;
    }

    private IApplicationDataProvider ApplicationDataProvider { get; }

    private IUserContextProvider UserContextProvider { get; }

    private IOfflineService OfflineService { get; }

    public async Task OnOkButtonPressedAsync(DialogEventArgs args)
    {
        // Password is never prefilled, so the first Ok fails here until the user types one.
        if (string.IsNullOrEmpty(this.Username) || string.IsNullOrEmpty(this.Password) || string.IsNullOrEmpty(this.Server))
        {
            this.ErrorMessage = LocalizableStrings.OfflineSignInDialog_MissingUsernameOrPasswordMessage;
            args.Cancel = true;
            return;
        }
        
        // Check if offline password is valid
        var userContextKey = this.UserContextProvider.GetContextKey(this.Server, this.Username);

        // The path is built before the key is checked for emptiness. For a key "abc" it is the
        // application data folder joined with "LocalDatabase-abc.db".
        var path = Path.Combine(this.ApplicationDataProvider.ApplicationDataFolder, $"LocalDatabase-{userContextKey}.db");

        // The checks short-circuit in order: an empty key or a missing file skips the asynchronous
        // password check entirely. All three failures share one error message.
        if (string.IsNullOrEmpty(userContextKey) || !File.Exists(path) || !await this.OfflineService.IsValidOfflineKeyAsync(this.Server, this.Username, this.Password))
        {
            this.ErrorMessage = LocalizableStrings.OfflineSignInDialog_NoOfflineCredentials;
            args.Cancel = true;
            return;
        }

        // The entered password is passed on as OfflinePassword, unchanged.
        this.Result = new OfflineSignInResult
        {
            Username = this.Username,
            Server = this.Server,
            OfflinePassword = this.Password
        };
    }

    public void OnCancelButtonPressed(DialogEventArgs args)
    {
        // Cancel yields a result whose three strings are empty rather than null.
        this.Result = new OfflineSignInResult();
    }

    public Task InitializeAsync(OfflineSignInSettings settings)
    {
        this.Message = settings.Message;
        this.Username = settings.Username;
        this.Server = settings.Server;

        return Task.CompletedTask;
    }

    /// <summary>
    /// Null until Ok succeeds or Cancel is pressed; a rejected Ok leaves it as it was.
    /// </summary>
    public OfflineSignInResult Result { get; private set; } = null!;
}

public class OfflineSignInResult
{
    public string Server { get; set; } = string.Empty;

    public string Username { get; set; } = string.Empty;

    public string OfflinePassword { get; set; } = string.Empty;
}

public class OfflineSignInSettings
{
    public string Message { get; set; } = null!;
    public string Server { get; set; } = null!;
    public string Username { get; set; } = null!;
}
