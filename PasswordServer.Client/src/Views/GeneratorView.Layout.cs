/*
 * Builds the generator view in code, not markup. The top holds the clear and copy buttons, then
 * the password list, an error line and one generate panel per mode. Below come the mode selector
 * and one options panel per mode. Each control the handlers need is registered under its name in a
 * single NameScope and kept in a field. Most values bind to the view model in DataContext, and
 * each mode's two panels show or hide together on the same bound flag. The handlers open popups
 * while the pointer is over a button and flip a checkbox when its row is clicked.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using PasswordGenerator;
using PasswordServer.Client.Controls;
using PasswordServer.Client.MarkupExtensions;
using PasswordServer.Client.Resources;
using PasswordServer.Client.ViewModels;
using Button = Avalonia.Controls.Button;
using Control = Avalonia.Controls.Control;
using Grid = Avalonia.Controls.Grid;
using TextBox = Avalonia.Controls.TextBox;
using ToolTip = Avalonia.Controls.ToolTip;

namespace PasswordServer.Client.Views;

/// <summary>
/// Layout and event handlers of the password generator view
/// </summary>
public partial class GeneratorView : UserControl
{
    /// <summary>
    /// These fields are filled while the control tree is built, some through the out parameters of
    /// static builders. The pointer and click handlers read them afterwards, so they are set before
    /// any handler can run.
    /// </summary>
    private SpinnerButton ClearButton;
    private Popup ClearToolTip;
    private SpinnerButton CopyButton;
    private Popup CopyToolTip;
    private ListBox PasswordBox;
    private Button GeneratePasswordsButton;
    private Button GeneratePassphrasesButton;
    private Button GenerateSimplifiedPassphrasesButton;
    /// <summary>
    /// Its selected item binds two-way to the view model's Mode, and no items are added in this
    /// layout code.
    /// </summary>
    private ComboBox ModeSwitchComboBox;
    /// <summary>
    /// Each option row is a Border around a flat button. The Border draws the lines between rows,
    /// and the CheckBox field beside it is the one the row's click handler flips.
    /// </summary>
    private Border LowercaseRow;
    private CheckBox LowercaseCheckbox;
    private Border UppercaseRow;
    private CheckBox UppercaseCheckbox;
    private Border NumericRow;
    private CheckBox NumericCheckbox;
    private Border FirstSpecialRow;
    private CheckBox FirstSpecialCheckbox;
    private Border SecondSpecialRow;
    private CheckBox SecondSpecialCheckbox;
    private Border ThirdSpecialRow;
    private CheckBox ThirdSpecialCheckbox;
    /// <summary>
    /// Its items come from elsewhere, as the comment in CreatePassphraseOptionsPanel says.
    /// </summary>
    private ComboBox PassphraseStrengthComboBox;
    private Border PassphraseCapitalizeRow;
    private CheckBox PassphraseCapitalizeCheckbox;
    private Border SimplifiedPassphraseCapitalizeRow;
    private CheckBox SimplifiedPassphraseCapitalizeCheckbox;

    /// <summary>
    /// Builds the control tree of the view and registers its named controls.
    /// </summary>
    private void InitializeComponent()
    {
        var nameScope = new NameScope();
        var rootPanel = new StackPanel();

        rootPanel.Children.Add(CreateHeader(nameScope));
        rootPanel.Children.Add(CreatePasswordList(nameScope));
        rootPanel.Children.Add(CreateErrorText());
        rootPanel.Children.Add(CreateGeneratePanel(nameScope, "PasswordMode", 100, TextWrapping.WrapWithOverflow, 150,
            "GeneratePasswordsButton", "PasswordGeneratorDialog_GeneratePasswordsButtonText",
            GeneratePasswords, out GeneratePasswordsButton));
        rootPanel.Children.Add(CreateGeneratePanel(nameScope, "PassphraseMode", 100, TextWrapping.WrapWithOverflow, 150,
            "GeneratePassphrasesButton", "PasswordGeneratorDialog_GeneratePassphrasesButtonText",
            GeneratePassphrases, out GeneratePassphrasesButton));
        rootPanel.Children.Add(CreateGeneratePanel(nameScope, "SimplifiedPassphraseMode", 150, TextWrapping.Wrap, 200,
            "GenerateSimplifiedPassphrasesButton", "PasswordGeneratorDialog_GenerateSimplifiedPassphrasesButtonText",
            GenerateSimplifiedPassphrases, out GenerateSimplifiedPassphrasesButton));

        ModeSwitchComboBox = Register(nameScope, "ModeSwitchComboBox", new ComboBox
        {
            [!SelectingItemsControl.SelectedItemProperty] = new Binding("Mode"),
            Margin = new Thickness(5, 10, 5, 10)
        });
        rootPanel.Children.Add(ModeSwitchComboBox);

        rootPanel.Children.Add(CreatePasswordOptionsPanel(nameScope));
        rootPanel.Children.Add(CreatePassphraseOptionsPanel(nameScope));
        rootPanel.Children.Add(CreateSimplifiedPassphraseOptionsPanel(nameScope));

        Content = new ScrollViewer
        {
            VerticalScrollBarVisibility = ScrollBarVisibility.Hidden,
            Margin = new Thickness(15),
            Content = rootPanel
        };

        NameScope.SetNameScope(this, nameScope);
        nameScope.Complete();
    }

    /// <summary>
    /// Lays out the list label in the stretching first column and the clear and copy buttons in the
    /// two auto-sized columns to its right. The two popups sit in the same grid but show anchored
    /// under their buttons.
    /// </summary>
    private Grid CreateHeader(INameScope nameScope)
    {
        ClearButton = Register(nameScope, "ClearButton", new SpinnerButton
        {
            [Grid.ColumnProperty] = 1,
            Classes = { "Flat", "Editor" },
            [!Button.CommandProperty] = new Binding("ClearPasswordListCommand"),
            Content = CreateIcon("/Assets/Icons/PP_Mobile2_Icons_Reload.svg")
        });
        // Hovering is what opens the tooltip popup, since a Popup does not open by itself the way
        // a ToolTip does.
        ClearButton.PointerEntered += ClearButton_MouseOver;
        ClearButton.PointerExited += ClearButton_MouseExit;
        // The popup is built with the button as its placement target, so it appears at the
        // button's bottom edge, aligned to its right.
        ClearToolTip = Register(nameScope, "ClearToolTip",
            CreateToolTip(ClearButton, "PasswordGeneratorDialog_ClearButtonTooltipText"));

        CopyButton = Register(nameScope, "CopyButton", new SpinnerButton
        {
            [Grid.ColumnProperty] = 2,
            Classes = { "Flat", "Editor" },
            [!Button.CommandProperty] = new Binding("CopySelectedPasswordCommand"),
            Content = CreateIcon("/Assets/Icons/PP_Mobile2_Icons_Copy.svg")
        });
        CopyButton.PointerEntered += CopyButton_MouseOver;
        CopyButton.PointerExited += CopyButton_MouseExit;
        CopyToolTip = Register(nameScope, "CopyToolTip",
            CreateToolTip(CopyButton, "PasswordGeneratorDialog_CopyButtonTooltipText"));

        // The columns "*,Auto,Auto" give the label all the width the two buttons leave free.
        return new Grid
        {
            Margin = new Thickness(10, 0, 10, 0),
            ColumnDefinitions = new ColumnDefinitions("*,Auto,Auto"),
            Children =
            {
                new TextBlock
                {
                    [Grid.ColumnProperty] = 0,
                    Classes = { "Label" },
                    TextWrapping = TextWrapping.WrapWithOverflow,
                    VerticalAlignment = VerticalAlignment.Center,
                    Text = Localize("PasswordGeneratorDialog_PasswordSelectListLabel")
                },
                ClearButton,
                ClearToolTip,
                CopyButton,
                CopyToolTip
            }
        };
    }

    /// <summary>
    /// Builds the 200-high box where the password list and its placeholder text share one grid
    /// cell. The two are never shown at once.
    /// </summary>
    private Border CreatePasswordList(INameScope nameScope)
    {
        // The list allows a single selection, which binds to SelectedPassword and is what the copy
        // command and the dialog's OK use.
        PasswordBox = Register(nameScope, "PasswordBox", new ListBox
        {
            [Grid.RowProperty] = 0,
            SelectionMode = SelectionMode.Single,
            [!Visual.IsVisibleProperty] = new Binding("!!PasswordList.Count"),
            [!ItemsControl.ItemsSourceProperty] = new Binding("PasswordList"),
            [!SelectingItemsControl.SelectedItemProperty] = new Binding("SelectedPassword"),
            // Each password shows its characters classed as letter, digit or symbol.
            ItemTemplate = new Avalonia.Controls.Templates.FuncDataTemplate<object>((_, _) => (Control)ItemsListBuilder.Build(null!))
        });
        // With Auto, a horizontal scroll bar appears only when a password is wider than the list.
        ScrollViewer.SetHorizontalScrollBarVisibility(PasswordBox, ScrollBarVisibility.Auto);

        // DynamicResourceExtension bindings let the border and background follow changes to those
        // theme resources at run time.
        return new Border
        {
            [!Border.BackgroundProperty] = new DynamicResourceExtension("TextSelectListBackgroundBrush"),
            [!Border.BorderBrushProperty] = new DynamicResourceExtension("ButtonBorderBrush"),
            BorderThickness = new Thickness(2),
            CornerRadius = new CornerRadius(3),
            Padding = new Thickness(10),
            Margin = new Thickness(10),
            Child = new DockPanel
            {
                Height = 200,
                Children =
                {
                    new Grid
                    {
                        // The list and the placeholder both sit in row 0 of this one-column grid.
                        // The placeholder's single "!" is the opposite of the list's "!!", so with
                        // an empty list only the placeholder shows, and with one or more passwords
                        // only the list shows.
                        ColumnDefinitions = new ColumnDefinitions("*"),
                        Children =
                        {
                            PasswordBox,
                            new TextBlock
                            {
                                [Grid.RowProperty] = 0,
                                [!Visual.IsVisibleProperty] = new Binding("!PasswordList.Count"),
                                Text = Localize("PasswordGeneratorDialog_PasswordListPlaceholderText")
                            }
                        }
                    }
                }
            }
        };
    }

    /// <summary>
    /// Shows the view model's ErrorMessage. Its visibility binds to the same value through the
    /// application's IsNotNullConverter resource.
    /// </summary>
    private static TextBlock CreateErrorText() => new TextBlock
    {
        [!TextBlock.TextProperty] = new Binding("ErrorMessage"),
        Classes = { "ValidationError" },
        [!Visual.IsVisibleProperty] = new Binding("ErrorMessage")
        {
            Converter = Application.Current?.FindResource("IsNotNullConverter") as IValueConverter
        }
    };

    /// <summary>
    /// Builds one quantity-and-generate row for a mode, shown while visibilityPath is true. The out
    /// parameter lets this static builder fill the view's instance field for the button. The label
    /// width, its wrapping and the spinner width are passed in because the simplified passphrase
    /// panel uses 150, Wrap and 200, where the other two panels use 100, WrapWithOverflow and 150.
    /// </summary>
    private static StackPanel CreateGeneratePanel(INameScope nameScope, string visibilityPath, double labelWidth,
        TextWrapping labelWrapping, double quantityWidth, string buttonName, string buttonTextKey,
        EventHandler<RoutedEventArgs> onClick, out Button generateButton)
    {
        generateButton = Register(nameScope, buttonName, new Button
        {
            [Grid.ColumnProperty] = 1,
            Classes = { "Flat", "Outline" },
            Margin = new Thickness(0, 3, 0, 0),
            Height = 50,
            VerticalAlignment = VerticalAlignment.Top,
            Content = new TextBlock { Text = Localize(buttonTextKey) }
        });
        // The click goes to a handler of the view, not to a bound command, so the button works
        // only if the caller passes one of the generate handlers.
        generateButton.Click += onClick;

        // All three panels bind the same GenerateQuantity, so the quantity carries over when the
        // mode changes.
        return new StackPanel
        {
            Classes = { "Detail" },
            [!Visual.IsVisibleProperty] = new Binding(visibilityPath),
            Children =
            {
                new Grid
                {
                    Margin = new Thickness(10, 0, 10, 0),
                    ColumnDefinitions = new ColumnDefinitions("*,Auto"),
                    Children =
                    {
                        new WrapPanel
                        {
                            [Grid.ColumnProperty] = 0,
                            Children =
                            {
                                new TextBlock
                                {
                                    // The NumericUpDown beside this label keeps GenerateQuantity
                                    // between 1 and 100 in steps of 1, and the "0" format hides
                                    // decimals.
                                    Classes = { "Label" },
                                    Margin = new Thickness(0, 0, 0, 2),
                                    Width = labelWidth,
                                    TextWrapping = labelWrapping,
                                    VerticalAlignment = VerticalAlignment.Center,
                                    Text = Localize("PasswordGeneratorDialog_PasswordQuantityLabel")
                                },
                                new NumericUpDown
                                {
                                    HorizontalAlignment = HorizontalAlignment.Stretch,
                                    Margin = new Thickness(0, 3, 0, 2),
                                    Width = quantityWidth,
                                    [!NumericUpDown.ValueProperty] = new Binding("GenerateQuantity"),
                                    Increment = 1,
                                    FormatString = "0",
                                    Maximum = 100,
                                    Minimum = 1
                                }
                            }
                        },
                        generateButton
                    }
                }
            }
        };
    }

    /// <summary>
    /// Builds the options for plain passwords: a length from 4 to 256, six toggle rows for the
    /// character classes, and text boxes for extra and restricted characters.
    /// </summary>
    private StackPanel CreatePasswordOptionsPanel(INameScope nameScope)
    {
        // The first row's Thickness(0,2,0,1) has a top line of 2 and a bottom line of 1. Each
        // middle row has 1 and 1, and the last row ends with 2. So the rows are framed by 2-unit
        // lines at the top and bottom, and each join between rows is 1 + 1 = 2 as well.
        LowercaseRow = CreateOptionRow(nameScope, "LowercaseRow", new Thickness(0, 2, 0, 1),
            "PasswordGeneratorDialog_PasswordIncludeLowercaseLabel", "LowercaseCheckbox", "PasswordIncludeLowercase",
            LowercaseRow_OnClick, out LowercaseCheckbox);
        UppercaseRow = CreateOptionRow(nameScope, "UppercaseRow", new Thickness(0, 1, 0, 1),
            "PasswordGeneratorDialog_PasswordIncludeUppercaseLabel", "UppercaseCheckbox", "PasswordIncludeUppercase",
            UppercaseRow_OnClick, out UppercaseCheckbox);
        NumericRow = CreateOptionRow(nameScope, "NumericRow", new Thickness(0, 1, 0, 1),
            "PasswordGeneratorDialog_PasswordIncludeNumericLabel", "NumericCheckbox", "PasswordIncludeNumeric",
            NumericRow_OnClick, out NumericCheckbox);
        FirstSpecialRow = CreateOptionRow(nameScope, "FirstSpecialRow", new Thickness(0, 1, 0, 1),
            "PasswordGeneratorDialog_PasswordIncludeSpecialFirstLabel", "FirstSpecialCheckbox", "PasswordIncludeSpecialFirst",
            FirstSpecialRow_OnClick, out FirstSpecialCheckbox);
        SecondSpecialRow = CreateOptionRow(nameScope, "SecondSpecialRow", new Thickness(0, 1, 0, 1),
            "PasswordGeneratorDialog_PasswordIncludeSpecialSecondLabel", "SecondSpecialCheckbox", "PasswordIncludeSpecialSecond",
            SecondSpecialRow_OnClick, out SecondSpecialCheckbox);
        ThirdSpecialRow = CreateOptionRow(nameScope, "ThirdSpecialRow", new Thickness(0, 1, 0, 2),
            "PasswordGeneratorDialog_PasswordIncludeSpecialThirdLabel", "ThirdSpecialCheckbox", "PasswordIncludeSpecialThird",
            ThirdSpecialRow_OnClick, out ThirdSpecialCheckbox);

        // The options panel and the password generate panel both bind visibility to
        // "PasswordMode", so they show and hide together.
        return CreateDetailPanel("PasswordMode",
            CreateLabel("PasswordGeneratorDialog_PasswordLengthLabel"),
            new NumericUpDown
            {
                Classes = { "NoSpace" },
                [!NumericUpDown.ValueProperty] = new Binding("PasswordLength"),
                Increment = 1,
                FormatString = "0",
                Maximum = 256,
                Minimum = 4
            },
            new StackPanel
            {
                Orientation = Orientation.Vertical,
                Spacing = 0,
                Children =
                {
                    LowercaseRow,
                    UppercaseRow,
                    NumericRow,
                    FirstSpecialRow,
                    SecondSpecialRow,
                    ThirdSpecialRow
                }
            },
            CreateLabel("PasswordGeneratorDialog_PasswordAdditionalCharactersLabel"),
            new TextBox { [!TextBox.TextProperty] = new Binding("PasswordCustomCharacters") },
            CreateLabel("PasswordGeneratorDialog_PasswordRestrictedCharactersLabel"),
            new TextBox { [!TextBox.TextProperty] = new Binding("PasswordRestrictedCharacters") });
    }

    /// <summary>
    /// Builds the options for passphrases: a strength choice, a word delimiter and a capitalize
    /// toggle.
    /// </summary>
    private StackPanel CreatePassphraseOptionsPanel(INameScope nameScope)
    {
        // The strength choices are added by the GeneratorView constructor; the selected item binds
        // the view model's PassphraseStrength.
        PassphraseStrengthComboBox = Register(nameScope, "PassphraseStrengthComboBox", new ComboBox
        {
            [!SelectingItemsControl.SelectedItemProperty] = new Binding("PassphraseStrength")
        });
        // A single row gets 2 units top and bottom because no neighbour adds its own line.
        PassphraseCapitalizeRow = CreateOptionRow(nameScope, "PassphraseCapitalizeRow", new Thickness(0, 2, 0, 2),
            "PasswordGeneratorDialog_PassphraseCapitalizeLabel", "PassphraseCapitalizeCheckbox", "PassphraseCapitalize",
            PassphraseCapitalizeRow_OnClick, out PassphraseCapitalizeCheckbox);

        return CreateDetailPanel("PassphraseMode",
            CreateLabel("PasswordGeneratorDialog_PassphraseStrengthLabel"),
            PassphraseStrengthComboBox,
            CreateLabel("PasswordGeneratorDialog_PassphraseDelimiterLabel"),
            new TextBox { [!TextBox.TextProperty] = new Binding("PassphraseWordDelimiter") },
            new StackPanel
            {
                Orientation = Orientation.Vertical,
                Spacing = 0,
                Children = { PassphraseCapitalizeRow }
            });
    }

    /// <summary>
    /// Builds the options for simplified passphrases: a word count from 3 to 20, a delimiter and
    /// their own capitalize toggle.
    /// </summary>
    private StackPanel CreateSimplifiedPassphraseOptionsPanel(INameScope nameScope)
    {
        // This toggle binds SimplifiedPassphraseCapitalize, apart from the passphrase one,
        // although both rows use the same label text.
        SimplifiedPassphraseCapitalizeRow = CreateOptionRow(nameScope, "SimplifiedPassphraseCapitalizeRow",
            new Thickness(0, 2, 0, 2), "PasswordGeneratorDialog_PassphraseCapitalizeLabel",
            "SimplifiedPassphraseCapitalizeCheckbox", "SimplifiedPassphraseCapitalize",
            SimplifiedPassphraseCapitalizeRow_OnClick, out SimplifiedPassphraseCapitalizeCheckbox);

        return CreateDetailPanel("SimplifiedPassphraseMode",
            CreateLabel("PasswordGeneratorDialog_PassphraseWordCountLabel"),
            new NumericUpDown
            {
                Classes = { "NoSpace" },
                [!NumericUpDown.ValueProperty] = new Binding("SimplifiedPassphraseWordCount"),
                Increment = 1,
                FormatString = "0",
                Maximum = 20,
                Minimum = 3
            },
            CreateLabel("PasswordGeneratorDialog_PassphraseDelimiterLabel"),
            new TextBox { [!TextBox.TextProperty] = new Binding("SimplifiedPassphraseWordDelimiter") },
            new StackPanel
            {
                Orientation = Orientation.Vertical,
                Spacing = 0,
                Children = { SimplifiedPassphraseCapitalizeRow }
            });
    }

    /// <summary>
    /// Stacks the given controls vertically, 5 units apart, inside a padded border. The outer
    /// "Detail" panel shows only while visibilityPath is true.
    /// </summary>
    private static StackPanel CreateDetailPanel(string visibilityPath, params Control[] content)
    {
        var contentPanel = new StackPanel
        {
            Orientation = Orientation.Vertical,
            Spacing = 5,
            MinWidth = 100
        };
        // The controls are added in the order passed, which is their top-to-bottom order on
        // screen.
        contentPanel.Children.AddRange(content);

        return new StackPanel
        {
            Classes = { "Detail" },
            [!Visual.IsVisibleProperty] = new Binding(visibilityPath),
            Children =
            {
                new Border
                {
                    Padding = new Thickness(10),
                    Margin = new Thickness(10),
                    Child = contentPanel
                }
            }
        };
    }

    /// <summary>
    /// Creates a clickable row with a label and a checkbox. The checkbox itself does not take input; clicking the row
    /// toggles it.
    /// </summary>
    private static Border CreateOptionRow(INameScope nameScope, string rowName, Thickness borderThickness,
        string labelKey, string checkboxName, string checkedPath, EventHandler<RoutedEventArgs> onClick,
        out CheckBox checkbox)
    {
        // The border thickness the caller passes decides which edges of this row draw a line.
        var row = Register(nameScope, rowName, new Border
        {
            [!Border.BorderBrushProperty] = new DynamicResourceExtension("ButtonBorderBrush"),
            BorderThickness = borderThickness
        });

        // The box sits in the right-hand Auto column of the row's grid. With hit-testing and focus
        // off, clicks pass through to the row button, so the only toggle is the one in the row's
        // click handler.
        checkbox = Register(nameScope, checkboxName, new CheckBox
        {
            [Grid.ColumnProperty] = 1,
            IsHitTestVisible = false,
            Focusable = false,
            [!CheckBox.IsCheckedProperty] = new Binding(checkedPath)
        });

        // HorizontalContentAlignment Stretch widens the inner grid to the whole row, so the label
        // fills the left and the box sits at the right edge.
        var rowButton = new Button
        {
            Classes = { "Flat" },
            Margin = new Thickness(0),
            Padding = new Thickness(0, 6, 0, 6),
            HorizontalContentAlignment = HorizontalAlignment.Stretch,
            Content = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("*,Auto"),
                Children =
                {
                    new TextBlock
                    {
                        [Grid.ColumnProperty] = 0,
                        Classes = { "Label" },
                        Text = Localize(labelKey)
                    },
                    checkbox
                }
            }
        };
        // The caller's handler must flip the same checkbox this method returns through the out
        // parameter. Otherwise the row would toggle a different option.
        rowButton.Click += onClick;
        row.Child = rowButton;

        return row;
    }

    /// <summary>
    /// Builds a Popup, not a ToolTip, so the pointer handlers open and close it themselves.
    /// </summary>
    private static Popup CreateToolTip(Control target, string textKey) => new Popup
    {
        Placement = PlacementMode.BottomEdgeAlignedRight,
        PlacementTarget = target,
        Child = new Border
        {
            Classes = { "PopupFill" },
            Child = new TextBlock { Text = Localize(textKey) }
        }
    };

    // The markup extension needs the XAML service provider, which code-built views don't have.
    private static Image CreateIcon(string path) => SuperSvgImageExtension.FromSvg(path, "Icon", "Small");

    /// <summary>
    /// Builds a plain label in the "Label" class with localized text for the option panels.
    /// </summary>
    private static TextBlock CreateLabel(string key) => new TextBlock
    {
        Classes = { "Label" },
        Text = Localize(key)
    };

    /// <summary>
    /// Builds the localization markup extension directly and takes its value. Controls built in
    /// code thus get the same text as markup using that extension.
    /// </summary>
    private static string Localize(string key) => new LocalizationExtension(key).ProvideValue(null!);

    /// <summary>
    /// Returns the control it was given, so a call can wrap a control built inline and still assign
    /// the result to a field.
    /// </summary>
    private static T Register<T>(INameScope nameScope, string name, T control) where T : Control
    {
        // The name is set on the control and registered in the scope under the same string, so a
        // lookup by either finds this control.
        control.Name = name;
        nameScope.Register(name, control);
        return control;
    }

    /// <summary>
    /// Opens the clear button's popup when the pointer enters, and the exit handler closes it
    /// again. The handlers take RoutedEventArgs, which the pointer event arguments derive from, so
    /// one signature fits both events.
    /// </summary>
    private void ClearButton_MouseOver(object sender, RoutedEventArgs e)
    {
        ClearToolTip.IsOpen = true;
    }
    
    private void ClearButton_MouseExit(object sender, RoutedEventArgs e)
    {
        ClearToolTip.IsOpen = false;
    }

    /// <summary>
    /// Does the same for the copy button's popup: open while the pointer is over the button, closed
    /// when it leaves.
    /// </summary>
    private void CopyButton_MouseOver(object sender, RoutedEventArgs e)
    {
        CopyToolTip.IsOpen = true;
    }
    
    private void CopyButton_MouseExit(object sender, RoutedEventArgs e)
    {
        CopyToolTip.IsOpen = false;
    }

    /// <summary>
    /// IsChecked is a nullable bool, and "!" keeps null as null, so only true and false are
    /// swapped. The new value reaches the view model through the checkbox's IsChecked binding.
    /// </summary>
    private void LowercaseRow_OnClick(object sender, RoutedEventArgs e)
    {
        LowercaseCheckbox.IsChecked = !LowercaseCheckbox.IsChecked;
    }
    
    private void UppercaseRow_OnClick(object sender, RoutedEventArgs e)
    {
        UppercaseCheckbox.IsChecked = !UppercaseCheckbox.IsChecked;
    }
    
    private void NumericRow_OnClick(object sender, RoutedEventArgs e)
    {
        NumericCheckbox.IsChecked = !NumericCheckbox.IsChecked;
    }
    
    private void FirstSpecialRow_OnClick(object sender, RoutedEventArgs e)
    {
        FirstSpecialCheckbox.IsChecked = !FirstSpecialCheckbox.IsChecked;
    }
    
    private void SecondSpecialRow_OnClick(object sender, RoutedEventArgs e)
    {
        SecondSpecialCheckbox.IsChecked = !SecondSpecialCheckbox.IsChecked;
    }
    
    private void ThirdSpecialRow_OnClick(object sender, RoutedEventArgs e)
    {
        ThirdSpecialCheckbox.IsChecked = !ThirdSpecialCheckbox.IsChecked;
    }
    
    /// <summary>
    /// Toggles the passphrase capitalize box the same way as the password rows.
    /// </summary>
    private void PassphraseCapitalizeRow_OnClick(object sender, RoutedEventArgs e)
    {
        PassphraseCapitalizeCheckbox.IsChecked = !PassphraseCapitalizeCheckbox.IsChecked;
    }
    
    /// <summary>
    /// Toggles the simplified passphrase box only, not the passphrase one, although both rows show
    /// the same label.
    /// </summary>
    private void SimplifiedPassphraseCapitalizeRow_OnClick(object sender, RoutedEventArgs e)
    {
        SimplifiedPassphraseCapitalizeCheckbox.IsChecked = !SimplifiedPassphraseCapitalizeCheckbox.IsChecked;
    }
}
