using System;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using PasswordServer.Client.Resources.Enums;

namespace PasswordServer.Client.Views
{
    public partial class GeneratorView : UserControl
    {
        internal global::PasswordServer.Client.Controls.SpinnerButton ClearButton;
        internal global::Avalonia.Controls.Primitives.Popup ClearToolTip;
        internal global::PasswordServer.Client.Controls.SpinnerButton CopyButton;
        internal global::Avalonia.Controls.Primitives.Popup CopyToolTip;
        internal global::Avalonia.Controls.ListBox PasswordBox;
        internal global::Avalonia.Controls.Button GeneratePasswordsButton;
        internal global::Avalonia.Controls.Button GeneratePassphrasesButton;
        internal global::Avalonia.Controls.Button GenerateSimplifiedPassphrasesButton;
        internal global::Avalonia.Controls.ComboBox ModeSwitchComboBox;
        internal global::Avalonia.Controls.Border LowercaseRow;
        internal global::Avalonia.Controls.CheckBox LowercaseCheckbox;
        internal global::Avalonia.Controls.Border UppercaseRow;
        internal global::Avalonia.Controls.CheckBox UppercaseCheckbox;
        internal global::Avalonia.Controls.Border NumericRow;
        internal global::Avalonia.Controls.CheckBox NumericCheckbox;
        internal global::Avalonia.Controls.Border FirstSpecialRow;
        internal global::Avalonia.Controls.CheckBox FirstSpecialCheckbox;
        internal global::Avalonia.Controls.Border SecondSpecialRow;
        internal global::Avalonia.Controls.CheckBox SecondSpecialCheckbox;
        internal global::Avalonia.Controls.Border ThirdSpecialRow;
        internal global::Avalonia.Controls.CheckBox ThirdSpecialCheckbox;
        internal global::Avalonia.Controls.ComboBox PassphraseStrengthComboBox;
        internal global::Avalonia.Controls.Border PassphraseCapitalizeRow;
        internal global::Avalonia.Controls.CheckBox PassphraseCapitalizeCheckbox;
        internal global::Avalonia.Controls.Border SimplifiedPassphraseCapitalizeRow;
        internal global::Avalonia.Controls.CheckBox SimplifiedPassphraseCapitalizeCheckbox;

        public GeneratorView()
        {
            InitializeComponent();

            // The combo box lists every enum value in declaration order, so adding a value to
            // PasswordGeneratorMode adds an entry here.
            foreach (PasswordGeneratorMode m in Enum.GetValues<PasswordGeneratorMode>())
                ModeSwitchComboBox.Items.Add(m);

            // Unlike the mode list, strengths are listed explicitly. Only these four appear, in
            // this order, whatever else PassphraseStrength defines.
            foreach (var p in new[]
                     {
                         PassphraseStrength.Random, PassphraseStrength.Normal, PassphraseStrength.Strong,
                         PassphraseStrength.Insane
                     })
                PassphraseStrengthComboBox.Items.Add(p);
        }

        public void LowercaseRow_OnClick(object sender, RoutedEventArgs args)
        {
            // The sender is cast to Button, but the row field is declared as a Border. If the
            // handler is attached to the Border itself, b is null and the click does nothing.
            Button? b = sender as Button;
            // FindControl searches the name scope, so the checkbox is found by its XAML name.
            // Renaming it in XAML silently breaks the toggle.
            CheckBox? c = b?.FindControl<CheckBox>("LowercaseCheckbox");
            // IsChecked is bool?, so negating null stays null. A checkbox in the indeterminate
            // state is not toggled.
            if (c != null) c.IsChecked = !c.IsChecked;
        }

        public void UppercaseRow_OnClick(object sender, RoutedEventArgs args)
        {
            Button? b = sender as Button;
            CheckBox? c = b?.FindControl<CheckBox>("UppercaseCheckbox");
            if (c != null) c.IsChecked = !c.IsChecked;
        }

        public void NumericRow_OnClick(object sender, RoutedEventArgs args)
        {
            Button? b = sender as Button;
            CheckBox? c = b?.FindControl<CheckBox>("NumericCheckbox");
            if (c != null) c.IsChecked = !c.IsChecked;
        }

        public void FirstSpecialRow_OnClick(object sender, RoutedEventArgs args)
        {
            Button? b = sender as Button;
            CheckBox? c = b?.FindControl<CheckBox>("FirstSpecialCheckbox");
            if (c != null) c.IsChecked = !c.IsChecked;
        }

        public void SecondSpecialRow_OnClick(object sender, RoutedEventArgs args)
        {
            Button? b = sender as Button;
            CheckBox? c = b?.FindControl<CheckBox>("SecondSpecialCheckbox");
            if (c != null) c.IsChecked = !c.IsChecked;
        }

        public void ThirdSpecialRow_OnClick(object sender, RoutedEventArgs args)
        {
            Button? b = sender as Button;
            CheckBox? c = b?.FindControl<CheckBox>("ThirdSpecialCheckbox");
            if (c != null) c.IsChecked = !c.IsChecked;
        }
        
        public void PassphraseCapitalizeRow_OnClick(object sender, RoutedEventArgs args)
        {
            Button? b = sender as Button;
            CheckBox? c = b?.FindControl<CheckBox>("PassphraseCapitalizeCheckbox");
            if (c != null) c.IsChecked = !c.IsChecked;
        }
        
        public void SimplifiedPassphraseCapitalizeRow_OnClick(object sender, RoutedEventArgs args)
        {
            Button? b = sender as Button;
            CheckBox? c = b?.FindControl<CheckBox>("SimplifiedPassphraseCapitalizeCheckbox");
            if (c != null) c.IsChecked = !c.IsChecked;
        }
        
        /// <summary>
        /// The popup opens on pointer enter and closes only in the matching exit handler. It stays
        /// open if the exit event never arrives.
        /// </summary>
        public void ClearButton_MouseOver(object sender, PointerEventArgs args)
        {
            ClearToolTip.IsOpen = true;
        }
        
        public void CopyButton_MouseOver(object sender, PointerEventArgs args)
        {
            CopyToolTip.IsOpen = true;
        }
        
        public void ClearButton_MouseExit(object sender, PointerEventArgs args)
        {
            ClearToolTip.IsOpen = false;
        }
        
        public void CopyButton_MouseExit(object sender, PointerEventArgs args)
        {
            CopyToolTip.IsOpen = false;
        }
        
        /// <summary>
        /// async void, because this is an event handler. An exception thrown after the await cannot
        /// be caught by the caller and goes to the UI thread's unhandled-exception path.
        /// </summary>
        public async void GeneratePasswords(object sender, RoutedEventArgs args)
        {
            // The selection is cleared before generating so no earlier entry stays highlighted
            // once the list changes.
            PasswordBox.SelectedItem = null;
            // If DataContext is not a GeneratorViewModel, nothing is generated, but the scroll
            // below still runs.
            if (DataContext is ViewModels.GeneratorViewModel vm) await vm.GeneratePasswords();
            // Items.First() throws on an empty list, so this line assumes the view model has
            // filled the list by the time the await returns. Scrolling to item 0 shows the newest
            // result, which means new results go at the front.
            PasswordBox.ScrollIntoView(PasswordBox.Items.First());
        }
        
        public async void GeneratePassphrases(object sender, RoutedEventArgs args)
        {
            PasswordBox.SelectedItem = null;
            if (DataContext is ViewModels.GeneratorViewModel vm) await vm.GeneratePassphrases();
            PasswordBox.ScrollIntoView(PasswordBox.Items.First());
        }
        
        public async void GenerateSimplifiedPassphrases(object sender, RoutedEventArgs args)
        {
            PasswordBox.SelectedItem = null;
            if (DataContext is ViewModels.GeneratorViewModel vm) await vm.GenerateSimplifiedPassphrases();
            PasswordBox.ScrollIntoView(PasswordBox.Items.First());
        }

        /// <summary>
        /// Each field is null if its name is missing from the XAML or no name scope is found. Later
        /// uses such as ModeSwitchComboBox.Items would then throw.
        /// </summary>
        public void InitializeComponent(bool loadXaml = true)
        {
            if (loadXaml)
                AvaloniaXamlLoader.Load(this);
            ClearButton =
                (global::PasswordServer.Client.Controls.SpinnerButton?)this.FindNameScope()?.Find<
                        global::PasswordServer.Client.Controls.SpinnerButton>("ClearButton");
            ClearToolTip =
                (global::Avalonia.Controls.Primitives.Popup?)this.FindNameScope()?.Find<
                        global::Avalonia.Controls.Primitives.Popup>("ClearToolTip");
            CopyButton =
                (global::PasswordServer.Client.Controls.SpinnerButton?)this.FindNameScope()?.Find<
                        global::PasswordServer.Client.Controls.SpinnerButton>("CopyButton");
            CopyToolTip =
                (global::Avalonia.Controls.Primitives.Popup?)this.FindNameScope()?.Find<
                        global::Avalonia.Controls.Primitives.Popup>("CopyToolTip");
            PasswordBox =
                (global::Avalonia.Controls.ListBox?)this.FindNameScope()?.Find<
                        global::Avalonia.Controls.ListBox>("PasswordBox");
            GeneratePasswordsButton =
                (global::Avalonia.Controls.Button?)this.FindNameScope()?.Find<
                        global::Avalonia.Controls.Button>("GeneratePasswordsButton");
            GeneratePassphrasesButton =
                (global::Avalonia.Controls.Button?)this.FindNameScope()?.Find<
                        global::Avalonia.Controls.Button>("GeneratePassphrasesButton");
            GenerateSimplifiedPassphrasesButton =
                (global::Avalonia.Controls.Button?)this.FindNameScope()?.Find<
                        global::Avalonia.Controls.Button>("GenerateSimplifiedPassphrasesButton");
            ModeSwitchComboBox =
                (global::Avalonia.Controls.ComboBox?)this.FindNameScope()?.Find<
                        global::Avalonia.Controls.ComboBox>("ModeSwitchComboBox");
            LowercaseRow =
                (global::Avalonia.Controls.Border?)this.FindNameScope()?.Find<
                        global::Avalonia.Controls.Border>("LowercaseRow");
            LowercaseCheckbox =
                (global::Avalonia.Controls.CheckBox?)this.FindNameScope()?.Find<
                        global::Avalonia.Controls.CheckBox>("LowercaseCheckbox");
            UppercaseRow =
                (global::Avalonia.Controls.Border?)this.FindNameScope()?.Find<
                        global::Avalonia.Controls.Border>("UppercaseRow");
            UppercaseCheckbox =
                (global::Avalonia.Controls.CheckBox?)this.FindNameScope()?.Find<
                        global::Avalonia.Controls.CheckBox>("UppercaseCheckbox");
            NumericRow =
                (global::Avalonia.Controls.Border?)this.FindNameScope()?.Find<
                        global::Avalonia.Controls.Border>("NumericRow");
            NumericCheckbox =
                (global::Avalonia.Controls.CheckBox?)this.FindNameScope()?.Find<
                        global::Avalonia.Controls.CheckBox>("NumericCheckbox");
            FirstSpecialRow =
                (global::Avalonia.Controls.Border?)this.FindNameScope()?.Find<
                        global::Avalonia.Controls.Border>("FirstSpecialRow");
            FirstSpecialCheckbox =
                (global::Avalonia.Controls.CheckBox?)this.FindNameScope()?.Find<
                        global::Avalonia.Controls.CheckBox>("FirstSpecialCheckbox");
            SecondSpecialRow =
                (global::Avalonia.Controls.Border?)this.FindNameScope()?.Find<
                        global::Avalonia.Controls.Border>("SecondSpecialRow");
            SecondSpecialCheckbox =
                (global::Avalonia.Controls.CheckBox?)this.FindNameScope()?.Find<
                        global::Avalonia.Controls.CheckBox>("SecondSpecialCheckbox");
            ThirdSpecialRow =
                (global::Avalonia.Controls.Border?)this.FindNameScope()?.Find<
                        global::Avalonia.Controls.Border>("ThirdSpecialRow");
            ThirdSpecialCheckbox =
                (global::Avalonia.Controls.CheckBox?)this.FindNameScope()?.Find<
                        global::Avalonia.Controls.CheckBox>("ThirdSpecialCheckbox");
            PassphraseStrengthComboBox =
                (global::Avalonia.Controls.ComboBox?)this.FindNameScope()?.Find<
                        global::Avalonia.Controls.ComboBox>("PassphraseStrengthComboBox");
            PassphraseCapitalizeRow =
                (global::Avalonia.Controls.Border?)this.FindNameScope()?.Find<
                        global::Avalonia.Controls.Border>("PassphraseCapitalizeRow");
            PassphraseCapitalizeCheckbox =
                (global::Avalonia.Controls.CheckBox?)this.FindNameScope()?.Find<
                        global::Avalonia.Controls.CheckBox>("PassphraseCapitalizeCheckbox");
            SimplifiedPassphraseCapitalizeRow =
                (global::Avalonia.Controls.Border?)this.FindNameScope()?.Find<
                        global::Avalonia.Controls.Border>("SimplifiedPassphraseCapitalizeRow");
            SimplifiedPassphraseCapitalizeCheckbox =
                (global::Avalonia.Controls.CheckBox?)this.FindNameScope()?.Find<
                        global::Avalonia.Controls.CheckBox>("SimplifiedPassphraseCapitalizeCheckbox");
        }
    }
}
