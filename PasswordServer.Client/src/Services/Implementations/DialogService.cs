/*
 * Shows modal dialogs through the Avalonia DialogHost one at a time. A single-slot semaphore makes
 * a second request wait until the current dialog has closed and released it. Each variant disables
 * the main view model and its active view model while the dialog is open, and re-enables both in a
 * finally block. The generic ShowDialog overloads resolve the content view model and a
 * PrisavoDialogViewModel wrapper from the host's service provider. They set the wrapper's title
 * and buttons and route its OK and Cancel events back to the content, which can keep the dialog
 * open by setting args.Cancel. ShowCustomDialog shows a caller-supplied view model directly
 * instead.
 */
using DialogHostAvalonia;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Resources;
using PasswordServer.Client.Router;
using PasswordServer.Client.Services.Interfaces;
using PasswordServer.Client.ViewModels;
using PasswordServer.Client.ViewModels.Dialogs;

namespace PasswordServer.Client.Services.Implementations;

public class DialogService : IDialogService
{
    /// <summary>
    /// With an initial count of 1, only one dialog is shown at a time. Every public method acquires
    /// it first and releases it in its outer finally.
    /// </summary>
    private SemaphoreSlim DialogSemaphore { get; } = new(1);

    /// <summary>
    /// Returns the content's Result after the dialog closes. A null title falls back to vm.Title,
    /// read after InitializeAsync, and null button texts fall back to the localized OK and Cancel
    /// strings.
    /// </summary>
    public async Task<TResult?> ShowDialog<T, TSettings, TResult>(TSettings settings, string? title = null,
        bool ok = true, string? okText = null, bool cancel = false, string? cancelText = null,
        bool fullscreen = false) where T : ViewModelBase, IDialogViewModel<TSettings, TResult>
    {
        try
        {
            await DialogSemaphore.WaitAsync();
            okText ??= LocalizableStrings.MessageBox_Ok;
            cancelText ??= LocalizableStrings.MessageBox_Cancel;
            MainViewModel mainViewModel = App.Current.Host!.Services.GetService<MainViewModel>()!;
            try
            {
                // Both views are disabled before the content is resolved and initialized, so an
                // exception there still reaches the inner finally that re-enables them.
                mainViewModel.IsEnabled = false;
                mainViewModel.ActiveViewModel!.IsEnabled = false;
                T vm = App.Current.Host!.Services.GetService<T>()!;
                await vm.InitializeAsync(settings);
                PrisavoDialogViewModel dialog = App.Current.Host!.Services.GetService<PrisavoDialogViewModel>()!;
                await dialog.InitializeAsync(new DialogSettings
                {
                    Title = title ?? vm.Title,
                    ShowOkButton = ok,
                    OkButtonText = okText,
                    ShowCancelButton = cancel,
                    CancelButtonText = cancelText,
                    Content = vm,
                    FullScreen = fullscreen
                });
                // The content's async OK handler runs first. If it sets args.Cancel, the dialog
                // stays open. An exception is logged and also leaves the dialog open, because
                // Close is not reached.
                dialog.OnOkButtonPressed += async (_, args) =>
                {
                    try
                    {
                        await vm.OnOkButtonPressedAsync(args);
                        if (args.Cancel) return;
                        DialogHost.Close(null);
                        // OnClose runs only on the path that actually closes the host, after Close
                        // has been called.
                        vm.OnClose();
                    }
                    catch (Exception e)
                    {
                        await e.LogErrorAsync<DialogService>();
                    }
                };
                // Follows the same veto rule as OK, but runs synchronously.
                dialog.OnCancelButtonPressed += (_, args) =>
                {
                    vm.OnCancelButtonPressed(args);
                    if (args.Cancel) return;
                    DialogHost.Close(null);
                    vm.OnClose();
                };
                // The awaited task completes when the dialog closes, so vm.Result is read only
                // after a closing handler has run.
                await DialogHost.Show(dialog);
                return vm.Result;
            }
            finally
            {
                mainViewModel.ActiveViewModel.IsEnabled = true;
                mainViewModel.IsEnabled = true;
            }
        }
        finally
        {
            DialogSemaphore.Release();
        }
    }
    
    /// <summary>
    /// Follows the same flow as the result-returning overload. Here the content is resolved and
    /// initialized before the views are disabled, so a failing InitializeAsync skips the inner
    /// finally and only releases the semaphore.
    /// </summary>
    public async Task ShowDialog<T, TSettings>(TSettings settings, string? title = null, bool ok = true,
        string? okText = null, bool cancel = false, string? cancelText = null, bool fullscreen = false)
        where T : ViewModelBase, IDialogViewModel<TSettings>
    {
        try
        {
            await DialogSemaphore.WaitAsync();
            okText ??= LocalizableStrings.MessageBox_Ok;
            cancelText ??= LocalizableStrings.MessageBox_Cancel;
            T vm = App.Current.Host!.Services.GetService<T>()!;
            await vm.InitializeAsync(settings);
            MainViewModel mainViewModel = App.Current.Host!.Services.GetService<MainViewModel>()!;
            try
            {
                mainViewModel.IsEnabled = false;
                mainViewModel.ActiveViewModel!.IsEnabled = false;
                PrisavoDialogViewModel dialog = App.Current.Host!.Services.GetService<PrisavoDialogViewModel>()!;
                await dialog.InitializeAsync(new DialogSettings
                {
                    Title = title ?? vm.Title,
                    ShowOkButton = ok,
                    OkButtonText = okText,
                    ShowCancelButton = cancel,
                    CancelButtonText = cancelText,
                    Content = vm,
                    FullScreen = fullscreen
                });
                dialog.OnOkButtonPressed += async (_, args) =>
                {
                    try
                    {
                        await vm.OnOkButtonPressedAsync(args);
                        if (args.Cancel) return;
                        DialogHost.Close(null);
                        vm.OnClose();
                    }
                    catch (Exception e)
                    {
                        await e.LogErrorAsync<DialogService>();
                    }
                };
                dialog.OnCancelButtonPressed += (_, args) =>
                {
                    vm.OnCancelButtonPressed(args);
                    if (args.Cancel) return;
                    DialogHost.Close(null);
                    vm.OnClose();
                };
                await DialogHost.Show(dialog);
            }
            finally
            {
                mainViewModel.ActiveViewModel.IsEnabled = true;
                mainViewModel.IsEnabled = true;
            }
        }
        finally
        {
            DialogSemaphore.Release();
        }
    }

    /// <summary>
    /// Shows a caller-built view model with no wrapper or OK/Cancel buttons, and any
    /// OnButtonPressed closes it. The same instance is returned so the caller can read the state
    /// the press left, as ErrorReportingService does with Result.
    /// </summary>
    public async Task<T> ShowCustomDialog<T>(T vm) where T : ViewModelBase, ICustomDialogViewModel
    {
        try
        {
            await DialogSemaphore.WaitAsync();
            MainViewModel mainViewModel = App.Current.Host!.Services.GetService<MainViewModel>()!;
            try
            {
                mainViewModel.IsEnabled = false;
                mainViewModel.ActiveViewModel!.IsEnabled = false;
                vm.OnButtonPressed += (_, _) => { DialogHost.Close(null); };
                await DialogHost.Show(vm);

                return vm;
            }
            finally
            {
                mainViewModel.ActiveViewModel.IsEnabled = true;
                mainViewModel.IsEnabled = true;
            }
        }
        finally
        {
            DialogSemaphore.Release();
        }
    }
    
    /// <summary>
    /// Uses the content's own title and the localized button texts. Returns the content view model
    /// if OK or Cancel was pressed, and null if the dialog closed without either handler running.
    /// </summary>
    public async Task<object?> ShowDialog<T>(bool ok = true, bool cancel = false)
        where T : ViewModelBase, IDialogViewModel
    {
        try
        {
            await DialogSemaphore.WaitAsync();
            T vm = App.Current.Host!.Services.GetService<T>()!;
            MainViewModel mainViewModel = App.Current.Host!.Services.GetService<MainViewModel>()!;
            try
            {
                mainViewModel.IsEnabled = false;
                mainViewModel.ActiveViewModel!.IsEnabled = false;
                PrisavoDialogViewModel dialog = App.Current.Host!.Services.GetService<PrisavoDialogViewModel>()!;
                await dialog.InitializeAsync(new DialogSettings
                {
                    Title = vm.Title,
                    ShowOkButton = ok,
                    OkButtonText = LocalizableStrings.MessageBox_Ok,
                    ShowCancelButton = cancel,
                    CancelButtonText = LocalizableStrings.MessageBox_Cancel,
                    Content = vm,
                    FullScreen = false
                });

                object? result = null;
                dialog.OnOkButtonPressed += async (_, args) =>
                {
                    try
                    {
                        // Set before the content's handler runs, so a press that is vetoed or
                        // throws still marks the content as the result.
                        result = vm;
                        await vm.OnOkButtonPressedAsync(args);
                        if (args.Cancel) return;
                        DialogHost.Close(null);
                        vm.OnClose();
                    }
                    catch (Exception e)
                    {
                        await e.LogErrorAsync<DialogService>();
                    }
                };

                dialog.OnCancelButtonPressed += (_, args) =>
                {
                    result = vm;
                    vm.OnCancelButtonPressed(args);
                    if (args.Cancel) return;
                    DialogHost.Close(null);
                    vm.OnClose();
                };
                await DialogHost.Show(dialog);
                return result;
            }
            finally
            {
                mainViewModel.ActiveViewModel.IsEnabled = true;
                mainViewModel.IsEnabled = true;
            }
        }
        finally
        {
            DialogSemaphore.Release();
        }
    }
}
