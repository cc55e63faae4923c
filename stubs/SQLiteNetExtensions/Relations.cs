// Stands in for the SQLiteNetExtensions package (not served here): how a model's relation
// attributes map onto its columns, and the reads, writes and deletes that follow them.
using System.Collections;
using System.Reflection;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Extensions;

internal sealed class Relation
{
    public required PropertyInfo Property { get; init; }
    public required RelationshipAttribute Attribute { get; init; }
    public required Type TargetType { get; init; }
    public bool IsList { get; init; }

    /// <summary>The target's column that holds this record's key (one-to-many, inverse one-to-one).</summary>
    public PropertyInfo? InverseKey { get; init; }

    /// <summary>This record's column that holds the target's key (many-to-one, one-to-one).</summary>
    public PropertyInfo? OwnKey { get; init; }

    public bool Cascades(CascadeOperation operation) => (Attribute.CascadeOperations & operation) == operation;

    public static IEnumerable<Relation> Of(Type type)
    {
        foreach (var property in type.GetProperties())
        {
            var attribute = property.GetCustomAttribute<RelationshipAttribute>(true);
            // Many-to-many properties are skipped, so this stub neither reads nor writes them.
            // SQLite-Net Extensions itself handles them through their intermediate table.
            if (attribute is null or ManyToManyAttribute)
            {
                continue;
            }

            var isList = attribute is OneToManyAttribute;
            var target = isList
                ? property.PropertyType.GetGenericArguments().Single()
                : property.PropertyType;
            var ownKey = attribute is OneToManyAttribute ? null : KeyTo(type, target);
            var inverseKey = attribute is OneToManyAttribute || (attribute is OneToOneAttribute && ownKey is null)
                ? KeyTo(target, type)
                : null;

            yield return new Relation
            {
                Property = property, Attribute = attribute, TargetType = target, IsList = isList,
                OwnKey = ownKey, InverseKey = inverseKey
            };
        }
    }

    private static PropertyInfo? KeyTo(Type holder, Type target) =>
        holder.GetProperties().FirstOrDefault(p => p.GetCustomAttribute<ForeignKeyAttribute>(true)?.ForeignType == target);
}

internal static class RelationWalker
{
    private static object? KeyOf(SQLiteConnection connection, object entity) =>
        connection.GetMapping(entity.GetType()).PK?.GetValue(entity);

    private static IEnumerable<object> Items(object? value) =>
        value switch
        {
            null => [],
            IEnumerable list when value is not string => list.Cast<object>(),
            _ => [value]
        };

    /// <summary>Fills the relation properties from the database; recursive follows those that cascade reads.</summary>
    public static void GetChildren(SQLiteConnection connection, object entity, bool recursive)
    {
        foreach (var relation in Relation.Of(entity.GetType()))
        {
            var mapping = connection.GetMapping(relation.TargetType);
            List<object> found;
            if (relation.InverseKey is not null)
            {
                var column = mapping.FindColumnWithPropertyName(relation.InverseKey.Name).Name;
                found = connection.Query(mapping, $"SELECT * FROM \"{mapping.TableName}\" WHERE \"{column}\" = ?",
                    KeyOf(connection, entity));
            }
            else if (relation.OwnKey?.GetValue(entity) is { } key)
            {
                found = connection.Find(key, mapping) is { } one ? [one] : [];
            }
            else
            {
                found = [];
            }

            if (recursive && relation.Cascades(CascadeOperation.CascadeRead))
            {
                found.ForEach(child => GetChildren(connection, child, true));
            }

            if (relation.IsList)
            {
                var list = (IList)Activator.CreateInstance(relation.Property.PropertyType)!;
                found.ForEach(child => list.Add(child));
                relation.Property.SetValue(entity, list);
            }
            else
            {
                relation.Property.SetValue(entity, found.FirstOrDefault());
            }
        }
    }

    /// <summary>
    /// Writes the record and sets the foreign keys of its relations; with cascade, related records are
    /// written too (recursive: their relations as well), otherwise rows already there get their keys updated.
    /// </summary>
    public static void Write(SQLiteConnection connection, object entity, bool cascade, bool recursive)
    {
        var relations = Relation.Of(entity.GetType()).ToList();
        foreach (var relation in relations.Where(r => r.OwnKey is not null))
        {
            if (relation.Property.GetValue(entity) is not { } target)
            {
                continue;
            }

            if (cascade && relation.Cascades(CascadeOperation.CascadeInsert))
            {
                Write(connection, target, recursive, recursive);
            }

            relation.OwnKey!.SetValue(entity, KeyOf(connection, target));
        }

        if (cascade)
        {
            connection.InsertOrReplace(entity);
        }
        else
        {
            connection.Update(entity);
        }

        var key = KeyOf(connection, entity);
        foreach (var relation in relations.Where(r => r.InverseKey is not null))
        {
            foreach (var child in Items(relation.Property.GetValue(entity)))
            {
                relation.InverseKey!.SetValue(child, key);
                if (cascade && relation.Cascades(CascadeOperation.CascadeInsert))
                {
                    Write(connection, child, recursive, recursive);
                }
                else
                {
                    connection.Update(child);
                }
            }
        }
    }

    /// <summary>Deletes the record; recursive first deletes the related records it holds whose relation cascades deletes.</summary>
    public static void Delete(SQLiteConnection connection, object entity, bool recursive)
    {
        if (recursive)
        {
            foreach (var relation in Relation.Of(entity.GetType()).Where(r => r.Cascades(CascadeOperation.CascadeDelete)))
            {
                foreach (var child in Items(relation.Property.GetValue(entity)).ToList())
                {
                    Delete(connection, child, true);
                }
            }
        }

        connection.Delete(entity);
    }
}
