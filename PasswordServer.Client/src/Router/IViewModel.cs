/*
 * View models report whether to save history; the generic form adds asynchronous initialization
 * from settings.
 */
namespace PasswordServer.Client.Router
{
    public interface IViewModel
    {
        bool SaveHistory { get; }
    }

    public interface IViewModel<TSettings>: IViewModel
    {
        Task InitializeAsync(TSettings settings);
    }
}
