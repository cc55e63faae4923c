using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace PasswordServer.Client.Views.Dialogs;

/// <summary>
/// A user control for displaying message box dialogs.
/// </summary>
public partial class MessageBoxDialog : UserControl
{
	/// <summary>
	/// Initializes a new instance of the <see cref="MessageBoxDialog"/> class.
	/// </summary>
	public MessageBoxDialog()
	{
		// Loads the markup; its bindings to Message, Messages and HasMultipleMessages resolve at
		// runtime against the DataContext.
		InitializeComponent();
	}
}
