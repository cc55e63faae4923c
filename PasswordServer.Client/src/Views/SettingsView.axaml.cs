/*
 * Fills the language combo box with the languages reported by the language service, resolved from
 * the application's service container when the view is constructed.
 */
using Microsoft.Extensions.DependencyInjection;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Markup.Xaml;
using PasswordServer.Client.Data;
using PasswordServer.Client.Services.Interfaces;

namespace PasswordServer.Client.Views {
  public partial class SettingsView : PrisavoView {
    public SettingsView() {
      // This must run first, because loading the markup creates LanguageComboBox before the loop
      // adds items to it.
      this.InitializeComponent();

      var languageSvc = App.Current.Host.Services.GetService<ILanguageService>();
      foreach (var language in languageSvc.AvailableLanguages()) {
        this.LanguageComboBox.Items.Add(language);
      }
    }
  }
}
