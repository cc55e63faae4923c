using System.Security.Cryptography;
using System.Text.Json;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using PasswordServer.Client.Resources;

namespace PasswordServer.Client.Views.Dialogs;

/// <summary>
/// A user control for displaying offline confirmation dialogs.
/// </summary>
public partial class OfflineConfirmationDialog : UserControl
{
	/// <summary>
	/// Initializes a new instance of the <see cref="OfflineConfirmationDialog"/> class.
	/// </summary>
	public OfflineConfirmationDialog()
	{
		// Loads the markup; CredentialCount and PackageDownloadSize come from the DataContext by
		// name at runtime, and the size passes through FileSizeConverter.
		InitializeComponent();
	}
}
