// Stands in for Material.Avalonia's controls (not served here): the ones the app's views and
// styles name, drawn with the Fluent templates.
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;

namespace Material.Styles.Controls
{
    /// <summary>A round action button; its menu is the Button's Flyout.</summary>
    public class FloatingButton : Button
    {
        protected override Type StyleKeyOverride => typeof(Button);
    }

    /// <summary>The line under an editor, addressed by styles.</summary>
    public class MaterialUnderline : Control;
}

namespace Material.Styles.Assists
{
    public static class TransitionAssist
    {
        /// <summary>When true, the control's transitions are removed so its values change at once.</summary>
        public static readonly AttachedProperty<bool> DisableTransitionsProperty =
            AvaloniaProperty.RegisterAttached<Animatable, bool>("DisableTransitions", typeof(TransitionAssist));

        static TransitionAssist()
        {
            DisableTransitionsProperty.Changed.AddClassHandler<Animatable>((control, e) =>
            {
                if (e.NewValue is true)
                {
                    control.Transitions = null;
                }
            });
        }

        public static bool GetDisableTransitions(AvaloniaObject element) => element.GetValue(DisableTransitionsProperty);

        public static void SetDisableTransitions(AvaloniaObject element, bool value) =>
            element.SetValue(DisableTransitionsProperty, value);
    }
}
