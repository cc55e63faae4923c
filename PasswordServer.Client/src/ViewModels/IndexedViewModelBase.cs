/*
 * Base for view models that sit at a fixed tab position: each subclass reports its TabIndex, and
 * navigation is shown.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using static PasswordServer.Client.Resources.Enums;
using PasswordServer.Client.Router;
using PasswordServer.Client.Services.Interfaces;
using Prisavo.Client.Authentication;

namespace PasswordServer.Client.ViewModels
{
    public abstract class IndexedViewModelBase : ViewModelBase, IIndexedViewModel
    {
        public abstract TabIndex Index { get; }

        public IndexedViewModelBase(HistoryRouterStack<ViewModelBase> router,
            IOfflineAccountAuthenticationService accountProvider,
            IToastService toastService) : base(router, accountProvider, toastService)
        {
            // The base constructor already sets HasNavigation to true, and this line sets it
            // again.
            this.HasNavigation = true;
        }
    }
}
