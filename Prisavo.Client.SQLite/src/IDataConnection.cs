/*
 * Lets a provider hand out a connection without fixing its type.
 */
namespace Prisavo.Client.SQLite;

public interface IDataConnection
{
    public TConnection GetConnection<TConnection>();
}
