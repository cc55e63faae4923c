/*
 * Only ShowToast must be implemented; the four helpers are default interface methods that forward
 * text and duration with a fixed NotificationType.
 */
using Avalonia.Controls.Notifications;

namespace PasswordServer.Client.Services.Interfaces;

public interface IToastService
{
    private const double DefaultDuration = 3;

    void ShowToast(NotificationType type, string text, double duration = DefaultDuration);

    /// <summary>
    /// Default interface members are callable only through an IToastService-typed reference, not
    /// through an implementing class's own type.
    /// </summary>
    void ToastSuccess(string text, double duration = DefaultDuration) => ShowToast(NotificationType.Success, text, duration);
    void ToastError(string text, double duration = DefaultDuration) => ShowToast(NotificationType.Error, text, duration);
    void ToastInfo(string text, double duration = DefaultDuration) => ShowToast(NotificationType.Information, text, duration);
    void ToastWarning(string text, double duration = DefaultDuration) => ShowToast(NotificationType.Warning, text, duration);
}
