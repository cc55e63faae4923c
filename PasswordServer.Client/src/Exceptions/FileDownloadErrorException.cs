/*
 * Always carries the localized attachment download error text; only the inner exception varies.
 */
using PasswordServer.Client.Resources;

namespace PasswordServer.Client.Exceptions;

public class FileDownloadErrorException : PPassException
{
    public FileDownloadErrorException(Exception innerException = null) : base(LocalizableStrings.AttachmentsList_DownloadError, innerException) { }
}
