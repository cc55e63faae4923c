/*
 * Declares the storage contract that SqliteDatabase implements and supplies two reflection
 * helpers. InitializeModels prepares an entity graph before a write. It walks from the root
 * through one-to-one, one-to-many and many-to-many properties and fills ids and timestamps on each
 * model it meets. It carries a set of visited types down each branch so that the walk ends.
 */
using System.Collections;
using System.Linq.Expressions;
using System.Reflection;
using SQLiteNetExtensions.Attributes;

namespace Prisavo.Client.SQLite;

public abstract class DatabaseBase : IDatabase
{
    public abstract Task CloseConnectionAsync();
    public abstract Task VacuumAsync();
    public abstract Task<T> InsertAsync<T>(T entity, bool includeChildren = true);
    public abstract Task SaveAllAsync<T>(IEnumerable<T> entities) where T : DataModelBase;

    public abstract Task<bool> UpdateAsync<T>(T entity, bool includeChildren = true);

    public abstract Task SaveAsync<T>(T entity, bool includeChildren = true);
    public abstract Task DeleteAsync<T>(T entity);

    public abstract Task DeleteByIdAsync<T>(object id);
    public abstract Task DeleteAllAsync<T>(IEnumerable<T> entities);

    public abstract Task TruncateAsync<T>() where T : new();

    public abstract Task<IEnumerable<T>> ReadAsync<T>() where T : new();

    public abstract Task<IEnumerable<T>> ReadAsync<T>(Expression<Func<T, bool>> filter) where T : new();
    
    public abstract Task<T?> FirstOrDefaultAsync<T>() where T : new();

    public abstract Task<T?> FirstOrDefaultAsync<T>(Expression<Func<T, bool>> filter) where T : new();

    public abstract Task<IEnumerable<T>> ReadAsync<T>(string query, params object[] args) where T : new();

    public abstract Task<T?> ReadWithChildrenAsync<T>(Guid id) where T : new();

    public abstract Task<IEnumerable<T>> ReadAllWithChildrenAsync<T>(Expression<Func<T, bool>>? filter = default)
        where T : new();

    public abstract Task<T?> GetChildren<T>(T? entity);

    public abstract Task<IEnumerable<T>> GetAllChildren<T>(IEnumerable<T> entities);

    public abstract Task<TModel?> ReadAsync<TModel>(object id) where TModel : class, new();

    public abstract Task<IEnumerable<TModel>> QueryAsync<TModel>(string query, params object[] args) where TModel : new();

    public abstract Task<IEnumerable<T>> QueryScalarsAsync<T>(string query, params object[] args);
    
    /// <summary>
    /// Looks only at the public properties of the static type T, not the runtime type, and counts
    /// attributes declared on base members.
    /// </summary>
    protected List<PropertyInfo> GetPropertiesWithAttribute<T>(Type attributeType) =>
        typeof(T).GetProperties().Where(info => info.IsDefined(attributeType, inherit: true)).ToList();

    /// <summary>
    /// Entities that are not IDataModel, including null, are left untouched. Example of the
    /// visited-type set: a Person has a one-to-one Passport whose one-to-one Owner is a Person.
    /// Person is added first, so the Passport call receives {Person}, its Owner property is
    /// filtered out and the walk stops.
    /// </summary>
    protected void InitializeModels<T>(T entity, HashSet<Type>? ignoreTypes = null)
    {
        if (entity is not IDataModel model)
        {
            return;
        }

        // Holds the types already visited so that circular relations end, e.g. a parent whose
        // children point back to it; a many-to-many collection is compared by its element type.
        ignoreTypes ??= [];

        if (model.Id == Guid.Empty)
        {
            // Guid.Empty marks a model without a key; an existing Id is kept so that updates match
            // the stored row by primary key.
            model.Id = Guid.NewGuid();
        }
        
        // The created time is set on the first call only and the modified time on every call, so
        // saving an entity again moves only RecordModifiedAt.
        model.RecordCreatedAt ??= DateTimeOffset.Now; 
        model.RecordModifiedAt = DateTimeOffset.Now;
        
        // These Where queries are lazy and run in the loops below, after the entity's own type has
        // been added to the set, so a relation pointing to the entity's own type is never
        // followed.
        var manyPropertyInfos = entity?.GetType()
            .GetProperties()
            .Where(info => info.IsDefined(typeof(OneToManyAttribute), inherit: true) && !ignoreTypes.Contains(info.PropertyType)) ?? [];

        var oneToOnePropertyInfos = entity?.GetType()
            .GetProperties()
            .Where(info => info.IsDefined(typeof(OneToOneAttribute), inherit: true) && !ignoreTypes.Contains(info.PropertyType)) ?? [];
        
        // A many-to-many type is reduced to its element: an array through GetElementType, a
        // generic collection through its first type argument (List<Tag> gives Tag), otherwise the
        // property type itself.
        var manyToManyPropertyInfos = entity?.GetType()
            .GetProperties()
            .Where(info => info.IsDefined( typeof(ManyToManyAttribute), inherit: true) && !ignoreTypes.Contains(info.PropertyType.GetElementType() ?? info.PropertyType.GenericTypeArguments.FirstOrDefault() ?? info.PropertyType)) ?? [];


        //already visited the current type; each child gets its own copy, so every sibling of one
        //type gets its id
        ignoreTypes.Add(entity!.GetType());

        foreach (var childInfo in manyPropertyInfos.Concat(manyToManyPropertyInfos))
        {
            if (childInfo.GetValue(model) is not IEnumerable children)
            {
                continue;
            }

            foreach (var child in children)
            {
                InitializeModels(child, [.. ignoreTypes]);
            }
        }

        foreach (var childInfo in oneToOnePropertyInfos)
        {
            // A null one-to-one value needs no check here, since the recursive call returns at its
            // first test.
            InitializeModels(childInfo.GetValue(model), [.. ignoreTypes]);
        }
    }

}
