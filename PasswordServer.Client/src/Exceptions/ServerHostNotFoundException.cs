/*
 * Reports that the server host was not found, optionally wrapping the exception that caused it.
 */
using System;

namespace PasswordServer.Client.Exceptions;

public class ServerHostNotFoundException : PPassException
{
	public ServerHostNotFoundException(string message, Exception? innerException = null) : base(message, innerException) {}
}
