// Stands in for the SQLiteNetExtensions package (not served here): the relation attributes that
// Prisavo.Client.SQLite and the app's data models use, read by the extension methods beside this file.
using SQLite;

namespace SQLiteNetExtensions.Attributes;

/// <summary>
/// Which operations follow a relation to the related records.
/// </summary>
[Flags]
public enum CascadeOperation
{
    None = 0,
    CascadeRead = 1,
    CascadeInsert = 2,
    CascadeDelete = 4,
    All = CascadeRead | CascadeInsert | CascadeDelete
}

/// <summary>
/// Marks the column that holds the key of a record of <see cref="ForeignType"/>; it is indexed.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class ForeignKeyAttribute(Type foreignType) : IndexedAttribute
{
    public Type ForeignType { get; } = foreignType;
}

/// <summary>
/// A property that holds related records rather than a column, so sqlite-net leaves it out of the table.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public abstract class RelationshipAttribute : IgnoreAttribute
{
    public CascadeOperation CascadeOperations { get; set; }
}

/// <summary>The related records hold this record's key in their foreign key.</summary>
public class OneToManyAttribute : RelationshipAttribute;

/// <summary>This record holds the related record's key in its own foreign key.</summary>
public class ManyToOneAttribute(string? inverseProperty = null) : RelationshipAttribute
{
    public string? InverseProperty { get; } = inverseProperty;
}

/// <summary>One related record: the key is kept on whichever side declares a foreign key to the other.</summary>
public class OneToOneAttribute : RelationshipAttribute;

/// <summary>Records related through an intermediate table; no model here declares one, so it is not walked.</summary>
public class ManyToManyAttribute(Type? intermediateType = null) : RelationshipAttribute
{
    public Type? IntermediateType { get; } = intermediateType;
}
