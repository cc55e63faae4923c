/*
 * Holds the options for a general dialog: title, whether the OK and Cancel buttons show, their
 * captions (localized OK and Cancel by default), full-screen mode and the hosted view model.
 */
using PasswordServer.Client.Resources;

namespace PasswordServer.Client.ViewModels.Dialogs;

public class DialogSettings
{
    public string Title { get; set; }
    public bool ShowOkButton { get; set; } = true;
    public string OkButtonText { get; set; } = LocalizableStrings.MessageBox_Ok;
    public bool ShowCancelButton { get; set; }
    public string CancelButtonText { get; set; } = LocalizableStrings.MessageBox_Cancel;
    public bool FullScreen { get; set; }
    public ViewModelBase Content { get; set; }
}
