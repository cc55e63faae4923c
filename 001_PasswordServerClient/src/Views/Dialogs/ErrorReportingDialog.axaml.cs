using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using PasswordServer.Client.ViewModels.Dialogs;

namespace PasswordServer.Client.Views.Dialogs;

public class ErrorReportingDialog : UserControl
{
    public ErrorReportingDialog()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Enter answers yes, the same as the third button.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
        {
            // Enter does nothing unless DataContext is a PrisavoDialogViewModel.
            if (DataContext is PrisavoDialogViewModel viewModel) viewModel.OkButtonCommand();
        }
    }

    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml)
            AvaloniaXamlLoader.Load(this);
    }
}
