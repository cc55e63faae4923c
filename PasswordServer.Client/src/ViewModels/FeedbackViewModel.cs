/*
 * Collects a feedback form (name, email, organization, message) plus optional diagnostics, and
 * sends it through the feedback data access. The submit command first checks that name and message
 * are not blank. It then builds the payload from the app name and version, the server version,
 * optionally the device model, a text log of the last 30 days, and the file at the configured log
 * path attached as logs.db. On success it shows a toast and navigates back. On failure it shows an
 * error toast and logs the error, and an authentication error also starts a new sign-in. IsBusy is
 * held for the whole command and cleared in finally.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Prisavo.Client.Authentication;
using PasswordServer.Client.Api.Data;
using PasswordServer.Client.Controls;
using PasswordServer.Client.DataAccess.Interfaces;
using PasswordServer.Client.Exceptions;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Logging;
using PasswordServer.Client.MarkupExtensions;
using PasswordServer.Client.Providers.Interfaces;
using PasswordServer.Client.Resources;
using static PasswordServer.Client.Resources.Enums;
using PasswordServer.Client.Router;
using PasswordServer.Client.Services.Interfaces;

namespace PasswordServer.Client.ViewModels;

public partial class FeedbackViewModel : IndexedViewModelBase
{
    [ObservableProperty]
    private string _name;
    [ObservableProperty]
    private string _email;
    [ObservableProperty]
    private string _organization;
    [ObservableProperty]
    private string _message;
    public override TabIndex Index => TabIndex.Replace;

    private IFeedbackDataAccess FeedbackDataAccess { get; }
    private ILogShareProvider LogShareProvider { get; }
    private IDialogService DialogService { get; }
    private IDeviceInfoProvider DeviceInfoProvider { get; }
    /// <summary>
    /// Read once from CurrentValue in the constructor, so a later change to the log configuration
    /// is not seen by this instance.
    /// </summary>
    private LogConfiguration LogConfiguration { get; }
    private ISettingsProvider SettingsProvider { get; }

    /// <summary>
    /// The three Include flags all start true, so diagnostics are sent unless the user unticks
    /// them.
    /// </summary>
    [ObservableProperty]
    private bool _includeLogs = true;

    [ObservableProperty]
    private bool _includeDeviceInfo = true;

    [ObservableProperty]
    private bool _includeExtendedLogs = true;

    public FeedbackViewModel(HistoryRouterStack<ViewModelBase> router, IOfflineAccountAuthenticationService accountAuthenticationService, IFeedbackDataAccess feedbackDataAccess, IDialogService dialogService, IToastService toastService, ILogShareProvider logShareProvider, IDeviceInfoProvider deviceInfoProvider, IOptionsMonitor<LogConfiguration> logConfiguration, ISettingsProvider settingsProvider) : base(router, accountAuthenticationService, toastService)
    {
        FeedbackDataAccess = feedbackDataAccess;
        DialogService = dialogService;
        LogShareProvider = logShareProvider;
        DeviceInfoProvider = deviceInfoProvider;
        LogConfiguration = logConfiguration.CurrentValue;
        SettingsProvider = settingsProvider;
        Title = LocalizableStrings.FeedbackView_Title;
        HasNavigation = true;
        Name = string.Empty;
        Email = string.Empty;
        Organization = string.Empty;
        Message = string.Empty;
    }

    public override void Refresh()
    {
        // Refreshing works by navigating to this view model type again through the router, not by
        // resetting the fields in place.
        Router.GoTo<FeedbackViewModel>();
    }

    /// <summary>
    /// A new AsyncRelayCommand is created on every get, so each read of the property hands out a
    /// separate command with its own execution state.
    /// </summary>
    public ICommand SubmitFeedbackCommand
    {
        get
        {
            return new AsyncRelayCommand(async () =>
            {
                try
                {
                    IsBusy = true;

                    // Errors are collected in one builder so a single message box lists every
                    // missing required field; email and organization may stay empty.
                    var sb = new System.Text.StringBuilder();
                    if (string.IsNullOrWhiteSpace(Name))
                    {
                        sb.AppendLine(LocalizableStrings.FeedbackView_NameRequired);
                    }

                    if (string.IsNullOrWhiteSpace(Message))
                    {
                        sb.AppendLine(LocalizableStrings.FeedbackView_MessageRequired);
                    }

                    if (sb.Length > 0)
                    {
                        await DialogService.ShowMessageBox(sb.ToString());
                        // Returning here still runs the finally block, so IsBusy is cleared after
                        // a validation failure too.
                        return;
                    }

                    // App name and version are resolved from the host services at submit time; if
                    // IAppInfoProvider were not registered, the null-forgiving call would throw
                    // and land in the general catch.
                    var data = new FeedbackData
                    {
                        SourceSystem = App.Current.Host.Services.GetService<IAppInfoProvider>()!.GetAppName(),
                        Version = App.Current.Host.Services.GetService<IAppInfoProvider>()!.GetAppVersion(),
                        ReporterName = Name,
                        ReporterEmail = Email,
                        OrganizationName = Organization,
                        Message = Message
                    };

                    // The server version is always included, with a fallback text when the
                    // settings provider returns null.
                    var serverVersion = await SettingsProvider.GetServerVersion() ?? "unknown server version";

                    data.SystemInfo.Add("Server Info", serverVersion);

                    if (IncludeDeviceInfo)
                    {
                        data.SystemInfo.Add("Device Info",
                            await DeviceInfoProvider.GetDeviceModel() ?? "Unknown Device");
                    }

                    var attachments = new List<(string, Stream)>();
                    if (IncludeLogs)
                    {
                        // Log text is requested at Information level with a start time 30 days
                        // before the local time of submission.
                        var logs = await LogShareProvider.GenerateLogTextAsync(LogLevel.Information, DateTimeOffset.Now.AddDays(-30));
                        // The text is encoded as UTF-8 into an in-memory stream and attached under
                        // the name log.txt.
                        var lFs = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(logs));
                        attachments.Add(("log.txt", lFs));
                    }

                    // With await using, the stream stays open until this lambda ends, after the
                    // send below. FileShare.ReadWrite lets the file be opened while another handle
                    // still writes to it. It is opened only when asked for, so feedback without the
                    // extended logs needs no log file.
                    await using var eFs = IncludeExtendedLogs ? new FileStream(LogConfiguration.FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite) : null;
                    // The same flag decides both the open above and this add, so eFs is never null
                    // when it is attached, which the null-forgiving operator relies on.
                    if (IncludeExtendedLogs)
                    {
                        attachments.Add(("logs.db", eFs!));
                    }

                    // Attachments are passed only when there is at least one; with both log flags
                    // off, the overload without attachments is called.
                    if (attachments.Any())
                    {
                        await FeedbackDataAccess.SendFeedback(data, attachments);
                    }
                    else
                    {
                        await FeedbackDataAccess.SendFeedback(data);
                    }

                    ToastService.ToastSuccess(LocalizableStrings.FeedbackView_FeedbackSubmissionSuccessToastMessage);
                    // The view is left only after a successful send, so after a failure the
                    // entered text stays in place for another try.
                    Router.Back();
                }
                catch (ReAuthenticationRequiredException e)
                {
                    // Authentication failures get the same toast and logging as other errors,
                    // followed by a new sign-in.
                    ToastService.ToastError(LocalizableStrings.FeedbackView_FeedbackSubmissionFailedToastMessage);
                    await e.LogAndReportErrorAsync<FeedbackViewModel>();
                    await ReAuthenticateAsync();
                }
                catch (Exception e)
                {
                    // Any other failure only shows a toast and is logged, and the view stays open;
                    // this includes a missing log file when extended logs are on, because
                    // FileMode.Open throws inside the try.
                    ToastService.ToastError(LocalizableStrings.FeedbackView_FeedbackSubmissionFailedToastMessage);
                    await e.LogAndReportErrorAsync<FeedbackViewModel>();
                }
                finally
                {
                    IsBusy = false;
                }
            });
        }
    }
}
