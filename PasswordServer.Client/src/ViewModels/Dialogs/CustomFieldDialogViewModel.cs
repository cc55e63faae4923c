/*
 * Edits a single name/value custom field in a dialog. InitializeAsync copies an existing field
 * into Name and Value, OK builds a new CustomField from them as Result, and Cancel sets Result to
 * null.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using PasswordServer.Client.Router;
using PasswordServer.Client.Services.Interfaces;
using Prisavo.Client.Authentication;
using System.Threading.Tasks;
using Avalonia.Controls;

namespace PasswordServer.Client.ViewModels.Dialogs
{
    public partial class CustomFieldDialogViewModel : ViewModelBase, IDialogViewModel<CustomField, CustomField>
    {
        [ObservableProperty] private string _name;

        [ObservableProperty] private string _value;

        public CustomFieldDialogViewModel(HistoryRouterStack<ViewModelBase> router,
            IOfflineAccountAuthenticationService accountProvider,
            IToastService toastService)
            : base(router, accountProvider, toastService)
        {
            Title = Resources.LocalizableStrings.CustomFieldDialog_Title;
        }
        
        public Task OnOkButtonPressedAsync(DialogEventArgs args)
        {
            // A new instance is built, so the CustomField passed to InitializeAsync is never
            // modified.
            Result = new CustomField(Name, Value);
            return Task.CompletedTask;
        }
        
        public void OnCancelButtonPressed(DialogEventArgs args)
        {
            // After Cancel, Result is null, which sets it apart from OK, whose Result is always a
            // non-null CustomField.
            Result = null;
        }

        public CustomField Result { get; private set; }

        public Task InitializeAsync(CustomField settings)
        {
            // A null settings leaves both Name and Value null.
            Name = settings?.Name;
            Value = settings?.Value;
            return Task.CompletedTask;
        }
    }
}
