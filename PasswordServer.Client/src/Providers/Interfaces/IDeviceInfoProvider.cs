/*
 * Supplies device id, name and model asynchronously, and a vendor identifier synchronously.
 */
namespace PasswordServer.Client.Providers.Interfaces
{
    public interface IDeviceInfoProvider
    {
        Task<string> GetDeviceId();
        string GetVendorIdentifier();
        Task<string> GetDeviceName();
        Task<string> GetDeviceModel();
    }
}
