/*
 * Builds view models through a type-keyed factory and holds the single current one, raising
 * Navigated whenever it changes. GoToAsync awaits the view model's settings initialisation before
 * making it current, so listeners get the page already initialised.
 */
using PasswordServer.Client.ViewModels;
using System;
using System.Threading.Tasks;

namespace PasswordServer.Client.Router;

public class Router<T> : IRouter<T> where T : IViewModel
{
    private readonly Func<Type, T> _createViewModel;

    private T? _currentViewModel;

    public event Action<T?>? Navigated;

    public T? CurrentViewModel
    {
        get => _currentViewModel;
        protected set
        {
            // Assigning an equal view model raises nothing, but assigning null while already null
            // still raises.
            if (_currentViewModel?.Equals(value) == true)
            {
                return;
            }

            _currentViewModel = value;

            Navigated?.Invoke(_currentViewModel);
        }
    }

    protected Router(Func<Type, T> createViewModel)
    {
        _createViewModel = createViewModel;
    }

    public virtual void GoTo<TViewModel>() where TViewModel : T
    {
        var type = typeof(TViewModel);
        var viewmodel = _createViewModel.Invoke(type);

        CurrentViewModel = viewmodel;
    }

    public virtual async Task GoToAsync<TViewModel, TSettings>(TSettings settings) where TViewModel : T, IViewModel<TSettings>
    {
        var type = typeof(TViewModel);
        var vm = _createViewModel.Invoke(type);

        if (vm is IViewModel<TSettings> vmWithSettings)
        {
            await vmWithSettings.InitializeAsync(settings);
        }

        CurrentViewModel = vm;
    }

    public void OnNavigated(T viewModel)
    {
        // Re-raises the event with the given view model, or with the current one when null is
        // passed.
        Navigated?.Invoke(viewModel ?? CurrentViewModel);
    }
}
