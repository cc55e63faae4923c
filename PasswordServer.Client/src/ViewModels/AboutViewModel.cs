/*
 * Shows application information and opens its website and help links in a browser. InitializeAsync
 * reads ApplicationInfo from the server info data access and raises a property change so bound
 * views update. The two link methods read URLs from that object, so they rely on InitializeAsync
 * having run first. If opening a link fails, the user sees an error toast and the exception is
 * logged. Refresh asks the router to go to this view model again with an empty settings string and
 * only logs any failure.
 */
using System;
using System.Threading.Tasks;
using PasswordServer.Client.DataAccess.Interfaces;
using PasswordServer.Client.Data;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Resources;
using PasswordServer.Client.Router;
using PasswordServer.Client.Services.Interfaces;
using Prisavo.Client.Authentication;

namespace PasswordServer.Client.ViewModels;

public class AboutViewModel : ViewModelBase, IViewModel<string>
{
    public ApplicationInfo ApplicationInfo { get; set; }
    IServerInfoDataAccess ServerInfoDataAccess { get; }
    IBrowserService BrowserService { get; }

    public AboutViewModel(HistoryRouterStack<ViewModelBase> router, IOfflineAccountAuthenticationService accountAuthenticationService,
        IServerInfoDataAccess serverInfoDataAccess, IBrowserService browserService, IToastService toastService)
        : base(router, accountAuthenticationService, toastService)
    {
        Title = LocalizableStrings.AboutView_Title;
        HasNavigation = true;
        ServerInfoDataAccess = serverInfoDataAccess;
        BrowserService = browserService;
    }

    /// <summary>
    /// Declared async void, so callers cannot await it or catch its errors; every exception has to
    /// be handled inside.
    /// </summary>
    public async void NavigateWebsiteLink()
    {
        try
        {
            await BrowserService.OpenAsync(ApplicationInfo.WebsiteLink);
        }
        catch (Exception exception)
        {
            ToastService.ToastError(LocalizableStrings.ToastError_OpenLink);

            await exception.LogErrorAsync<AboutViewModel>();
        }
    }

    public async void NavigateHelpLink()
    {
        try
        {
            await BrowserService.OpenAsync(ApplicationInfo.HelpLink);
        }
        catch (Exception exception)
        {
            ToastService.ToastError(LocalizableStrings.ToastError_OpenLink);

            await exception.LogErrorAsync<AboutViewModel>();
        }
    }

    /// <summary>
    /// Unlike the link methods, a navigation failure here shows no toast and is only logged.
    /// </summary>
    public override async void Refresh()
    {
        try
        {
            await Router.GoToAsync<AboutViewModel, string>("");
        }
        catch (Exception exception)
        {
            await exception.LogErrorAsync<AboutViewModel>();
        }
    }

    public Task InitializeAsync(string settings)
    {
        // The data access call is synchronous, so the method returns an already completed task.
        ApplicationInfo = ServerInfoDataAccess.GetApplicationInfo();
        OnPropertyChanged(nameof(ApplicationInfo));

        return Task.CompletedTask;
    }
}
