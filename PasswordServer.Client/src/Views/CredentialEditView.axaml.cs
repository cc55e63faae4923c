/*
 * Restricts the masked and visible TOTP secret text boxes to Base32 characters. Typed text is
 * checked before the box inserts it and is dropped when any character is not A–Z, a–z, 2–7 or '='.
 * Pastes are intercepted, the clipboard is read, and its text is appended only when all of it
 * passes the same check.
 */
using System;
using System.Text.RegularExpressions;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Input.Platform;
using Avalonia.Interactivity;
namespace PasswordServer.Client.Views;

public partial class CredentialEditView : PrisavoView {
    public CredentialEditView() {
        InitializeComponent();
        // Tunnel routing runs this handler before the text box inserts the input, so marking the
        // event handled discards the keystroke.
        TotpSecretTextBox.AddHandler(InputElement.TextInputEvent, TotpSecretTextBox_TextInput, RoutingStrategies.Tunnel);
        TotpSecretTextBox.PastingFromClipboard += TotpSecretTextBox_PastingFromClipboard;
        TotpSecretTextBoxVisble.AddHandler(InputElement.TextInputEvent, TotpSecretTextBox_TextInput, RoutingStrategies.Tunnel);
        TotpSecretTextBoxVisble.PastingFromClipboard += TotpSecretTextBox_PastingFromClipboard;
    }

    private async void TotpSecretTextBox_PastingFromClipboard(object? sender, Avalonia.Interactivity.RoutedEventArgs e) {
        TextBox box = (TextBox)sender!;
        IClipboard? clipboard = TopLevel.GetTopLevel(this)?.Clipboard;
        if (clipboard is null) {
            return;
        }
        // Marking the event handled before the await suppresses the default paste, so clipboard
        // text that fails the check is never inserted.
        e.Handled = true;
        try {
            // A timeout while reading the clipboard is swallowed, so the paste then changes
            // nothing.
            string? clipboardText = await clipboard.TryGetTextAsync();
            if (!string.IsNullOrEmpty(clipboardText) && IsBase32Compliant(clipboardText)) {
                // The accepted text goes at the end of the existing text, whatever the caret
                // position.
                box.Text += clipboardText;
            }
        }
        catch (TimeoutException) { }
    }

    private void TotpSecretTextBox_TextInput(object? sender, TextInputEventArgs e) {
        string? text = e.Text;
        if (string.IsNullOrEmpty(text)) {
            return;
        }
        if (!IsBase32Compliant(text)) {
            e.Handled = true;
            return;
        }
    }

    /// <summary>
    /// Both callers test for empty text first, because empty input throws here.
    /// </summary>
    private bool IsBase32Compliant(string text) {
        string pattern = "[^A-Za-z2-7=]";
        if (string.IsNullOrEmpty(text)) {
            throw new ArgumentNullException("text cannot be null");
        }
        // The pattern matches any one disallowed character, so "JBSW3" passes and "JBSW1" fails on
        // the '1'.
        if (Regex.Match(text, pattern).Success) {
            return false;
        }
        else return true;
    }
}
