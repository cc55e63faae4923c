/*
 * Common base for the client's view models. It holds the router, account and toast services passed
 * in by each subclass, and it exposes bindable title, toolbar, busy and offline state. Its
 * lifecycle hooks can be overridden; by default they do nothing and allow back navigation.
 * ReAuthenticateAsync is the shared path for making the user sign in again, and InitializeToolBar
 * builds a row of icon buttons for the toolbar slot.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Material.Icons;
using Material.Icons.Avalonia;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PasswordServer.Client.Exceptions;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Router;
using PasswordServer.Client.Services.Interfaces;
using Prisavo.Client.Authentication;
using System;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Layout;
using System.Windows.Input;

namespace PasswordServer.Client.ViewModels
{
    public partial class ViewModelBase : ObservableObject, IViewModel
    {
        [ObservableProperty] private string _title;

        [ObservableProperty] private Control? _toolbarContent;

        [ObservableProperty] private bool _hasNavigation;

        [ObservableProperty] private bool _isBusy;

        [ObservableProperty] private string _busyText = Resources.LocalizableStrings.MainView_BusyIndicatorText;

        [ObservableProperty] private bool _isEnabled = true;

        [ObservableProperty] private bool _isOffline;

        /// <summary>
        /// The logger is resolved from the application host's service provider on each call, not
        /// injected through the constructor.
        /// </summary>
        protected ILogger<TViewModel> Logger<TViewModel>()
        {
            return App.Current.Host.Services.GetService<ILogger<TViewModel>>()!;
        }

        protected ViewModelBase(HistoryRouterStack<ViewModelBase> router,
            IOfflineAccountAuthenticationService accountProvider,
            IToastService toastService)
        {
            Router = router;
            AccountAuthenticationService = accountProvider;
            ToastService = toastService;
            this.HasNavigation = true;
        }

        protected HistoryRouterStack<ViewModelBase> Router { get; }

        protected IOfflineAccountAuthenticationService AccountAuthenticationService { get; }

        protected IToastService ToastService { get; }

        public virtual bool SaveHistory => true;

        public virtual void OnLoad(bool reload)
        {
        }

        public virtual void OnUnload()
        {
        }

        public virtual void Refresh()
        {
        }

        /// <summary>
        /// By default, leaving the view is allowed by returning true.
        /// </summary>
        public virtual Task<bool> OnNavigateBack()
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Shows an info toast, revokes the access token, then opens the sign-in view with a
        /// callback that calls Router.Back. Each step is awaited before the next begins.
        /// </summary>
        protected virtual async Task ReAuthenticateAsync()
        {
            ToastService.ToastInfo(Resources.LocalizableStrings.ToastInfo_ReauthenticationRequired);
            
            await this.AccountAuthenticationService.RevokeAccessToken();
            await Router.GoToAsync<SignInViewModel, Action>(() => { Router.Back(); });
        }

        /// <summary>
        /// Each tuple becomes a flat button that shows its icon and is bound to its command. The
        /// buttons are laid out left to right in argument order, and the new panel replaces any
        /// earlier toolbar content.
        /// </summary>
        public void InitializeToolBar(params ValueTuple<MaterialIconKind, ICommand>[] buttons)
        {
            var stackPanel = new StackPanel { Orientation = Orientation.Horizontal };

            foreach (var (icon, command) in buttons)
            {
                stackPanel.Children.Add(new Button
                {
                    Content = new MaterialIcon { Kind = icon },
                    Classes = { "Flat" },
                    Command = command
                });
            }

            ToolbarContent = stackPanel;
        }
    }
}
