/*
 * Backs the generator tab. The settings are observable properties, and each batch of passwords,
 * full passphrases or simplified passphrases is inserted at the head of PasswordList, so the
 * newest item shows first. The constructor and InitializeAsync first load the saved settings from
 * secure storage and then generate a batch in the current Mode. The OnPropertyChanged override
 * writes all settings back to storage whenever a property named in SettingsFields changes. Setting
 * Mode runs OnModeChanged, which keeps the three mode flags consistent with it.
 */
#nullable enable
using Avalonia.Input.Platform;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PasswordServer.Client.Extensions;
using PasswordServer.Client.Resources;
using PasswordServer.Client.Resources.Dictionary;
using static PasswordServer.Client.Resources.Enums;
using PasswordServer.Client.Router;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System;
using MurrayGrant.ReadablePassphrase;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Prisavo.Client.Authentication;
using MurrayGrant.ReadablePassphrase.Mutators;
using PasswordServer.Client.Services.Interfaces;
using PasswordServer.Client.ViewModels.Dialogs;
using Avalonia;

namespace PasswordServer.Client.ViewModels
{
    public partial class GeneratorViewModel : IndexedViewModelBase, IViewModel<string>
    {
        #region Private
        /// <summary>
        /// Settings are read from and written to this store under
        /// PasswordGeneratorSettings.StorageKey, as one serialized value.
        /// </summary>
        private ISecureStorage Storage { get; }
        #endregion
        #region ViewModel Properties
        public override TabIndex Index => TabIndex.Generate;

        //List of all fields to save on local storage.
        private IList<string> SettingsFields = new List<string>
        {
            nameof(Mode),
            nameof(PasswordLength),
            nameof(PasswordIncludeLowercase),
            nameof(PasswordIncludeUppercase),
            nameof(PasswordIncludeNumeric),
            nameof(PasswordIncludeSpecialFirst),
            nameof(PasswordIncludeSpecialSecond),
            nameof(PasswordIncludeSpecialThird),
            nameof(PasswordCustomCharacters),
            nameof(PasswordRestrictedCharacters),
            nameof(PassphraseStrength),
            nameof(PassphraseWordDelimiter),
            nameof(PassphraseCapitalize),
            nameof(SimplifiedPassphraseWordCount),
            nameof(SimplifiedPassphraseWordDelimiter),
            nameof(SimplifiedPassphraseCapitalize),
            nameof(GenerateQuantity),
        };

        /// <summary>
        /// Every generator inserts at index 0 rather than appending, so the latest batch ends up
        /// above earlier ones. Only ClearPasswordListCommand empties it.
        /// </summary>
        public ObservableCollection<GeneratedPassword> PasswordList { get; } = new ObservableCollection<GeneratedPassword>();
        /// <summary>
        /// CopySelectedPasswordCommand reads this and does nothing while it is null.
        /// </summary>
        [ObservableProperty] private GeneratedPassword? _selectedPassword;
        /// <summary>
        /// Changing this runs OnModeChanged, which recomputes PasswordMode, PassphraseMode and
        /// SimplifiedPassphraseMode.
        /// </summary>
        [ObservableProperty] private PasswordGeneratorMode _mode;
        /// <summary>
        /// OnModeChanged sets this flag from Mode; it starts true before any mode has been set.
        /// </summary>
        [ObservableProperty] private bool _passwordMode = true;
        [ObservableProperty] private bool _passphraseMode;
        [ObservableProperty] private bool _simplifiedPassphraseMode;
        /// <summary>
        /// GeneratePasswords checks this against the settings object's MinimumLength and
        /// MaximumLength before generating anything.
        /// </summary>
        [ObservableProperty] private int _passwordLength = 20;
        [ObservableProperty] private bool _passwordIncludeLowercase = true;
        [ObservableProperty] private bool _passwordIncludeUppercase = true;
        [ObservableProperty] private bool _passwordIncludeNumeric = true;
        [ObservableProperty] private bool _passwordIncludeSpecialFirst = true;
        [ObservableProperty] private bool _passwordIncludeSpecialSecond;
        [ObservableProperty] private bool _passwordIncludeSpecialThird;
        /// <summary>
        /// When not null or empty, these characters are added to the password alphabet. Restricted
        /// characters are removed whenever that value is non-null.
        /// </summary>
        [ObservableProperty] private string? _passwordCustomCharacters;
        [ObservableProperty] private string? _passwordRestrictedCharacters;
        [ObservableProperty] private PassphraseStrength _passphraseStrength;
        /// <summary>
        /// The full passphrase path uses a single space in place of an empty delimiter.
        /// </summary>
        [ObservableProperty] private string _passphraseWordDelimiter = "-";
        [ObservableProperty] private bool _passphraseCapitalize = true;
        /// <summary>
        /// Zero or a negative count leaves the word list empty, so each simplified passphrase
        /// becomes an empty string.
        /// </summary>
        [ObservableProperty] private int _simplifiedPassphraseWordCount = 3;
        [ObservableProperty] private string _simplifiedPassphraseWordDelimiter = "-";
        [ObservableProperty] private bool _simplifiedPassphraseCapitalize = true;
        /// <summary>
        /// A null quantity counts as one in all three generators.
        /// </summary>
        [ObservableProperty] private int? _generateQuantity = 5;
        /// <summary>
        /// GeneratePasswords sets this when the length is out of range or when no character class
        /// is left after additions and removals.
        /// </summary>
        [ObservableProperty] private string? _errorMessage;
        #endregion

        public GeneratorViewModel(ISecureStorage storage, HistoryRouterStack<ViewModelBase> router, IOfflineAccountAuthenticationService accountProvider, IToastService toastService)
            : base(router, accountProvider, toastService)
        {
            Storage = storage;
            Title = LocalizableStrings.GeneratorView_Title;
            // The task is discarded so that the constructor returns at once. Settings and the
            // first batch appear once storage answers.
            _ = LoadSettingsThenGenerateItems();
        }

        /// <summary>
        /// Settings must be loaded before generating; otherwise the batch would use the field
        /// defaults instead of the saved Mode and options.
        /// </summary>
        public async Task LoadSettingsThenGenerateItems()
        {
            await LoadGeneratorSettingsCommand();
            await GenerateItems(Mode);
        }

        /// <summary>
        /// Any mode other than the two passphrase values falls through to plain passwords.
        /// </summary>
        public async Task GenerateItems(PasswordGeneratorMode mode)
        {
            if (mode == PasswordGeneratorMode.Passphrase)
            {
                await GeneratePassphrases();
            }
            else if (mode == PasswordGeneratorMode.SimplfiedPassphrase)
            {
                await GenerateSimplifiedPassphrases();
            }
            else
            {
                await GeneratePasswords();
            }
        }
        public String Result { get; set; }
        public async Task GeneratePasswords()
        { 
           try
            {
                // The custom and restricted flags are true only when the text holds a
                // non-whitespace character.
                var userSettings = new CustomPasswordSettings(
                PasswordIncludeLowercase,
                PasswordIncludeUppercase,
                PasswordIncludeNumeric,
                PasswordIncludeSpecialFirst,
                PasswordIncludeSpecialSecond,
                PasswordIncludeSpecialThird,
                !string.IsNullOrWhiteSpace(PasswordCustomCharacters),
                !string.IsNullOrWhiteSpace(PasswordRestrictedCharacters),
                 PasswordLength,
                maximumAttempts: 10000,
                usingDefaults: false);
                // An out-of-range length sets the error and generates nothing, but PasswordList
                // change is still raised below.
                if (userSettings.PasswordLength < userSettings.MinimumLength || userSettings.PasswordLength > userSettings.MaximumLength)
                {
                    ErrorMessage = LocalizableStrings.PasswordGeneratorDialog_PasswordLengthLimitsAlertMessage;
                }
                else
                {
                    if (!string.IsNullOrEmpty(PasswordCustomCharacters))
                    {
                        userSettings.AddCharacters(PasswordCustomCharacters);
                    }

                    // An empty restricted string also reaches RemoveCharacters, because only null
                    // is skipped.
                    if (PasswordRestrictedCharacters != null)
                    {
                        userSettings.RemoveCharacters(PasswordRestrictedCharacters);
                    }

                    // This is checked after the additions and removals, so a restricted set that
                    // strips every enabled class is caught here.
                    if (!userSettings.IncludeLowercase && !userSettings.IncludeUppercase && !userSettings.IncludeNumeric && !userSettings.IncludeSpecial && !userSettings.IncludeAdditional)
                    {
                        ErrorMessage = LocalizableStrings.PasswordGeneratorDialog_NoCharactersAlertMessage;
                    }
                    else
                    {
                        var generator = new PasswordGenerator.Password(userSettings);
                        // For example, with a quantity of 5 there are five inserts at index 0, and
                        // the fifth generated password ends up at the top.
                        foreach (var c in generator.NextGroup(GenerateQuantity ?? 1))
                        {
                            PasswordList.Insert(0, new GeneratedPassword(c));
                        }
                    }
                }
                // PasswordList is not in SettingsFields, so raising this change refreshes the view
                // without starting a settings save.
                OnPropertyChanged(nameof(PasswordList)); 
            }
            catch (Exception ex)
            {
                // Items inserted before the exception stay in the list; the error is logged and
                // reported instead of rethrown.
                await ex.LogAndReportErrorAsync<GeneratorViewModel>();
            }
        }

        public async Task GeneratePassphrases()
        {
            try
            {
                // The dictionary is loaded again on every call, and the same generator instance
                // serves the whole batch.
                var generator = Generator.Create();
                generator.SetDictionary(PrisavoDictionary.Load());

                // If no mutator was chosen, null is passed to Generate instead of an empty list.
                var mutators = new List<IMutator>();
                if (PassphraseCapitalize)
                {
                    mutators.Add(new CapitalizeMutator());
                }
                // A null GenerateQuantity generates one, as the password path does.
                for(int i = 0; i < (GenerateQuantity ?? 1); i++)
                {
                    // The stored strength is converted by ToPhraseStrength. The delimiter falls
                    // back to a space when it is empty.
                    PasswordList.Insert(0, new GeneratedPassword(generator.Generate(PassphraseStrength.ToPhraseStrength(),
                            string.IsNullOrEmpty(PassphraseWordDelimiter) ? " " : PassphraseWordDelimiter,
                            mutators.Any() ? mutators : null)));
                }  
                OnPropertyChanged(nameof(PasswordList));
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<GeneratorViewModel>();
            }
        }

        public async Task GenerateSimplifiedPassphrases()
        {
            try
            {
                // Despite its name, this is the loaded dictionary itself: the code counts its
                // entries and indexes into them directly.
                var generator = PrisavoDictionary.Load();
                for (int q = 0; q < (GenerateQuantity ?? 1); q++)
                {
                    var list = new List<string>();
                    for (int i = 0; i < SimplifiedPassphraseWordCount; i++)
                    {
                        // RandomNumberGenerator.GetInt32(Count) gives a uniform index from 0 to
                        // Count minus one. The chosen entry's forms are kept only if they contain
                        // no space, so each picked word stays a single token.
                        var allWords = generator.Skip(RandomNumberGenerator.GetInt32(generator.Count)).First().AllForms().Where(x => !x.Contains(' '));
                        // An entry whose every form contains a space gives an empty sequence, so
                        // another entry is drawn until one single-word form is found.
                        while (!allWords.Any())
                        {
                            allWords = generator.Skip(RandomNumberGenerator.GetInt32(generator.Count)).First().AllForms().Where(x => !x.Contains(' '));
                        }
                        // For example, with four single-word forms, GetInt32(4) picks index 0 to 3
                        // and Skip selects that form. The lazy query is enumerated again for Any,
                        // Count and Skip.
                        var nthWord = allWords.Skip(RandomNumberGenerator.GetInt32(allWords.Count())).First();
                        if (SimplifiedPassphraseCapitalize)
                        {
                            // Only the first character is upper-cased, so "blue" becomes "Blue". A
                            // null, empty or whitespace-only form is added as an empty string.
                            list.Add(string.IsNullOrWhiteSpace(nthWord)? "": nthWord[0].ToString().ToUpper() + nthWord.Substring(1));
                        }
                        else
                        {
                            list.Add(nthWord ?? "");
                        }
                    }
                    // For example, the words "Apple", "Run" and "Blue" with the delimiter "-" give
                    // "Apple-Run-Blue".
                    PasswordList.Insert(0, new GeneratedPassword(string.Join(SimplifiedPassphraseWordDelimiter, list)));
                }
                OnPropertyChanged(nameof(PasswordList));
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<GeneratorViewModel>();
            }
        }

        /// <summary>
        /// The MVVM toolkit calls this after Mode's setter stores a new value. All three flags are
        /// recomputed, so exactly one is true for the three known modes.
        /// </summary>
        partial void OnModeChanged(PasswordGeneratorMode value)
        {
            PasswordMode = Mode == PasswordGeneratorMode.Password;
            PassphraseMode = Mode == PasswordGeneratorMode.Passphrase;
            SimplifiedPassphraseMode = Mode == PasswordGeneratorMode.SimplfiedPassphrase;

            // These raises fire even when a flag's value did not change.
            OnPropertyChanged(nameof(PasswordMode));
            OnPropertyChanged(nameof(PassphraseMode));
            OnPropertyChanged(nameof(SimplifiedPassphraseMode));
        }

        /// <summary>
        /// This is async void, so exceptions are caught here because no caller can observe them. It
        /// navigates to this view model type with the title as the string argument.
        /// </summary>
        public override async void Refresh()
        {
            try
            {
                await Router.GoToAsync<GeneratorViewModel, string>(LocalizableStrings.GeneratorView_Title);
            }
            catch (Exception ex)
            {
                await ex.LogAndReportErrorAsync<GeneratorViewModel>();
            }
        }

        public async Task CopySelectedPasswordCommand()
        {
            if(SelectedPassword == null)
            {
                return;
            }
            await CopyToClipboard(SelectedPassword.Password);
        }

        public async Task GeneratePasswordsCommand()
        {
            await GeneratePasswords();
        }

        public async Task GeneratePassphrasesCommand()
        {
            await GeneratePassphrases();
        }

        /// <summary>
        /// The body is synchronous; the explicit raise makes bindings re-read the cleared list.
        /// </summary>
        public async Task ClearPasswordListCommand()
        {
            PasswordList.Clear();
            OnPropertyChanged(nameof(PasswordList));
        }

        /// <summary>
        /// Serialize reads this instance's current properties, so any change made before the write
        /// completes is included.
        /// </summary>
        public async Task SaveGeneratorSettingsCommand()
        {
            IsBusy = true;
            await Storage.SetAsync(PasswordGeneratorSettings.StorageKey, PasswordGeneratorSettings.Serialize(this));
            IsBusy = false;
        }

        /// <summary>
        /// A stored value is read and deserialized into these out values. Each value is then
        /// assigned through the generated setters, which raise change notifications only when the
        /// value differs.
        /// </summary>
        public async Task LoadGeneratorSettingsCommand()
        {
            IsBusy = true;

            PasswordGeneratorSettings.Deserialize(await Storage.GetAsync(PasswordGeneratorSettings.StorageKey),
                out PasswordGeneratorMode mode,
                out int passwordLength,
                out bool passwordIncludeLowercase,
                out bool passwordIncludeUppercase,
                out bool passwordIncludeNumeric,
                out bool passwordIncludeSpecialFirst,
                out bool passwordIncludeSpecialSecond,
                out bool passwordIncludeSpecialThird,
                out string? passwordCustomCharacters,
                out string? passwordRestrictedCharacters,
                out PassphraseStrength passphraseStrength,
                out string passphraseWordDelimiter,
                out bool passphraseCapitalize,
                out int simplifiedPassphraseWordCount,
                out string simplifiedPassphraseWordDelimiter,
                out bool simplifiedPassphraseCapitalize,
                out int generateQuantity);

            // Each assignment below that changes a value starts a save through the
            // OnPropertyChanged override. Setting Mode first also updates the mode flags.
            Mode = mode;
            PasswordLength = passwordLength;
            PasswordIncludeLowercase = passwordIncludeLowercase;
            PasswordIncludeUppercase = passwordIncludeUppercase;
            PasswordIncludeNumeric = passwordIncludeNumeric;
            PasswordIncludeSpecialFirst = passwordIncludeSpecialFirst;
            PasswordIncludeSpecialSecond = passwordIncludeSpecialSecond;
            PasswordIncludeSpecialThird = passwordIncludeSpecialThird;
            PasswordCustomCharacters = passwordCustomCharacters;
            PasswordRestrictedCharacters = passwordRestrictedCharacters;
            PassphraseStrength = passphraseStrength;
            PassphraseWordDelimiter = passphraseWordDelimiter;
            PassphraseCapitalize = passphraseCapitalize;
            SimplifiedPassphraseWordCount = simplifiedPassphraseWordCount;
            SimplifiedPassphraseWordDelimiter = simplifiedPassphraseWordDelimiter;
            SimplifiedPassphraseCapitalize = simplifiedPassphraseCapitalize;
            GenerateQuantity = generateQuantity;

            IsBusy = false;
        }

        /// <summary>
        /// If there is no top-level window or it has no clipboard, nothing is copied and no error
        /// is raised.
        /// </summary>
        private async Task CopyToClipboard(string text)
        {
            var clipboard = App.Current.TopLevel?.Clipboard;
            if (clipboard != null)
            {
                await clipboard.SetTextAsync(text);
            }
        }

        /// <summary>
        /// A null argument gives an empty title. The same steps then run as in the constructor:
        /// load first, then generate in the loaded Mode.
        /// </summary>
        public async Task InitializeAsync(string settings)
        {
            Title = settings ?? string.Empty;
            await LoadGeneratorSettingsCommand();
            await GenerateItems(Mode);
        }

        /// <summary>
        /// A null PropertyName is not in the list, so such a notification never starts a save. The
        /// save task is discarded, so this notification never waits on storage.
        /// </summary>
        protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (SettingsFields.Contains(e.PropertyName))
            {
                _ = SaveGeneratorSettingsCommand();
            }
        }
    }
}
#nullable disable
