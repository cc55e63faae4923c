/*
 * Thrown by data access that has no offline answer; the message defaults to localized text.
 */
using PasswordServer.Client.Resources;

namespace PasswordServer.Client.Exceptions;

public class OfflineAccessException : PPassException
{
	public OfflineAccessException(string message = null)
		: base(message ?? LocalizableStrings.OfflineAccessException_DefaultMessage, null)
	{

	}
}
