using Avalonia.Markup.Xaml.Styling;

namespace PasswordServer.Client.Styles;

/// <summary>
/// The app's own styles, on top of the Material theme.
/// </summary>
public class PrisavoStyles : Avalonia.Styling.Styles
{
    public PrisavoStyles()
    {
        foreach (var file in new[] { "Border", "ToggleSwitch" })
        {
            Add(new StyleInclude(new Uri("avares://PasswordServer.Client/"))
            {
                Source = new Uri($"avares://PasswordServer.Client/Styles/ControlStyles/{file}.axaml")
            });
        }
    }
}
