// Stands in for the SQLiteNetExtensions package (not served here): the synchronous extension
// methods that Prisavo.Client.SQLite calls inside its transactions.
using SQLite;

namespace SQLiteNetExtensions.Extensions;

public static class WriteOperations
{
    /// <summary>Inserts or replaces the record and, following its cascading relations, its related records.</summary>
    public static void InsertOrReplaceWithChildren(this SQLiteConnection connection, object element, bool recursive = false) =>
        RelationWalker.Write(connection, element, true, recursive);

    /// <summary>Deletes the record; recursive also deletes the related records it holds that cascade deletes.</summary>
    public static void Delete(this SQLiteConnection connection, object element, bool recursive) =>
        RelationWalker.Delete(connection, element, recursive);
}
