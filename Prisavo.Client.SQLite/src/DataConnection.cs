/*
 * Wraps any connection object and returns it cast to the requested type.
 */
namespace Prisavo.Client.SQLite;

internal class DataConnection(object connection) : IDataConnection
{
    public TConnection GetConnection<TConnection>()
    {
        return (TConnection)connection;
    }
}
