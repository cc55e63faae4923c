/*
 * Returns the trimmed text between the first and second colons of the first line, so "Version:
 * 7.2\n..." gives "7.2".
 */
namespace PasswordServer.Client.Extensions;

public static class StringExtensions
{
	public static string ParseServerVersion(this string text)
	{
		var split = text.Split('\n');
		var versionEntry = split.First();
		return versionEntry.Split(':')[1].Trim();
	}
}
