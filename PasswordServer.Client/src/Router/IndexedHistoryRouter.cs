/*
 * Keeps one independent history router per tab and sends every call to the router of the selected
 * tab. Navigation picks the tab from the target view model's Index, where Replace means staying on
 * the current tab. Back, HasPrevious and SaveHistory act only on the selected tab's history, and
 * each inner router's Navigated event is re-raised with its tab index.
 */
using static PasswordServer.Client.Resources.Enums;
using PasswordServer.Client.ViewModels;
using System;
using System.Threading.Tasks;

namespace PasswordServer.Client.Router;

public class IndexedHistoryRouter<T> : IHistoryRouter<T> where T : IViewModel
{
    private readonly HistoryRouter<T>[] _historyRouters;

    private int _currentIndex;
    private Func<Type, T> _createViewModel;

    public int CurrentIndex
    {
        get => _currentIndex;
        set
        {
            // Reselecting the same tab or passing Replace raises nothing. Otherwise the value must
            // be below count, and the tab's current view model is announced, which is null for a
            // tab never visited.
            if (_currentIndex == value || value == (int)TabIndex.Replace)
            {
                return;
            }

            _currentIndex = value;
            Navigated?.Invoke(_currentIndex, _historyRouters[_currentIndex].CurrentViewModel);
        }
    }

    public IndexedHistoryRouter(int count, Func<Type, T> createViewModel)
    {
        _historyRouters = new HistoryRouter<T>[count];

        for (var i = 0; i < count; i++)
        {
            // Copy of i, so each handler captures its own tab index instead of the shared loop
            // variable.
            var index = i;
            _historyRouters[i] = new HistoryRouter<T>(createViewModel);

            _historyRouters[i].Navigated += (t) => Navigated?.Invoke(index, t);
        }

        _createViewModel = createViewModel;
        _currentIndex = 0;
    }

    public event Action<int, T?>? Navigated;

    public void GoTo<TViewModel>() where TViewModel : T
    {
        // Indexed Router Logic
        var type = typeof(TViewModel);
        var viewmodel = _createViewModel.Invoke(type);

        if (viewmodel is IIndexedViewModel indexedViewModel)
        {
            // Replace and non-indexed view models stay on the current tab; for example, with tab 2
            // selected, a Replace view model goes onto tab 2's history. The field is set directly,
            // so only the inner router's event reports the change.
            _currentIndex = (int)(indexedViewModel.Index == TabIndex.Replace ? (TabIndex)_currentIndex : indexedViewModel.Index);
        }

        _historyRouters[_currentIndex].GoTo<TViewModel>();
    }

    public async Task GoToAsync<TViewModel, TSettings>(TSettings settings) where TViewModel : T, IViewModel<TSettings>
    {
        // Indexed Router Logic
        var type = typeof(TViewModel);
        var viewmodel = _createViewModel.Invoke(type);

        if (viewmodel is IIndexedViewModel indexedViewModel)
        {
            _currentIndex = (int)(indexedViewModel.Index == TabIndex.Replace ? (TabIndex)_currentIndex : indexedViewModel.Index);
        }

        await _historyRouters[_currentIndex].GoToAsync<TViewModel, TSettings>(settings);
    }

    public bool HasPrevious => _historyRouters[_currentIndex].HasPrevious;

    public bool SaveHistory => _historyRouters[_currentIndex].SaveHistory;

    public void Back(bool reload = false)
    {
        _historyRouters[_currentIndex].Back(reload);
    }

    public void OnNavigated(T? viewModel = default)
    {
        // An indexed view model announces its own tab index directly and bypasses the inner
        // routers.
        if (viewModel is IIndexedViewModel vm)
        {
            Navigated?.Invoke((int)vm.Index, viewModel);
            return;
        }

        _historyRouters[_currentIndex].OnNavigated(viewModel);
    }

    public void SetInitialViewModel(T viewModel)
    {
        if (viewModel is IIndexedViewModel indexedViewModel)
        {
            // Replace maps to Home, as in HistoryRouterStack; the tab router keeps it only if that
            // tab has nothing current yet.
            _historyRouters[(int)(indexedViewModel.Index == TabIndex.Replace ? TabIndex.Home : indexedViewModel.Index)].SetInitialViewModel(viewModel);
        }
    }
}
