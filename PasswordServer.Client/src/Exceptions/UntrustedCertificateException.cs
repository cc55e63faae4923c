/*
 * Derives straight from Exception, not PPassException; DataAccessBase.HandleApiException throws
 * it.
 */
namespace PasswordServer.Client.Exceptions;

public class UntrustedCertificateException : Exception
{
	public UntrustedCertificateException(string message)
		: base(message)
	{
	}
}
