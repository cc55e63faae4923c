/*
 * Immutable name and value pair, compared by value as a record.
 */
namespace PasswordServer.Client.ViewModels;

public record CustomField(string Name, string Value);
