/*
 * Walks a control's logical parent chain and returns the nearest element of type T, optionally
 * testing the control itself first.
 */
using Avalonia;
using Avalonia.Controls;

namespace PasswordServer.Client.Extensions;

public static class ControlExtensions
{
    public static T FindLogicalAncestorOfType<T>(this StyledElement control, bool includeSelf = false) where T : class
    {
        if (control == null)
            return null;

        var parent = includeSelf ? control : control.Parent;
        while (parent != null)
        {
            if (parent is T result)
                return result;
            parent = parent.Parent;
        }

        // Null comes back both for a null control and when no ancestor up to the root matches.
        return null;
    }
}
