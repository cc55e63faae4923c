/*
 * A PPassException with the localized authentication default message when none is given, and never
 * an inner exception.
 */
using PasswordServer.Client.Resources;

namespace PasswordServer.Client.Exceptions;

public class AuthenticationException : PPassException
{
    public AuthenticationException(string message = null) 
        : base(message ?? LocalizableStrings.AuthenticationException_DefaultMessage, null)
    {
    }
}
