/*
 * Checks the password generator's view model and its tab. Generator resolves a fresh
 * GeneratorViewModel from the services, loads the stored settings and sets the quantity to 3.
 * Settings are stored and read back by later generators, so tests that turn character groups off
 * turn them back on through LettersAndDigitsBackOnAsync. GeneratorTabAsync signs in and returns
 * the generator tab's view once its view model is not busy. The tests cover length and allowed
 * characters, passphrase delimiters and word counts, refused settings, a click with no groups, and
 * a cleared quantity read back as 5.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.VisualTree;
using PasswordServer.Client.Resources;
using PasswordServer.Client.ViewModels;
using PasswordServer.Client.Views;

namespace PasswordServer.Client.Tests;

public class GeneratorTests
{
    private static async Task<GeneratorViewModel> Generator()
    {
        AppSession.ShowMainWindow();
        var generator = AppSession.Service<GeneratorViewModel>();
        await generator.LoadSettingsThenGenerateItems();
        // Set after loading, so the stored quantity does not overwrite it.
        generator.GenerateQuantity = 3;
        return generator;
    }

    /// <summary>
    /// The stored settings are shared with later generators: letters and digits back on, once the
    /// next generator reads them.
    /// </summary>
    private static async Task LettersAndDigitsBackOnAsync(GeneratorViewModel generator)
    {
        (generator.PasswordIncludeLowercase, generator.PasswordIncludeUppercase, generator.PasswordIncludeNumeric) = (true, true, true);
        // Up to 50 fresh generators, 20 ms apart, are read until one shows all three groups on, so
        // the change is stored before another test reads the settings.
        for (var i = 0; i < 50 && (await Generator()) is not { PasswordIncludeLowercase: true, PasswordIncludeUppercase: true, PasswordIncludeNumeric: true }; i++)
        {
            await Task.Delay(20);
        }
    }

    /// <summary>The generator tab of the signed-in app, its view and the view model it shows.</summary>
    private static async Task<(GeneratorView, GeneratorViewModel)> GeneratorTabAsync()
    {
        var window = AppSession.ShowMainWindow();
        await AppSession.SignInAsync(await AppSession.StartServerAsync());
        // Index 2 selects the tab whose view the wait below looks for.
        AppSession.Main.TabChanged(2);
        var view = await AppSession.WaitFor(() => window.GetVisualDescendants().OfType<GeneratorView>()
            .FirstOrDefault(v => v.DataContext is GeneratorViewModel { IsBusy: false }), "the generator tab");
        return (view, (GeneratorViewModel)view.DataContext!);
    }

    [AvaloniaFact(Timeout = 120_000)]
    public async Task Passwords_have_the_chosen_length_and_groups_without_the_excluded_characters()
    {
        var generator = await Generator();
        (generator.PasswordIncludeLowercase, generator.PasswordIncludeUppercase, generator.PasswordIncludeNumeric) = (true, false, true);
        (generator.PasswordIncludeSpecialFirst, generator.PasswordIncludeSpecialSecond, generator.PasswordIncludeSpecialThird) = (false, false, false);
        // With lowercase and digits on and a, b, c and 0 excluded, only d to z and 1 to 9 remain,
        // the set every character is checked against below.
        generator.PasswordRestrictedCharacters = "abc0";
        generator.PasswordLength = 12;

        await generator.GeneratePasswords();

        // Take(3) matches the quantity of 3 set by Generator.
        foreach (var password in generator.PasswordList.Take(3).Select(p => p.Password))
        {
            Assert.Equal(12, password.Length);
            Assert.All(password, c => Assert.Contains(c, "defghijklmnopqrstuvwxyz123456789"));
        }
    }

    [AvaloniaFact(Timeout = 120_000)]
    public async Task Passphrases_take_the_delimiter_and_capitals_and_simplified_ones_the_word_count()
    {
        var generator = await Generator();
        (generator.PassphraseWordDelimiter, generator.PassphraseCapitalize) = ("-", true);
        await generator.GeneratePassphrases();
        var words = generator.PasswordList[0].Password.Split('-');
        Assert.True(words.Length > 1);
        // Each part starting with a capital shows both the delimiter and the capitalisation were
        // applied.
        Assert.All(words, w => Assert.True(char.IsUpper(w[0])));

        (generator.SimplifiedPassphraseWordCount, generator.SimplifiedPassphraseWordDelimiter) = (4, ".");
        await generator.GenerateSimplifiedPassphrases();
        Assert.Equal(4, generator.PasswordList[0].Password.Split('.').Length);
    }

    [AvaloniaFact(Timeout = 120_000)]
    public async Task Settings_are_stored_and_read_back_and_bad_settings_are_refused()
    {
        var generator = await Generator();
        // A length of 2 is refused through ErrorMessage rather than an exception.
        generator.PasswordLength = 2;
        await generator.GeneratePasswords();
        Assert.Equal(LocalizableStrings.PasswordGeneratorDialog_PasswordLengthLimitsAlertMessage, generator.ErrorMessage);

        generator.PasswordLength = 17;
        (generator.PasswordIncludeLowercase, generator.PasswordIncludeUppercase, generator.PasswordIncludeNumeric) = (false, false, false);
        (generator.PasswordIncludeSpecialFirst, generator.PasswordIncludeSpecialSecond, generator.PasswordIncludeSpecialThird) = (false, false, false);
        // With every character group off there is nothing to draw from, which gives the
        // no-characters message.
        await generator.GeneratePasswords();
        Assert.Equal(LocalizableStrings.PasswordGeneratorDialog_NoCharactersAlertMessage, generator.ErrorMessage);

        // The next generator, as the tab or the dialog makes it, comes back with the stored settings.
        GeneratorViewModel? next = null;
        // A new generator is made every 20 ms, up to 50 times, until one reads the stored length
        // 17.
        for (var i = 0; i < 50 && next is not { PasswordLength: 17 }; i++)
        {
            await Task.Delay(20);
            next = await Generator();
        }
        // Lowercase comes back off as well, so settings are stored even when generation was
        // refused.
        Assert.Equal((17, false), (next!.PasswordLength, next.PasswordIncludeLowercase));

        // Groups go back on because every later generator reads these stored settings.
        await LettersAndDigitsBackOnAsync(next);
    }

    [AvaloniaFact(Timeout = 120_000)]
    public async Task Generating_from_an_emptied_list_with_no_character_group_shows_the_refusal()
    {
        var (view, generator) = await GeneratorTabAsync();

        try
        {
            (generator.PasswordIncludeLowercase, generator.PasswordIncludeUppercase, generator.PasswordIncludeNumeric) = (false, false, false);
            (generator.PasswordIncludeSpecialFirst, generator.PasswordIncludeSpecialSecond, generator.PasswordIncludeSpecialThird) = (false, false, false);
            await generator.ClearPasswordListCommand();
            // Raising Click on the named button goes through the view's handler rather than
            // calling the view model directly.
            view.FindControl<Button>("GeneratePasswordsButton")!.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

            await AppSession.WaitFor(() => generator.ErrorMessage == LocalizableStrings.PasswordGeneratorDialog_NoCharactersAlertMessage, "the refusal");
            // The refusal leaves the list empty, since it was cleared first and nothing was
            // generated.
            Assert.Empty(generator.PasswordList);
        }
        finally
        {
            await LettersAndDigitsBackOnAsync(generator);
            await AppSession.SignOutAsync();
        }
    }

    [AvaloniaFact(Timeout = 120_000)]
    public async Task An_emptied_quantity_is_read_back_as_the_default()
    {
        var (view, generator) = await GeneratorTabAsync();

        try
        {
            var passwordPanel = (Control)view.FindControl<Button>("GeneratePasswordsButton")!.Parent!;
            // Clearing the NumericUpDown sets its Value to null, which reaches GenerateQuantity
            // through the binding.
            passwordPanel.GetLogicalDescendants().OfType<NumericUpDown>().Single().Value = null;
            Assert.Null(generator.GenerateQuantity);

            // The next generator, as the next start makes it, reads the stored settings and is ready.
            GeneratorViewModel? next = null;
            for (var i = 0; i < 50 && next is not { GenerateQuantity: 5 }; i++)
            {
                await Task.Delay(20);
                // A fresh instance each try; WaitFor holds it back until it has finished loading,
                // and the loop ends once the stored empty quantity reads back as 5.
                var made = AppSession.Service<GeneratorViewModel>();
                next = await AppSession.WaitFor(() => made.IsBusy ? null : made, "the generator's settings");
            }
            Assert.Equal(5, next!.GenerateQuantity);
        }
        finally
        {
            // Sign-out runs even if the wait for the read-back quantity times out.
            await AppSession.SignOutAsync();
        }
    }
}
