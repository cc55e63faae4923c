/*
 * Gives a control keyboard focus each time it is attached to the visual tree, subscribing on
 * attach and unsubscribing on detach so a removed behaviour stops reacting.
 */
using Avalonia.Controls;
using Avalonia.Xaml.Interactivity;

namespace PasswordServer.Client.Behaviours;

public class FocusOnLoadBehaviour : Behavior<Control>
{
    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.AttachedToVisualTree += FocuseControl;
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();
        AssociatedObject.AttachedToVisualTree -= FocuseControl;
    }

    private void FocuseControl(object? sender, Avalonia.VisualTreeAttachmentEventArgs visualTreeAttachmentEventArgs)
    {
        // Runs again on every re-attach, and skips the call if focus is already held.
        if (!AssociatedObject.IsFocused)
        {
            AssociatedObject.Focus(Avalonia.Input.NavigationMethod.Unspecified);
        }
    }
}
