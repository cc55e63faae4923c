/*
 * Formats the provider name into the localized two-factor-required text and also keeps it in
 * Provider, so handlers can read it without parsing the message.
 */
using System;
using PasswordServer.Client.Resources;

namespace PasswordServer.Client.Exceptions;

public class TwoFactorRequiredException : PPassException
{
    public TwoFactorRequiredException(string provider, Exception innerException = null) 
        : base(string.Format(LocalizableStrings.Authentication_TwoFactorRequired, provider), innerException)
    {
        Provider = provider;
    }

    public string Provider { get; }
}
