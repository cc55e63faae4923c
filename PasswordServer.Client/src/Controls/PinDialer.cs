using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using PasswordServer.Client.Resources;

namespace PasswordServer.Client.Controls
{
    /// <summary>
    /// A PIN pad: one dot per digit of PinLength, filled for each digit entered, and buttons for the
    /// digits 0 to 9 and for taking back the last digit. Digits beyond PinLength are ignored.
    /// </summary>
    public class PinDialer : UserControl
    {
        /// <summary>
        /// TwoWay by default, so digits entered here flow back to a bound source without setting
        /// Mode.
        /// </summary>
        public static readonly StyledProperty<string?> PinProperty =
            AvaloniaProperty.Register<PinDialer, string?>(nameof(Pin), defaultBindingMode: BindingMode.TwoWay);

        public static readonly StyledProperty<int> PinLengthProperty =
            AvaloniaProperty.Register<PinDialer, int>(nameof(PinLength), 6);

        private readonly StackPanel _dots = new() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center, Spacing = 10 };

        public string? Pin { get => GetValue(PinProperty); set => SetValue(PinProperty, value); }
        public int PinLength { get => GetValue(PinLengthProperty); set => SetValue(PinLengthProperty, value); }

        public PinDialer()
        {
            var pad = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("Auto,Auto,Auto"),
                RowDefinitions = new RowDefinitions("Auto,Auto,Auto,Auto"),
                HorizontalAlignment = HorizontalAlignment.Center
            };
            for (var digit = 0; digit <= 9; digit++)
            {
                // Only the label is localized, with the digit itself as fallback. The character
                // appended to Pin is always the plain digit.
                var button = CreateButton(LocalizableStrings.ResourceManager.GetString($"PinDialer_{digit}") ?? digit.ToString());
                var value = digit.ToString();
                // A null Pin concatenates as empty, so the first press gives e.g. "7".
                button.Click += (_, _) => { if ((Pin ?? string.Empty).Length < PinLength) Pin += value; };
                // Phone-pad layout: digit d from 1 to 9 goes to row (d-1)/3, column (d-1)%3, so 5
                // lands at row 1, column 1. 0 sits at row 3, column 1 and back at row 3, column 2,
                // leaving row 3, column 0 empty.
                Grid.SetRow(button, digit == 0 ? 3 : (digit - 1) / 3);
                Grid.SetColumn(button, digit == 0 ? 1 : (digit - 1) % 3);
                pad.Children.Add(button);
            }

            var back = CreateButton("⌫");
            // Drops the last character; a null or empty Pin is left unchanged.
            back.Click += (_, _) => { if (!string.IsNullOrEmpty(Pin)) Pin = Pin[..^1]; };
            Grid.SetRow(back, 3);
            Grid.SetColumn(back, 2);
            pad.Children.Add(back);

            Content = new StackPanel { Spacing = 10, Children = { _dots, pad } };
            // Draws the dots for the default PinLength of 6 before any property change arrives.
            UpdateDots();
        }

        private static Button CreateButton(string text)
        {
            var button = new Button { Content = text, HorizontalContentAlignment = HorizontalAlignment.Center, VerticalContentAlignment = VerticalAlignment.Center };
            button.Classes.Add("Pin");
            return button;
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if (change.Property == PinProperty || change.Property == PinLengthProperty)
            {
                UpdateDots();
            }
        }

        private void UpdateDots()
        {
            // Rebuilt from scratch on every change. If Pin is longer than PinLength, e.g. after
            // PinLength is lowered, every dot is filled and Pin is not trimmed. A PinLength of
            // zero or less shows no dots.
            _dots.Children.Clear();
            var entered = (Pin ?? string.Empty).Length;
            for (var i = 0; i < PinLength; i++)
            {
                var dot = new Border { Width = 14, Height = 14, CornerRadius = new CornerRadius(7) };
                dot.Classes.Add(i < entered ? "Fill" : "Empty");
                _dots.Children.Add(dot);
            }
        }
    }
}
