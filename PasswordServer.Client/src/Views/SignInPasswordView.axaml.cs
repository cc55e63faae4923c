/*
 * Builds the sign-in view and opens the server box's suggestions when it is tapped.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Microsoft.Extensions.DependencyInjection;
using PasswordServer.Client.ViewModels;

namespace PasswordServer.Client.Views;

public partial class SignInPasswordView : PrisavoView
{
	public SignInPasswordView()
	{
		InitializeComponent();

		// Prefix length zero shows all items before any typing, and stays set after the first tap.
		ServerBox.Tapped += (sender, args) =>
		{
			(sender as AutoCompleteBox).MinimumPrefixLength = 0;
			(sender as AutoCompleteBox).IsDropDownOpen = true;
		};
	}
}
