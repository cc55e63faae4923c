/*
 * Shows dialogs for view models derived from ViewModelBase. The three ShowDialog overloads differ
 * in result: one takes settings and returns a typed nullable TResult, one takes settings and
 * returns nothing, one takes no settings and returns a nullable object. ShowCustomDialog returns
 * the custom dialog model itself.
 */
using PasswordServer.Client.Router;
using PasswordServer.Client.ViewModels;

namespace PasswordServer.Client.Services.Interfaces;

public interface IDialogService
{
    Task<TResult?> ShowDialog<T, TSettings, TResult>(TSettings? settings, string? title = null, bool ok = true,
        string okText = "OK", bool cancel = false, string cancelText = "Cancel", bool fullscreen = false)
        where T : ViewModelBase, IDialogViewModel<TSettings, TResult>;

    /// <summary>
    /// okText and cancelText default to null here, unlike the literal "OK" and "Cancel" defaults of
    /// the typed-result overload.
    /// </summary>
    Task ShowDialog<T, TSettings>(TSettings? settings, string? title = null, bool ok = true, string? okText = null,
        bool cancel = false, string? cancelText = null, bool fullscreen = false)
        where T : ViewModelBase, IDialogViewModel<TSettings>;

    Task<object?> ShowDialog<T>(bool ok = true, bool cancel = false)
        where T : ViewModelBase, IDialogViewModel;

    Task<T?> ShowCustomDialog<T>(T vm) where T : ViewModelBase, ICustomDialogViewModel;
}
