/*
 * A ReAuthenticationRequiredException subtype whose message defaults to the localized
 * restricted-app sign-in text, so re-authentication handlers also catch it.
 */
namespace PasswordServer.Client.Exceptions;

/// <summary>
/// App restricted exception.
/// </summary>
public class AppRestrictedException : ReAuthenticationRequiredException
{
	public AppRestrictedException(string message = null, Exception innerException = null) : base(message ?? Resources.LocalizableStrings.SignIn_RestrictedApp, innerException) { }
}
