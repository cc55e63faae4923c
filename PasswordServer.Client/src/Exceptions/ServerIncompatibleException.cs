/*
 * Reports an incompatible server, taking only a caller-supplied message and no inner exception.
 */
namespace PasswordServer.Client.Exceptions;

public class ServerIncompatibleException : PPassException
{
	public ServerIncompatibleException(string message) : base(message) {}
}
