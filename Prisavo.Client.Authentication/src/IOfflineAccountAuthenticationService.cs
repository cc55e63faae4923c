/*
 * Adds an offline sign-in, taking server, username and password, to the account service.
 */
namespace  Prisavo.Client.Authentication
{
    public interface IOfflineAccountAuthenticationService : IAccountAuthenticationService
    {
        Task AuthenticateOfflineAsync(string? server, string? username, string password);
    }
}
