namespace PasswordServer.Client.Router
{
    /// <summary>
    /// TReturn is covariant, so a dialog with a derived result can be used where a base result is
    /// expected.
    /// </summary>
    public interface IDialogViewModel<TSettings, out TReturn> : IDialogViewModel<TSettings>
    {
        TReturn Result { get; }
    }
}
