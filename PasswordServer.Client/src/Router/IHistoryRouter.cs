/*
 * Extends IRouter with navigation history: a settable current index, a previous-entry check, Back
 * with optional reload, a navigation callback and the initial view model.
 */
namespace PasswordServer.Client.Router
{
    public interface IHistoryRouter<in T> : IRouter<T> where T : IViewModel
    {
        int CurrentIndex { get; set; }
        bool HasPrevious { get; }
        bool SaveHistory { get; }
        void Back(bool reload = false);
        void OnNavigated(T viewModel = default);
        void SetInitialViewModel(T viewModel);
    }
}
