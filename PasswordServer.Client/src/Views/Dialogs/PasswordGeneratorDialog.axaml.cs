/*
 * Code-behind for the password generator dialog: InitializeComponent calls BuildLayout and binds
 * each named control to a field, after which the constructor fills the mode and passphrase
 * strength combo boxes. Clicking an option row toggles its checkbox, and hovering the clear and
 * copy buttons shows their popups. Each generate handler clears the list selection, asks the
 * PasswordGeneratorDialogViewModel in DataContext for new results and scrolls back to the first
 * one.
 */
using System;
using System.Linq;

using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Input;

using PasswordServer.Client.Controls;
using static PasswordServer.Client.Resources.Enums;
using PasswordServer.Client.ViewModels.Dialogs;

namespace PasswordServer.Client.Views.Dialogs;

public partial class PasswordGeneratorDialog : UserControl
{
    /// <summary>
    /// Named controls resolved by InitializeComponent through this control's name scope; any of
    /// them is null if its name is not found there.
    /// </summary>
    internal SpinnerButton ClearButton;
    internal Popup ClearToolTip;
    internal SpinnerButton CopyButton;
    internal Popup CopyToolTip;
    internal ListBox PasswordBox;

    internal Button GeneratePasswordsButton;
    internal Button GeneratePassphrasesButton;
    internal Button GenerateSimplifiedPassphrasesButton;

    internal ComboBox ModeSwitchComboBox;

    internal Border LowercaseRow;
    internal CheckBox LowercaseCheckbox;

    internal Border UppercaseRow;
    internal CheckBox UppercaseCheckbox;

    internal Border NumericRow;
    internal CheckBox NumericCheckbox;

    internal Border FirstSpecialRow;
    internal CheckBox FirstSpecialCheckbox;

    internal Border SecondSpecialRow;
    internal CheckBox SecondSpecialCheckbox;

    internal Border ThirdSpecialRow;
    internal CheckBox ThirdSpecialCheckbox;

    internal ComboBox PassphraseStrengthComboBox;

    internal Border PassphraseCapitalizeRow;
    internal CheckBox PassphraseCapitalizeCheckbox;

    internal Border SimplifiedPassphraseCapitalizeRow;
    internal CheckBox SimplifiedPassphraseCapitalizeCheckbox;

    public PasswordGeneratorDialog()
    {
        InitializeComponent();

        // Adds every PasswordGeneratorMode value, in the order Enum.GetValues returns them (sorted
        // by underlying value).
        foreach (PasswordGeneratorMode mode in Enum.GetValues(typeof(PasswordGeneratorMode)))
        {
            ModeSwitchComboBox.Items.Add(mode);
        }

        // Strengths are listed by hand, so the combo box shows exactly these four in this order,
        // whatever order the enum declares.
        PassphraseStrength[] strengths = new PassphraseStrength[] {
            PassphraseStrength.Random,
            PassphraseStrength.Normal,
            PassphraseStrength.Strong,
            PassphraseStrength.Insane,
        };

        foreach (PassphraseStrength strength in strengths)
        {
            PassphraseStrengthComboBox.Items.Add(strength);
        }
    }

    public void LowercaseRow_OnClick(object sender, RoutedEventArgs args)
    {
        // The checkbox is looked up through the clicked Button's name scope; if the sender is not
        // a Button or the name is not found, the click does nothing. Negating a nullable bool
        // leaves null as null, so an indeterminate box stays indeterminate.
        CheckBox? checkbox = (sender as Button)?.FindControl<CheckBox>("LowercaseCheckbox");
        if (checkbox != null)
            checkbox.IsChecked = !checkbox.IsChecked;
    }
    /// <summary>
    /// Same toggle as LowercaseRow_OnClick; each row handler below differs only in the checkbox
    /// name it looks up.
    /// </summary>
    public void UppercaseRow_OnClick(object sender, RoutedEventArgs args)
    {
        CheckBox? checkbox = (sender as Button)?.FindControl<CheckBox>("UppercaseCheckbox");
        if (checkbox != null)
            checkbox.IsChecked = !checkbox.IsChecked;
    }
    public void NumericRow_OnClick(object sender, RoutedEventArgs args)
    {
        CheckBox? checkbox = (sender as Button)?.FindControl<CheckBox>("NumericCheckbox");
        if (checkbox != null)
            checkbox.IsChecked = !checkbox.IsChecked;
    }
    public void FirstSpecialRow_OnClick(object sender, RoutedEventArgs args)
    {
        CheckBox? checkbox = (sender as Button)?.FindControl<CheckBox>("FirstSpecialCheckbox");
        if (checkbox != null)
            checkbox.IsChecked = !checkbox.IsChecked;
    }
    public void SecondSpecialRow_OnClick(object sender, RoutedEventArgs args)
    {
        CheckBox? checkbox = (sender as Button)?.FindControl<CheckBox>("SecondSpecialCheckbox");
        if (checkbox != null)
            checkbox.IsChecked = !checkbox.IsChecked;
    }
    public void ThirdSpecialRow_OnClick(object sender, RoutedEventArgs args)
    {
        CheckBox? checkbox = (sender as Button)?.FindControl<CheckBox>("ThirdSpecialCheckbox");
        if (checkbox != null)
            checkbox.IsChecked = !checkbox.IsChecked;
    }
    public void PassphraseCapitalizeRow_OnClick(object sender, RoutedEventArgs args)
    {
        CheckBox? checkbox = (sender as Button)?.FindControl<CheckBox>("PassphraseCapitalizeCheckbox");
        if (checkbox != null)
            checkbox.IsChecked = !checkbox.IsChecked;
    }
    public void SimplifiedPassphraseCapitalizeRow_OnClick(object sender, RoutedEventArgs args)
    {
        CheckBox? checkbox = (sender as Button)?.FindControl<CheckBox>("SimplifiedPassphraseCapitalizeCheckbox");
        if (checkbox != null)
            checkbox.IsChecked = !checkbox.IsChecked;
    }

    /// <summary>
    /// Entering and leaving a button's area opens and closes its popup directly, so each popup
    /// shows only while the pointer is over its button.
    /// </summary>
    public void ClearButton_MouseOver(object sender, PointerEventArgs args)
        => ClearToolTip.IsOpen = true;
    public void CopyButton_MouseOver(object sender, PointerEventArgs args)
        => CopyToolTip.IsOpen = true;
    public void ClearButton_MouseExit(object sender, PointerEventArgs args)
        => ClearToolTip.IsOpen = false;
    public void CopyButton_MouseExit(object sender, PointerEventArgs args)
        => CopyToolTip.IsOpen = false;

    public void GeneratePasswords(object sender, RoutedEventArgs args)
    {
        // Selection is cleared before the view model regenerates the list, and the scroll comes
        // after, so it targets the first new entry.
        PasswordBox.SelectedItem = null;
        (DataContext as PasswordGeneratorDialogViewModel)?.GeneratePasswords();
        // Enumerable.First throws on an empty sequence, so PasswordBox must hold at least one item
        // here, including when DataContext is not the view model and nothing was generated.
        PasswordBox.ScrollIntoView(PasswordBox.Items.First()!);
    }
    public void GeneratePassphrases(object sender, RoutedEventArgs args)
    {
        // Same clear, generate and scroll sequence as GeneratePasswords, calling the passphrase
        // generator.
        PasswordBox.SelectedItem = null;
        (DataContext as PasswordGeneratorDialogViewModel)?.GeneratePassphrases();
        PasswordBox.ScrollIntoView(PasswordBox.Items.First()!);
    }
    public void GenerateSimplifiedPassphrases(object sender, RoutedEventArgs args)
    {
        // Same sequence again, calling the simplified passphrase generator.
        PasswordBox.SelectedItem = null;
        (DataContext as PasswordGeneratorDialogViewModel)?.GenerateSimplifiedPassphrases();
        PasswordBox.ScrollIntoView(PasswordBox.Items.First()!);
    }

    /// <summary>
    /// Lookups run after BuildLayout, and each call repeats FindNameScope; if that returns null or
    /// a name is not registered, the field stays null. The constructor needs ModeSwitchComboBox and
    /// PassphraseStrengthComboBox to be found here.
    /// </summary>
    public void InitializeComponent(bool loadXaml = true)
    {
        BuildLayout(null!);

        ClearButton = this.FindNameScope()?.Find<SpinnerButton>("ClearButton");
        ClearToolTip = this.FindNameScope()?.Find<Popup?>("ClearToolTip");
        CopyButton = this.FindNameScope()?.Find<SpinnerButton>("CopyButton");
        CopyToolTip = this.FindNameScope()?.Find<Popup?>("CopyToolTip");
        PasswordBox = this.FindNameScope()?.Find<ListBox?>("PasswordBox");

        GeneratePasswordsButton = this.FindNameScope()?.Find<Button?>("GeneratePasswordsButton");
        GeneratePassphrasesButton = this.FindNameScope()?.Find<Button?>("GeneratePassphrasesButton");
        GenerateSimplifiedPassphrasesButton = this.FindNameScope()?.Find<Button?>("GenerateSimplifiedPassphrasesButton");

        ModeSwitchComboBox = this.FindNameScope()?.Find<ComboBox?>("ModeSwitchComboBox");

        LowercaseRow = this.FindNameScope()?.Find<Border?>("LowercaseRow");
        LowercaseCheckbox = this.FindNameScope()?.Find<CheckBox?>("LowercaseCheckbox");

        UppercaseRow = this.FindNameScope()?.Find<Border?>("UppercaseRow");
        UppercaseCheckbox = this.FindNameScope()?.Find<CheckBox?>("UppercaseCheckbox");

        NumericRow = this.FindNameScope()?.Find<Border?>("NumericRow");
        NumericCheckbox = this.FindNameScope()?.Find<CheckBox?>("NumericCheckbox");

        FirstSpecialRow = this.FindNameScope()?.Find<Border?>("FirstSpecialRow");
        FirstSpecialCheckbox = this.FindNameScope()?.Find<CheckBox?>("FirstSpecialCheckbox");

        SecondSpecialRow = this.FindNameScope()?.Find<Border?>("SecondSpecialRow");
        SecondSpecialCheckbox = this.FindNameScope()?.Find<CheckBox?>("SecondSpecialCheckbox");

        ThirdSpecialRow = this.FindNameScope()?.Find<Border?>("ThirdSpecialRow");
        ThirdSpecialCheckbox = this.FindNameScope()?.Find<CheckBox?>("ThirdSpecialCheckbox");

        PassphraseStrengthComboBox = this.FindNameScope()?.Find<ComboBox?>("PassphraseStrengthComboBox");

        PassphraseCapitalizeRow = this.FindNameScope()?.Find<Border?>("PassphraseCapitalizeRow");
        PassphraseCapitalizeCheckbox = this.FindNameScope()?.Find<CheckBox?>("PassphraseCapitalizeCheckbox");

        SimplifiedPassphraseCapitalizeRow = this.FindNameScope()?.Find<Border?>("SimplifiedPassphraseCapitalizeRow");
        SimplifiedPassphraseCapitalizeCheckbox = this.FindNameScope()?.Find<CheckBox?>("SimplifiedPassphraseCapitalizeCheckbox");
    }
}
