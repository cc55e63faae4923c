/*
 * Code-behind for the password generator view. The constructor fills the mode and
 * passphrase-strength combo boxes, and pointer enter and exit handlers open and close the tooltips
 * for the clear and copy buttons. Each generate handler clears the list selection, awaits the
 * matching GeneratorViewModel method, then scrolls the result list to its first item.
 */
using System;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using static PasswordServer.Client.Resources.Enums;

namespace PasswordServer.Client.Views
{
    public partial class GeneratorView : UserControl
    {
        public GeneratorView()
        {
            // This must run first so the named combo boxes exist before items are added.
            InitializeComponent();

            // Every PasswordGeneratorMode value becomes an item, in the order Enum.GetValues
            // returns.
            foreach (PasswordGeneratorMode m in Enum.GetValues<PasswordGeneratorMode>())
                ModeSwitchComboBox.Items.Add(m);

            // Unlike the mode list, only these four strengths are offered, in this fixed order.
            foreach (var p in new[]
                     {
                         PassphraseStrength.Random, PassphraseStrength.Normal, PassphraseStrength.Strong,
                         PassphraseStrength.Insane
                     })
                PassphraseStrengthComboBox.Items.Add(p);
        }
        
        /// <summary>
        /// The tooltip stays open until the matching MouseExit handler closes it.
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
        /// If DataContext is not a GeneratorViewModel, nothing is generated, but the list still
        /// scrolls to its existing first item.
        /// </summary>
        public async void GeneratePasswords(object sender, RoutedEventArgs args)
        {
            PasswordBox.SelectedItem = null;
            if (DataContext is ViewModels.GeneratorViewModel vm) await vm.GeneratePasswords();
            // Scrolling to item 0 shows the newest result, which means new results go at the
            // front. Refused settings add nothing, and an empty list has nothing to scroll to.
            if (PasswordBox.Items.Count > 0) PasswordBox.ScrollIntoView(PasswordBox.Items.First());
        }
        
        /// <summary>
        /// Same flow as GeneratePasswords, but calls the passphrase generator.
        /// </summary>
        public async void GeneratePassphrases(object sender, RoutedEventArgs args)
        {
            PasswordBox.SelectedItem = null;
            if (DataContext is ViewModels.GeneratorViewModel vm) await vm.GeneratePassphrases();
            if (PasswordBox.Items.Count > 0) PasswordBox.ScrollIntoView(PasswordBox.Items.First());
        }
        
        /// <summary>
        /// Same flow again, calling the simplified passphrase generator.
        /// </summary>
        public async void GenerateSimplifiedPassphrases(object sender, RoutedEventArgs args)
        {
            PasswordBox.SelectedItem = null;
            if (DataContext is ViewModels.GeneratorViewModel vm) await vm.GenerateSimplifiedPassphrases();
            if (PasswordBox.Items.Count > 0) PasswordBox.ScrollIntoView(PasswordBox.Items.First());
        }
    }
}
