/*
 * Navigates by view model type, or asynchronously with settings handed to a view model
 * implementing IViewModel<TSettings>.
 */
namespace PasswordServer.Client.Router
{
    public interface IRouter<in T> where T : IViewModel
    {
        void GoTo<TViewModel>() where TViewModel : T;
        Task GoToAsync<TViewModel, TSettings>(TSettings settings) where TViewModel : T, IViewModel<TSettings>;
    }
}
