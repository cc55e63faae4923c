/*
 * A templated control exposing a string Header and arbitrary Content as styled properties, for its
 * control template to arrange.
 */
using Avalonia;
using Avalonia.Controls.Primitives;
using Avalonia.Metadata;

namespace PasswordServer.Client.Controls
{
    public class FormSection : TemplatedControl
    {
        public static readonly StyledProperty<string?> HeaderProperty = AvaloniaProperty.Register<FormSection, string?>(nameof(Header));
        public static readonly StyledProperty<object?> ContentProperty = AvaloniaProperty.Register<FormSection, object?>(nameof(Content));

        public string? Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        /// <summary>
        /// The Content attribute makes child elements written inside the tag in XAML fill this
        /// property.
        /// </summary>
        [Content]
        public object? Content { get => GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    }
}
