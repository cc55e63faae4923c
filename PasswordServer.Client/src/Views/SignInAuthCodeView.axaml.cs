/*
 * Connects the server box's tap, initialization and selection events to the sign-in view model,
 * which fills fields and records the chosen server.
 */
using System.Linq;
using Avalonia.Controls;
using Avalonia.Input;
using PasswordServer.Client.ViewModels;

namespace PasswordServer.Client.Views;

public partial class SignInAuthCodeView : PrisavoView
{
	public SignInAuthCodeView()
	{
		InitializeComponent();

		// A zero prefix length lets the opened drop-down show every suggestion before anything is
		// typed.
		ServerBox.Tapped += (sender, args) =>
		{
			(sender as AutoCompleteBox).MinimumPrefixLength = 0;
			(sender as AutoCompleteBox).IsDropDownOpen = true;
		};
		ServerBox.Initialized += (sender, args) =>
		{
			(DataContext as SignInViewModel)?.SetFields();
		};
		ServerBox.SelectionChanged += (sender, args) =>
		{
			// A cleared selection brings no added item, so only a real pick reaches SetServer.
			if (args.AddedItems.Count > 0)
			{
				(DataContext as SignInViewModel)?.SetServer(args.AddedItems.Cast<string>().First());
			}
		};
	}
}
