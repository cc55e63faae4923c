/*
 * Adds back navigation to the base router by keeping a stack of earlier view models. Before each
 * forward navigation, the current view model is pushed only if its SaveHistory flag is set. Back
 * pops the stack and makes that entry current again, which raises the base Navigated event, and
 * can ask a ViewModelBase to reload.
 */
using PasswordServer.Client.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PasswordServer.Client.Router;

public class HistoryRouter<T>(Func<Type, T> createViewModel) : Router<T>(createViewModel), IHistoryRouter<T>
    where T : IViewModel
{
    private readonly Stack<T> _history = new();

    /// <summary>
    /// This router has no tabs, so the index always reads -1 and assigning it does nothing.
    /// </summary>
    public int CurrentIndex
    {
        get => -1;
        set { }
    }

    public override void GoTo<TViewModel>()
    {
        if (CurrentViewModel != null)
        {
            if (CurrentViewModel.SaveHistory)
            {
                _history.Push(CurrentViewModel);
            }
        }

        base.GoTo<TViewModel>();
    }
    public override async Task GoToAsync<TViewModel, TSettings>(TSettings settings)
    {
        if (CurrentViewModel != null)
        {
            if (CurrentViewModel.SaveHistory)
            {
                _history.Push(CurrentViewModel);
            }
        }

        await base.GoToAsync<TViewModel, TSettings>(settings);
    }

    public bool HasPrevious => _history.Count > 0;

    public bool SaveHistory => CurrentViewModel?.SaveHistory ?? false;

    /// <summary>
    /// An empty stack makes Back a no-op, so callers can check HasPrevious first or simply call it.
    /// </summary>
    public void Back(bool reload = false)
    {
        if (_history.Count <= 0)
        {
            return;
        }

        var previous = _history.Pop();

        CurrentViewModel = previous;

        if (reload && CurrentViewModel is ViewModelBase vm)
        {
            vm.OnLoad(reload: true);
        }
    }

    public void SetInitialViewModel(T viewModel)
    {
        // Takes effect only while nothing is current, so a later call cannot replace the page
        // already shown.
        CurrentViewModel ??= viewModel;
    }
}
