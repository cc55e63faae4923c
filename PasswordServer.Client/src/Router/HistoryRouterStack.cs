/*
 * Switches between a tabbed indexed router and a plain history router, depending on whether the
 * target view model is indexed. Replaced routers go on a stack so Back can return to them. Each
 * navigation first runs UpdateCurrentRouter and then hands the real navigation to the current
 * router. Events from every inner router created here are re-raised through Navigated, with -1 as
 * the index for plain routers. Default tab view models registered through SetInitialViewModel are
 * copied into each new indexed router, and ResetToRoot drops all routers and defaults.
 */
using static PasswordServer.Client.Resources.Enums;
using PasswordServer.Client.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PasswordServer.Client.Router;
public class HistoryRouterStack<T> : IHistoryRouter<T> where T : IViewModel
{
    private readonly Func<Type, T> _createViewModel;

    private IHistoryRouter<T>? _currentRouter;

    private readonly Stack<IHistoryRouter<T>> _historyRouters = new();

    /// <summary>
    /// Number of tabs; it sizes the default array and every indexed router created here.
    /// </summary>
    private readonly int _numIndexedRouters;

    /// <summary>
    /// Default view model per tab slot. A slot stays empty until registered, and an empty slot is
    /// skipped when seeded, because the indexed router only accepts IIndexedViewModel instances.
    /// </summary>
    private T?[] _defaultViewModels;

    public event Action<int, T?>? Navigated;

    public int CurrentIndex
    {
        get => _currentRouter?.CurrentIndex ?? -1;
        set
        {
            if (_currentRouter != null)
            {
                _currentRouter.CurrentIndex = value;
            }
        }
    }

    public HistoryRouterStack(int numIndexedRouters, Func<Type, T> createViewModel)
    {
        _createViewModel = createViewModel;
        _numIndexedRouters = numIndexedRouters;

        _defaultViewModels = new T[numIndexedRouters];
    }

    private void UpdateCurrentRouter<TViewModel>() where TViewModel : T
    {
        var type = typeof(TViewModel);
        // Builds an instance only to test its kind; the inner router calls the same factory again,
        // so the factory runs at least twice per navigation.
        var viewmodel = _createViewModel.Invoke(type);

        // Entering indexed mode: the outgoing plain router is kept for Back only if its current
        // page saves history.
        if (viewmodel is IIndexedViewModel && _currentRouter is not IndexedHistoryRouter<T>)
        {
            if (_currentRouter?.SaveHistory ?? false)
            {
                _historyRouters.Push(_currentRouter);
            }

            var router = new IndexedHistoryRouter<T>(_numIndexedRouters, _createViewModel);
            foreach (var model in _defaultViewModels)
            {
                router.SetInitialViewModel(model);
            }
            // Forwards the tab index and view model unchanged.
            router.Navigated += (i, t) => Navigated?.Invoke(i, t);
            _currentRouter = router;
        }
        else if (viewmodel is not IIndexedViewModel && _currentRouter is IndexedHistoryRouter<T>)
        {
            // Leaving indexed mode: the indexed router is always kept, whatever its SaveHistory
            // says.
            if (_currentRouter != null)
            {
                _historyRouters.Push(_currentRouter);
            }

            var router = new HistoryRouter<T>(_createViewModel);
            router.Navigated += (t) => Navigated?.Invoke(-1, t);
            _currentRouter = router;
        }

        // First navigation, or the first after ResetToRoot: the router kind is chosen from the
        // target and nothing is pushed.
        if (_currentRouter == null)
        {
            if (viewmodel is IIndexedViewModel)
            {
                var router = new IndexedHistoryRouter<T>(_numIndexedRouters, _createViewModel);
                foreach (var model in _defaultViewModels)
                {
                    router.SetInitialViewModel(model);
                }
                router.Navigated += (i, t) => Navigated?.Invoke(i, t);
                _currentRouter = router;
            }
            else
            {
                var router = new HistoryRouter<T>(_createViewModel);
                router.Navigated += (t) => Navigated?.Invoke(-1, t);
                _currentRouter = router;
            }
        }
    }

    public void GoTo<TViewModel>() where TViewModel : T
    {
        UpdateCurrentRouter<TViewModel>();
        // UpdateCurrentRouter always leaves a router set, so the delegation here always runs.
        _currentRouter?.GoTo<TViewModel>();
    }

    public async Task GoToAsync<TViewModel, TSettings>(TSettings settings) where TViewModel : T, IViewModel<TSettings>
    {
        UpdateCurrentRouter<TViewModel>();

        if (_currentRouter == null)
        {
            return;
        }

        await _currentRouter.GoToAsync<TViewModel, TSettings>(settings);
    }

    /// <summary>
    /// Clears the route stack and returns to root.
    /// </summary>
    public void ResetToRoot()
    {
        _historyRouters.Clear();
        _currentRouter = null;

        // A fresh array discards earlier defaults, so they must be registered again before the
        // next indexed router is built.
        _defaultViewModels = new T[_numIndexedRouters];
    }

    /// <summary>
    /// True when the current router can step back within itself or an earlier router is stacked.
    /// </summary>
    public bool HasPrevious => (_currentRouter?.HasPrevious ?? false) || _historyRouters.Count > 0;

    public bool SaveHistory => _currentRouter?.SaveHistory ?? false;

    public void Back(bool reload = false)
    {
        // Back first walks the current router's own history. Only when that is empty does it pop
        // an earlier router, and then reload is ignored and OnNavigated re-announces that router's
        // page.
        if (_currentRouter?.HasPrevious == true)
        {
            _currentRouter.Back(reload: reload);
        }
        else if (_historyRouters.Count > 0)
        {
            var router = _historyRouters.Pop();
            _currentRouter = router;
            _currentRouter.OnNavigated();
        }
    }

    public void OnNavigated(T? viewModel = default)
    {
        _currentRouter?.OnNavigated(viewModel);
    }

    public void SetInitialViewModel(T viewModel)
    {
        //unindexed view models should never be passed to this.
        if (viewModel is IIndexedViewModel indexedViewModel)
        {
            // Replace is filed under the Home slot. Only routers created afterwards see the
            // change, because existing ones are not updated.
            _defaultViewModels[(int)(indexedViewModel.Index == TabIndex.Replace ? TabIndex.Home : indexedViewModel.Index)] = viewModel;
        }
    }
}
