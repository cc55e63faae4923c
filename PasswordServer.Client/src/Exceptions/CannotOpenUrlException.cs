/*
 * A PPassException whose message is the localized invalid-URL text with the URL formatted in, plus
 * an optional cause.
 */
using System;
using PasswordServer.Client.Resources;

namespace PasswordServer.Client.Exceptions;

public class CannotOpenUrlException : PPassException
{
    public CannotOpenUrlException(string url, Exception innerException = null) 
        : base(string.Format(LocalizableStrings.ExternalLink_InvalidUrlMessage, url), innerException)
    {
    }
}
