/*
 * Error-reporting dialog view that loads its markup and, when Enter is pressed, runs the OK
 * command of its ErrorReportingDialogViewModel data context.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using PasswordServer.Client.ViewModels.Dialogs;

namespace PasswordServer.Client.Views.Dialogs;

public partial class ErrorReportingDialog : UserControl
{
    public ErrorReportingDialog()
    {
        // Builds the control tree from the paired XAML markup.
        InitializeComponent();
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        // If the data context is null or another type, Enter does nothing.
        if (e.Key == Key.Enter)
        {
            // Enter answers yes through the dialog's own view model.
            if (DataContext is ErrorReportingDialogViewModel viewModel) viewModel.OkButtonCommand();
        }
    }
}
