/*
 * Lets a view model report which TabIndex it belongs to.
 */
using PasswordServer.Client.Resources;

namespace PasswordServer.Client.Router
{
    public interface IIndexedViewModel
    {
        Enums.TabIndex Index { get; }
    }
}
