/*
 * Always uses the localized two-factor-not-configured text as its message; the caller may attach
 * an inner exception.
 */
using System;
using PasswordServer.Client.Resources;

namespace PasswordServer.Client.Exceptions;

public class TwoFactorNotConfiguredException : PPassException
{
    public TwoFactorNotConfiguredException(Exception innerException = null) 
        : base(LocalizableStrings.Authentication_TwoFactorNotConfigured, innerException)
    {
        
    }
}
