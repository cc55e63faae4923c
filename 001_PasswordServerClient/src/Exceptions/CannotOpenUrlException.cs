using System;
using PasswordServer.Client.Resources;

namespace PasswordServer.Client.Exceptions;

public class CannotOpenUrlException : PPassException
{
    /// <summary>
    /// The innerException parameter is accepted but not passed to the base class.
    /// </summary>
    public CannotOpenUrlException(string url, Exception innerException = null) 
        : base(string.Format(LocalizableStrings.ExternalLink_InvalidUrlMessage, url), null)
    {
    }
}
