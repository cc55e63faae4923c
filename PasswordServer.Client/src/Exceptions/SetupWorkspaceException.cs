/*
 * A PPassException whose message defaults to the localized workspace-not-set-up error, with an
 * optional inner exception.
 */
using System;
using PasswordServer.Client.Resources;

namespace PasswordServer.Client.Exceptions;

public class SetupWorkspaceException : PPassException
{
    public SetupWorkspaceException(string message = null, Exception innerException = null)
        : base(message ?? LocalizableStrings.SetupWorkspace_NotSetupError, innerException)
    {
        
    }
}
