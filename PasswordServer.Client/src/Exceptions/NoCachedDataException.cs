/*
 * Signals that no cached data is available; the parameterless constructor uses a localized default
 * message.
 */
using PasswordServer.Client.Resources;

namespace PasswordServer.Client.Exceptions;

public class NoCachedDataException : PPassException
{
    public NoCachedDataException() : base(LocalizableStrings.NoCachedDataException_DefaultMessage)
	{
	}

    public NoCachedDataException(string message) : base(message)
	{
	}
}
