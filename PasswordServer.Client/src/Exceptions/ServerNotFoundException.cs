/*
 * A PPassException whose message defaults to the localized sign-in server-not-found error, with an
 * optional cause.
 */
using System;
using PasswordServer.Client.Resources;

namespace PasswordServer.Client.Exceptions;

public class ServerNotFoundException : PPassException
{
    public ServerNotFoundException(string message = null, Exception innerException = null) 
        : base(message ?? LocalizableStrings.SignInView_ServerNotFoundError, innerException)
    {
        
    }
}
