/*
 * Asynchronously checks biometric availability and enablement, and performs authentication.
 */
namespace PasswordServer.Client.Services.Interfaces
{
    public interface IBiometricsService
    {
        Task<bool> IsAvailableAsync();
        Task<bool> IsEnabledAsync();
        Task<bool> AuthenticateAsync();
    }
}
