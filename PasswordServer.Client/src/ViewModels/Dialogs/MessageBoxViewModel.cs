/*
 * Backs a message box dialog. InitializeAsync copies the text, title and split flag from a
 * MessageBoxConfig and can break the message into display lines. The Ok and Cancel handlers record
 * true or false in Result. The constructor sets a localized default title, which InitializeAsync
 * then replaces with the config's title.
 */
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using Prisavo.Client.Authentication;
using PasswordServer.Client.Resources;
using PasswordServer.Client.Router;
using PasswordServer.Client.Services.Interfaces;

namespace PasswordServer.Client.ViewModels.Dialogs;

public partial class MessageBoxViewModel : ViewModelBase, IDialogViewModel<MessageBoxConfig, bool>
{
    [ObservableProperty] private string _message = null!;
    
    /// <summary>
    /// Filled only when SplitLines is true; otherwise it stays the empty collection created here.
    /// </summary>
    [ObservableProperty] private SmartObservableCollection<string> _lines = new();
    
    [ObservableProperty] private bool _splitLines;

    public MessageBoxViewModel(
        HistoryRouterStack<ViewModelBase> router,
        IOfflineAccountAuthenticationService accountAuthenticationService,
        IToastService toastService)
        : base(router, accountAuthenticationService, toastService)
    {
        this.Title = LocalizableStrings.MessageBox_Title;
    }

    public Task InitializeAsync(MessageBoxConfig settings)
    {
        this.Message = settings.Message;
        this.Title = settings.Title;
        this.SplitLines = settings.SplitLines;

        if (this.SplitLines)
        {
            // Splits on newline, drops blank and whitespace-only lines, trims each one, and turns
            // a "----" line into an empty string. For example, "A\n\n ---- \nB" gives "A", "",
            // "B", because " ---- " trims to "----" before the match.
            this.Lines = new SmartObservableCollection<string>(
                this.Message.Split("\n")
                    .Where(s => !string.IsNullOrWhiteSpace(s))
                    .Select(s => s.Trim())
                    .Select(s => s == "----" ? string.Empty : s)
            );
        }

        return Task.CompletedTask;
    }
    
    /// <summary>
    /// Neither handler sets args.Cancel, so both choices are accepted as they stand.
    /// </summary>
    public Task OnOkButtonPressedAsync(DialogEventArgs args)
    {
        this.Result = true;
        return Task.CompletedTask;
    }

    public void OnCancelButtonPressed(DialogEventArgs args)
    {
        this.Result = false;
    }

    public bool Result { get; set; }
}

public class MessageBoxConfig
{
    public string Message { get; set; } = null!;

    public string Title { get; set; } = null!;

    public bool SplitLines { get; set; }
}
