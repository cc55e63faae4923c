/*
 * Builds the password generator dialog's visual tree in code rather than XAML: a scrolling stack
 * holding a list header with clear and copy buttons, the generated password list, a validation
 * message, three generate sections, a mode combo box and three options sections. Controls get
 * their data through bindings by path name, resolved against the dialog's DataContext, so the
 * builders keep no state of their own. The one shared state is the NameScope that BuildLayout
 * creates, passes to every builder that names a control, attaches to the dialog and completes once
 * all of them have run. Each generate and options section binds its visibility to a mode path, so
 * it shows only while that path is true.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using PasswordGenerator;
using Avalonia.Collections;
using PasswordServer.Client.Resources;
using Avalonia.Controls.Primitives;
using Avalonia.Input.Platform;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Controls.Templates;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using PasswordServer.Client.Controls;
using PasswordServer.Client.MarkupExtensions;

namespace PasswordServer.Client.Views.Dialogs;

public partial class PasswordGeneratorDialog : UserControl
{
    private void BuildLayout(IServiceProvider serviceProvider)
    {
        // One scope is shared by every builder so that all names are unique across the dialog.
        // Avalonia's NameScope rejects a second control under an already used name, and it rejects
        // any registration after Complete.
        var nameScope = new NameScope();

        var layout = new StackPanel();
        // A Hidden vertical scrollbar still lets the content scroll; it only hides the bar. The
        // zero bottom margin lets the content run to the dialog's lower edge.
        Content = new ScrollViewer
        {
            Margin = new Thickness(15, 15, 15, 0),
            VerticalScrollBarVisibility = ScrollBarVisibility.Hidden,
            Content = layout
        };

        // The order of Add calls sets the top-to-bottom order on screen. The header sits above the
        // list and the validation text sits below it.
        layout.Children.Add(CreateListHeader(serviceProvider, nameScope));
        layout.Children.Add(CreatePasswordList(serviceProvider, nameScope));
        layout.Children.Add(CreateValidationText());

        // The three generate sections differ only in their arguments. The password and passphrase
        // ones use a 100-wide label, a 150-wide quantity box and a 50-high button, while the
        // simplified one uses 150, 200, plain Wrap and the default button height.
        layout.Children.Add(CreateGenerateSection(serviceProvider, nameScope, "PasswordMode", 100,
            TextWrapping.WrapWithOverflow, 150, "GeneratePasswordsButton", GeneratePasswords,
            "PasswordGeneratorDialog_GeneratePasswordsButtonText", true));
        layout.Children.Add(CreateGenerateSection(serviceProvider, nameScope, "PassphraseMode", 100,
            TextWrapping.WrapWithOverflow, 150, "GeneratePassphrasesButton", GeneratePassphrases,
            "PasswordGeneratorDialog_GeneratePassphrasesButtonText", true));
        layout.Children.Add(CreateGenerateSection(serviceProvider, nameScope, "SimplifiedPassphraseMode", 150,
            TextWrapping.Wrap, 200, "GenerateSimplifiedPassphrasesButton", GenerateSimplifiedPassphrases,
            "PasswordGeneratorDialog_GenerateSimplifiedPassphrasesButtonText", false));

        // Each item is drawn by EnumTextBuilder with this dialog passed in. Selection is bound to
        // Mode, and SelectedItem binds two-way by default, so picking an item changes the mode and
        // with it which sections are visible.
        var modeSwitchComboBox = new ComboBox
        {
            Name = "ModeSwitchComboBox",
            Margin = new Thickness(5, 10, 5, 10),
            ItemTemplate = new FuncDataTemplate<object>((_, _) => EnumTextBuilder.Build(this))
        };
        nameScope.Register("ModeSwitchComboBox", modeSwitchComboBox);
        modeSwitchComboBox.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("Mode"));
        layout.Children.Add(modeSwitchComboBox);

        // The options sections are built in the same mode order as the generate sections and use
        // the same three visibility paths. A mode's generate and options sections therefore appear
        // and disappear together.
        layout.Children.Add(CreateOptionsSection("PasswordMode", CreatePasswordOptions(serviceProvider, nameScope)));
        layout.Children.Add(CreateOptionsSection("PassphraseMode", CreatePassphraseOptions(serviceProvider, nameScope)));
        layout.Children.Add(CreateOptionsSection("SimplifiedPassphraseMode", CreateSimplifiedPassphraseOptions(serviceProvider, nameScope)));

        // The scope is attached before it is completed, and completion comes only after every
        // builder above has registered its names. Moving a registration after this line would
        // fail.
        NameScope.SetNameScope(this, nameScope);
        nameScope.Complete();
    }

    /// <summary>
    /// The header uses three columns: a star-sized label, then the clear and copy buttons in two
    /// Auto columns, which take only the width of their icons.
    /// </summary>
    private Grid CreateListHeader(IServiceProvider serviceProvider, NameScope nameScope)
    {
        var header = new Grid
        {
            Margin = new Thickness(10, 0, 10, 0),
            ColumnDefinitions = new ColumnDefinitions("*,Auto,Auto")
        };

        var label = new TextBlock
        {
            Classes = { "Label" },
            TextWrapping = TextWrapping.WrapWithOverflow,
            VerticalAlignment = VerticalAlignment.Center,
            Text = Localize(serviceProvider, "PasswordGeneratorDialog_PasswordSelectListLabel")
        };
        Grid.SetColumn(label, 0);
        header.Children.Add(label);

        // The button runs the bound clear command when clicked. The pointer enter and exit
        // handlers wired here are separate from that command.
        var clearButton = CreateIconButton(serviceProvider, nameScope, "ClearButton", 1, "ClearPasswordListCommand",
            "/Assets/Icons/PP_Mobile2_Icons_Reload.svg");
        clearButton.PointerEntered += ClearButton_MouseOver;
        clearButton.PointerExited += ClearButton_MouseExit;
        header.Children.Add(clearButton);
        // Each tooltip popup is added to the header grid so that it joins the visual tree. Its
        // position comes from PlacementTarget, at the button's bottom-right edge, not from its
        // grid cell. IsOpen is never set here, so it starts closed.
        header.Children.Add(CreateToolTip(serviceProvider, nameScope, "ClearToolTip", clearButton,
            "PasswordGeneratorDialog_ClearButtonTooltipText"));

        var copyButton = CreateIconButton(serviceProvider, nameScope, "CopyButton", 2, "CopySelectedPasswordCommand",
            "/Assets/Icons/PP_Mobile2_Icons_Copy.svg");
        copyButton.PointerEntered += CopyButton_MouseOver;
        copyButton.PointerExited += CopyButton_MouseExit;
        header.Children.Add(copyButton);
        header.Children.Add(CreateToolTip(serviceProvider, nameScope, "CopyToolTip", copyButton,
            "PasswordGeneratorDialog_CopyButtonTooltipText"));

        return header;
    }

    /// <summary>
    /// The returned button is already named, registered, placed in its column and bound to a
    /// command path. The caller only has to add it to a grid whose columns include the one given.
    /// </summary>
    private static SpinnerButton CreateIconButton(IServiceProvider serviceProvider, NameScope nameScope, string name,
        int column, string commandPath, string iconPath)
    {
        var button = new SpinnerButton { Name = name, Classes = { "Flat", "Editor" } };
        nameScope.Register(name, button);
        Grid.SetColumn(button, column);
        button.Bind(Button.CommandProperty, new Binding(commandPath));

        var icon = new Image { Classes = { "Icon", "Small" } };
        SetIconSource(icon, iconPath, serviceProvider);
        button.Content = icon;

        return button;
    }

    /// <summary>
    /// The popup's text is localized once, at build time. The popup is registered under its name so
    /// it can be looked up through the dialog's scope.
    /// </summary>
    private static Popup CreateToolTip(IServiceProvider serviceProvider, NameScope nameScope, string name,
        Control target, string textKey)
    {
        var popup = new Popup
        {
            Name = name,
            Placement = PlacementMode.BottomEdgeAlignedRight,
            PlacementTarget = target,
            Child = new Border
            {
                Classes = { "PopupFill" },
                Child = new TextBlock { Text = Localize(serviceProvider, textKey) }
            }
        };
        nameScope.Register(name, popup);
        return popup;
    }

    /// <summary>
    /// Both brushes come through DynamicResourceExtension, so they follow later resource changes,
    /// such as a theme switch, instead of being read only once.
    /// </summary>
    private static Border CreatePasswordList(IServiceProvider serviceProvider, NameScope nameScope)
    {
        var border = new Border
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            BorderThickness = new Thickness(2),
            CornerRadius = new CornerRadius(3),
            Padding = new Thickness(10),
            Margin = new Thickness(10)
        };
        border.Bind(Border.BackgroundProperty, new DynamicResourceExtension("TextSelectListBackgroundBrush"));
        border.Bind(Border.BorderBrushProperty, new DynamicResourceExtension("ButtonBorderBrush"));

        var grid = new Grid();
        // A single star column capped at 400 keeps the list from growing wider than that on a wide
        // dialog.
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star), MaxWidth = 400 });

        var passwordBox = new ListBox
        {
            Name = "PasswordBox",
            SelectionMode = SelectionMode.Single,
            ItemTemplate = new FuncDataTemplate<object>((_, _) => ResultListBuilder.Build())
        };
        nameScope.Register("PasswordBox", passwordBox);
        Grid.SetRow(passwordBox, 0);
        // The double negation turns Count into a boolean. A count of 0 gives false and a count of
        // 3 gives true, so the list shows only when it has items.
        passwordBox.Bind(IsVisibleProperty, new Binding("!!PasswordList.Count"));
        ScrollViewer.SetHorizontalScrollBarVisibility(passwordBox, ScrollBarVisibility.Auto);
        passwordBox.Bind(ItemsControl.ItemsSourceProperty, new Binding("PasswordList"));
        passwordBox.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("SelectedPassword"));
        grid.Children.Add(passwordBox);

        var placeholder = new TextBlock
        {
            Text = Localize(serviceProvider, "PasswordGeneratorDialog_PasswordListPlaceholderText")
        };
        Grid.SetRow(placeholder, 0);
        // The single negation is the opposite test. Because the list and the placeholder share row
        // 0, exactly one of them is visible: the placeholder when the list is empty and the list
        // otherwise.
        placeholder.Bind(IsVisibleProperty, new Binding("!PasswordList.Count"));
        grid.Children.Add(placeholder);

        // The fixed height of 150 keeps the list area the same size whether it holds the
        // placeholder or many items. Longer lists scroll inside the ListBox.
        var dock = new DockPanel { Height = 150, MaxWidth = 400 };
        dock.Children.Add(grid);
        border.Child = dock;

        return border;
    }

    /// <summary>
    /// The text and its visibility both follow ErrorMessage. The converter is looked up once from
    /// application resources when the block is built; if there is no current application, the `?.`
    /// leaves the converter null.
    /// </summary>
    private static TextBlock CreateValidationText()
    {
        var validationText = new TextBlock { Classes = { "ValidationError" } };
        validationText.Bind(TextBlock.TextProperty, new Binding("ErrorMessage"));
        validationText.Bind(IsVisibleProperty, new Binding("ErrorMessage")
        {
            Converter = Application.Current?.FindResource("IsNotNullConverter") as IValueConverter
        });
        return validationText;
    }

    /// <summary>
    /// All three sections bind the quantity box to the same GenerateQuantity path, so the quantity
    /// chosen in one mode carries over to the others. The box accepts whole numbers from 1 to 100
    /// in steps of 1.
    /// </summary>
    private static StackPanel CreateGenerateSection(IServiceProvider serviceProvider, NameScope nameScope,
        string visibilityPath, double labelWidth, TextWrapping labelWrapping, double quantityWidth, string buttonName,
        EventHandler<RoutedEventArgs> onClick, string buttonTextKey, bool tallButton)
    {
        var section = new StackPanel { Classes = { "Detail" } };
        section.Bind(IsVisibleProperty, new Binding(visibilityPath));

        var grid = new Grid
        {
            Margin = new Thickness(10, 0, 10, 0),
            ColumnDefinitions = new ColumnDefinitions("*,Auto")
        };

        var quantityPanel = new WrapPanel();
        Grid.SetColumn(quantityPanel, 0);
        quantityPanel.Children.Add(new TextBlock
        {
            Classes = { "Label" },
            Margin = new Thickness(0, 0, 0, 2),
            Width = labelWidth,
            TextWrapping = labelWrapping,
            VerticalAlignment = VerticalAlignment.Center,
            Text = Localize(serviceProvider, "PasswordGeneratorDialog_PasswordQuantityLabel")
        });

        var quantity = new NumericUpDown
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Margin = new Thickness(0, 3, 0, 2),
            Width = quantityWidth,
            Increment = 1m,
            FormatString = "0",
            Maximum = 100m,
            Minimum = 1m
        };
        quantity.Bind(NumericUpDown.ValueProperty, new Binding("GenerateQuantity"));
        quantityPanel.Children.Add(quantity);
        grid.Children.Add(quantityPanel);

        var generateButton = new Button
        {
            Name = buttonName,
            Classes = { "Flat", "Outline" },
            Margin = new Thickness(0, 3, 0, 0),
            Content = new TextBlock { Text = Localize(serviceProvider, buttonTextKey) }
        };
        nameScope.Register(buttonName, generateButton);
        Grid.SetColumn(generateButton, 1);
        // The caller's handler is attached to Click directly and is not bound to a command, so
        // each section's button calls the method passed in.
        generateButton.Click += onClick;
        // A tall button is 50 high and pinned to the top of its cell. The alternative keeps the
        // button's default height and alignment.
        if (tallButton)
        {
            generateButton.Height = 50;
            generateButton.VerticalAlignment = VerticalAlignment.Top;
        }
        grid.Children.Add(generateButton);

        section.Children.Add(grid);
        return section;
    }

    /// <summary>
    /// The options go inside a ScrollViewer with a fixed height of 200, so the page height stays
    /// the same across modes and longer option lists scroll within their own box.
    /// </summary>
    private static StackPanel CreateOptionsSection(string visibilityPath, StackPanel options)
    {
        var section = new StackPanel { Classes = { "Detail" } };
        section.Bind(IsVisibleProperty, new Binding(visibilityPath));
        section.Children.Add(new Border
        {
            Padding = new Thickness(10),
            Margin = new Thickness(10),
            Child = new ScrollViewer { Height = 200, Content = options }
        });
        return section;
    }

    /// <summary>
    /// The password length box accepts 4 to 256.
    /// </summary>
    private StackPanel CreatePasswordOptions(IServiceProvider serviceProvider, NameScope nameScope)
    {
        var options = new StackPanel { Orientation = Orientation.Vertical, Spacing = 5 };

        options.Children.Add(CreateLabel(serviceProvider, "PasswordGeneratorDialog_PasswordLengthLabel"));
        options.Children.Add(CreateNumberBox("PasswordLength", 4m, 256m));

        var rows = new StackPanel { Orientation = Orientation.Vertical, Spacing = 0 };
        // The row borders use 2 at the outer edges and 1 on each inner edge. Two neighbouring rows
        // then add 1 + 1 between them, which matches the 2-wide outer lines.
        rows.Children.Add(CreateOptionRow(serviceProvider, nameScope, "LowercaseRow", new Thickness(0, 2, 0, 1),
            LowercaseRow_OnClick, "PasswordGeneratorDialog_PasswordIncludeLowercaseLabel", "LowercaseCheckbox",
            "PasswordIncludeLowercase"));
        rows.Children.Add(CreateOptionRow(serviceProvider, nameScope, "UppercaseRow", new Thickness(0, 1, 0, 1),
            UppercaseRow_OnClick, "PasswordGeneratorDialog_PasswordIncludeUppercaseLabel", "UppercaseCheckbox",
            "PasswordIncludeUppercase"));
        rows.Children.Add(CreateOptionRow(serviceProvider, nameScope, "NumericRow", new Thickness(0, 1, 0, 1),
            NumericRow_OnClick, "PasswordGeneratorDialog_PasswordIncludeNumericLabel", "NumericCheckbox",
            "PasswordIncludeNumeric"));
        rows.Children.Add(CreateOptionRow(serviceProvider, nameScope, "FirstSpecialRow", new Thickness(0, 1, 0, 1),
            FirstSpecialRow_OnClick, "PasswordGeneratorDialog_PasswordIncludeSpecialFirstLabel", "FirstSpecialCheckbox",
            "PasswordIncludeSpecialFirst"));
        rows.Children.Add(CreateOptionRow(serviceProvider, nameScope, "SecondSpecialRow", new Thickness(0, 1, 0, 1),
            SecondSpecialRow_OnClick, "PasswordGeneratorDialog_PasswordIncludeSpecialSecondLabel",
            "SecondSpecialCheckbox", "PasswordIncludeSpecialSecond"));
        rows.Children.Add(CreateOptionRow(serviceProvider, nameScope, "ThirdSpecialRow", new Thickness(0, 1, 0, 2),
            ThirdSpecialRow_OnClick, "PasswordGeneratorDialog_PasswordIncludeSpecialThirdLabel", "ThirdSpecialCheckbox",
            "PasswordIncludeSpecialThird"));
        options.Children.Add(rows);

        options.Children.Add(CreateLabel(serviceProvider, "PasswordGeneratorDialog_PasswordAdditionalCharactersLabel"));
        options.Children.Add(CreateTextBox("PasswordCustomCharacters"));
        options.Children.Add(CreateLabel(serviceProvider, "PasswordGeneratorDialog_PasswordRestrictedCharactersLabel"));
        options.Children.Add(CreateTextBox("PasswordRestrictedCharacters"));

        return options;
    }

    /// <summary>
    /// The strength combo draws its items through EnumLabelBuilder with this dialog. Its selection
    /// binds to PassphraseStrength.
    /// </summary>
    private StackPanel CreatePassphraseOptions(IServiceProvider serviceProvider, NameScope nameScope)
    {
        var options = new StackPanel { Orientation = Orientation.Vertical, Spacing = 5 };

        options.Children.Add(CreateLabel(serviceProvider, "PasswordGeneratorDialog_PassphraseStrengthLabel"));

        var strengthComboBox = new ComboBox
        {
            Name = "PassphraseStrengthComboBox",
            ItemTemplate = new FuncDataTemplate<object>((_, _) => EnumLabelBuilder.Build(this))
        };
        nameScope.Register("PassphraseStrengthComboBox", strengthComboBox);
        strengthComboBox.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("PassphraseStrength"));
        options.Children.Add(strengthComboBox);

        options.Children.Add(CreateLabel(serviceProvider, "PasswordGeneratorDialog_PassphraseDelimiterLabel"));
        options.Children.Add(CreateTextBox("PassphraseWordDelimiter"));

        var rows = new StackPanel { Orientation = Orientation.Vertical, Spacing = 0 };
        rows.Children.Add(CreateOptionRow(serviceProvider, nameScope, "PassphraseCapitalizeRow",
            new Thickness(0, 2, 0, 2), PassphraseCapitalizeRow_OnClick,
            "PasswordGeneratorDialog_PassphraseCapitalizeLabel", "PassphraseCapitalizeCheckbox",
            "PassphraseCapitalize"));
        options.Children.Add(rows);

        return options;
    }

    /// <summary>
    /// Only this mode has a word count box, which accepts 3 to 20. Its delimiter and capitalize
    /// settings bind to their own Simplified paths, so they are kept apart from those of the normal
    /// passphrase mode.
    /// </summary>
    private StackPanel CreateSimplifiedPassphraseOptions(IServiceProvider serviceProvider, NameScope nameScope)
    {
        var options = new StackPanel { Orientation = Orientation.Vertical, Spacing = 5 };

        options.Children.Add(CreateLabel(serviceProvider, "PasswordGeneratorDialog_PassphraseWordCountLabel"));
        options.Children.Add(CreateNumberBox("SimplifiedPassphraseWordCount", 3m, 20m));
        options.Children.Add(CreateLabel(serviceProvider, "PasswordGeneratorDialog_PassphraseDelimiterLabel"));
        options.Children.Add(CreateTextBox("SimplifiedPassphraseWordDelimiter"));

        var rows = new StackPanel { Orientation = Orientation.Vertical, Spacing = 0 };
        rows.Children.Add(CreateOptionRow(serviceProvider, nameScope, "SimplifiedPassphraseCapitalizeRow",
            new Thickness(0, 2, 0, 2), SimplifiedPassphraseCapitalizeRow_OnClick,
            "PasswordGeneratorDialog_PassphraseCapitalizeLabel", "SimplifiedPassphraseCapitalizeCheckbox",
            "SimplifiedPassphraseCapitalize"));
        options.Children.Add(rows);

        return options;
    }

    /// <summary>
    /// The whole row is a flat button, so a click anywhere on it reaches the caller's handler. The
    /// checkbox is neither hit-test visible nor focusable, so it can't take the click or keyboard
    /// focus itself. It only shows the value at its bound path.
    /// </summary>
    private static Border CreateOptionRow(IServiceProvider serviceProvider, NameScope nameScope, string rowName,
        Thickness borderThickness, EventHandler<RoutedEventArgs> onClick, string labelKey, string checkboxName,
        string checkedPath)
    {
        // The row's name is registered as well as the checkbox's, so both can be looked up through
        // the dialog's scope.
        var row = new Border { Name = rowName };
        nameScope.Register(rowName, row);
        row.Bind(Border.BorderBrushProperty, new DynamicResourceExtension("ButtonBorderBrush"));
        row.BorderThickness = borderThickness;

        var button = new Button
        {
            Classes = { "Flat" },
            Margin = new Thickness(0),
            Padding = new Thickness(0, 6, 0, 6),
            HorizontalContentAlignment = HorizontalAlignment.Stretch
        };
        button.Click += onClick;

        var grid = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto") };

        var label = new TextBlock { Classes = { "Label" }, Text = Localize(serviceProvider, labelKey) };
        Grid.SetColumn(label, 0);
        grid.Children.Add(label);

        // Because clicks pass through the checkbox, its state changes only through the bound path,
        // never through a direct toggle by the user.
        var checkBox = new CheckBox { Name = checkboxName, IsHitTestVisible = false, Focusable = false };
        nameScope.Register(checkboxName, checkBox);
        Grid.SetColumn(checkBox, 1);
        checkBox.Bind(ToggleButton.IsCheckedProperty, new Binding(checkedPath));
        grid.Children.Add(checkBox);

        button.Content = grid;
        row.Child = button;
        return row;
    }

    /// <summary>
    /// Builds a text label whose localized text is read once, when it is created.
    /// </summary>
    private static TextBlock CreateLabel(IServiceProvider serviceProvider, string key) =>
        new() { Classes = { "Label" }, Text = Localize(serviceProvider, key) };

    /// <summary>
    /// NumericUpDown keeps its value within Minimum and Maximum, and the format "0" shows it with
    /// no decimals. With a range of 4 to 256, for example, a bound value of 300 would be held at
    /// 256.
    /// </summary>
    private static NumericUpDown CreateNumberBox(string valuePath, decimal minimum, decimal maximum)
    {
        var numberBox = new NumericUpDown
        {
            Classes = { "NoSpace" },
            Increment = 1m,
            FormatString = "0",
            Maximum = maximum,
            Minimum = minimum
        };
        numberBox.Bind(NumericUpDown.ValueProperty, new Binding(valuePath));
        return numberBox;
    }

    /// <summary>
    /// Binds Text to the given path, so typing in the box writes back to that path because TextBox
    /// binds two-way by default.
    /// </summary>
    private static TextBox CreateTextBox(string textPath)
    {
        var textBox = new TextBox();
        textBox.Bind(TextBox.TextProperty, new Binding(textPath));
        return textBox;
    }

    private static void SetIconSource(Image image, string path, IServiceProvider serviceProvider)
    {
        // The dialog is built in code with no XAML service provider, so the image is made directly.
        image.Source = SuperSvgImageExtension.FromSvg(path).Source;
    }

    /// <summary>
    /// The key is turned into text once, through the localization markup extension's ProvideValue,
    /// and the resulting string is assigned as plain text.
    /// </summary>
    private static string Localize(IServiceProvider serviceProvider, string key) =>
        new LocalizationExtension(key).ProvideValue(serviceProvider);
}
