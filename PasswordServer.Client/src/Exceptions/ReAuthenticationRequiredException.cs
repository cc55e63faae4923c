/*
 * A PPassException whose default message is the localized server-session-timeout text;
 * AppRestrictedException derives from it.
 */
using PasswordServer.Client.Resources;


namespace PasswordServer.Client.Exceptions;

public class ReAuthenticationRequiredException : PPassException
{
    public ReAuthenticationRequiredException(string message = null, Exception innerException = null) 
        : base(message ?? LocalizableStrings.ServerSessionTimeout, innerException)
    {
        
    }
}
