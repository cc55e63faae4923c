/*
 * Asks the user to confirm a folder deletion and collects a comment. InitializeAsync replaces the
 * constructor's default title and sets the message from DeleteFolderConfig. The two buttons then
 * set Result to a pair of the decision and the comment.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using PasswordServer.Client.Router;
using PasswordServer.Client.Services.Interfaces;
using Prisavo.Client.Authentication;
using System.Threading.Tasks;
using Avalonia.Controls;

namespace PasswordServer.Client.ViewModels.Dialogs
{
    public partial class DeleteFolderDialogViewModel : ViewModelBase,
        IDialogViewModel<DeleteFolderConfig, (bool result, string comment)>
    {
        [ObservableProperty] private string _message;

        [ObservableProperty] private string _comment;

        public DeleteFolderDialogViewModel(HistoryRouterStack<ViewModelBase> router,
            IOfflineAccountAuthenticationService accountAuthenticationService,
            IToastService toastService)
            : base(router, accountAuthenticationService, toastService)
        {
            // This default title stays only until InitializeAsync replaces it with settings.Title.
            Title = Resources.LocalizableStrings.FolderView_DeleteFolderConfirmTitle;
        }

        public Task InitializeAsync(DeleteFolderConfig settings)
        {
            Message = settings.Message;
            Title = settings.Title;

            return Task.CompletedTask;
        }

        public (bool result, string comment) Result { get; set; }

        public Task OnOkButtonPressedAsync(DialogEventArgs args)
        {
            // OK returns whatever the user typed, which may be null if the comment was never set.
            // Cancel below always returns an empty string.
            Result = (true, Comment);

            return Task.CompletedTask;
        }

        public void OnCancelButtonPressed(DialogEventArgs args)
        {
            Result = (false, "");
        }
    }
}
