/*
 * Signals that no password exists for an id; the Guid constructor formats the id into a localized
 * message template.
 */
using System;

using PasswordServer.Client.Resources;

namespace PasswordServer.Client.Exceptions;

public class NoPasswordFoundException : PPassException
{
    public NoPasswordFoundException(Guid id) : base(string.Format(LocalizableStrings.NoPasswordFoundException_DefaultMessge, id))
	{
	}

    public NoPasswordFoundException(string message) : base(message)
	{
	}
}
