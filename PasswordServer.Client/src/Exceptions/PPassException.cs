/*
 * Common base of these client exceptions; the inner exception defaults to null when omitted.
 */
using System;

namespace PasswordServer.Client.Exceptions;

public class PPassException : Exception
{
	public PPassException(string message, Exception? innerException = null) : base(message, innerException) {}
}
