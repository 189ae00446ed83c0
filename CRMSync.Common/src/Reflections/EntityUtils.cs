using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Reflection;
using CRM.Entidades.sincronizador;

namespace CRMSync.Common.Reflections
{
    /// <summary>
    /// Entity metadata read from the entity classes: table and column names, keys, foreign keys,
    /// sync dependents and which entities the sync moves.
    /// </summary>
    public static class EntityUtils
    {
        /// <summary>
        /// Table name in lower case: [Table] name, else the class name. Posse with [Table("POSSE")]
        /// gives "posse".
        /// </summary>
        public static string GetTableName(this Type entityType)
        {
            var table = entityType.GetCustomAttribute<TableAttribute>(true);
            return (table?.Name ?? entityType.Name).ToLower();
        }

        /// <summary>
        /// Column name in lower case: [Column] name, else the property name.
        /// </summary>
        public static string GetColumnName(PropertyInfo property)
        {
            var column = property.GetCustomAttribute<ColumnAttribute>(true);
            return (column?.Name ?? property.Name).ToLower();
        }

        public static PropertyInfo GetKeyProperty(Type entityType)
        {
            return TypeUtils.GetProperties(entityType).FirstOrDefault(p => p.GetCustomAttribute<KeyAttribute>() != null);
        }

        /// <summary>
        /// Column the server's user filters select by: the key column of the table.
        /// </summary>
        public static string GetFilterKeyColumnName(Type entityType)
        {
            var key = GetKeyProperty(entityType);
            return key == null ? null : GetColumnName(key);
        }

        public static object GetPrimaryKeyValue(object entity)
        {
            return GetKeyProperty(entity.GetType())?.GetValue(entity);
        }

        public static bool IsEntity(object value)
        {
            return value is IEntity || value is ISQLiteEntity;
        }

        public static bool IsSQLiteEntity(Type type)
        {
            return typeof(ISQLiteEntity).IsAssignableFrom(type);
        }

        public static bool IsSyncEntity(Type type)
        {
            return typeof(SyncEntity).IsAssignableFrom(type);
        }

        /// <summary>
        /// True for collections of sync entities, e.g. List&lt;PosseLote&gt;.
        /// </summary>
        public static bool IsUnderlyingSyncEntity(Type type)
        {
            if (!TypeUtils.IsEnumerableType(type))
                return false;
            var elementType = ReflectionUtils.GetCollectioElementType(type);
            return elementType != null && IsSyncEntity(elementType);
        }

        public static bool IsSyncDependent(PropertyInfo property)
        {
            return property.GetCustomAttribute<SyncDependentAttribute>() != null;
        }

        /// <summary>
        /// Sync entities are downloaded from the server; the control tables are not.
        /// </summary>
        public static bool IsDownloadEntity(this Type entityType)
        {
            return IsSyncEntity(entityType) && !entityType.IsAbstract;
        }

        /// <summary>
        /// Sync entities are sent to the server; the control tables are not.
        /// </summary>
        public static bool IsUploadEntity(this Type entityType)
        {
            return IsSyncEntity(entityType) && !entityType.IsAbstract;
        }

        /// <summary>
        /// Same rule for a table name, e.g. the table of a DeletedRecord.
        /// </summary>
        public static bool IsUploadEntity(this string tableName)
        {
            var type = GetEntities("sqlite").FirstOrDefault(t => string.Equals(GetTableName(t), tableName, StringComparison.InvariantCultureIgnoreCase));
            return type != null && IsUploadEntity(type);
        }

        /// <summary>
        /// Entity classes of the entity library: IEntity ones for "postgre" (the server model),
        /// ISQLiteEntity ones for "sqlite" (the client database).
        /// </summary>
        public static IEnumerable<Type> GetEntities(string provider)
        {
            Type marker = provider == "postgre" ? typeof(IEntity) : typeof(ISQLiteEntity);
            return typeof(SyncEntity).Assembly.GetTypes()
                .Where(t => t.IsClass && !t.IsAbstract && !string.IsNullOrEmpty(t.Namespace) && marker.IsAssignableFrom(t))
                .OrderBy(t => t.Name)
                .ToList();
        }

        /// <summary>
        /// Names of the byte[] properties of the record's type (files sent apart from the row).
        /// </summary>
        public static List<string> GetTableByteFields(object record)
        {
            return TypeUtils.GetByteArrayFields(record.GetType()).Select(p => p.Name).ToList();
        }

        /// <summary>
        /// Name and value of each byte[] property of the entity.
        /// </summary>
        public static IEnumerable<(string fieldName, byte[] byteArray)> GetByteArrayFields(this SyncEntity entity)
        {
            return TypeUtils.GetByteArrayFields(entity.GetType())
                .Select(p => (p.Name, (byte[])p.GetValue(entity)))
                .ToList();
        }

        public static void UpdateProperty(object entity, string propertyName, object value)
        {
            entity.GetType().GetProperty(propertyName).SetValue(entity, value);
        }

        /// <summary>
        /// Navigation properties that lead to other sync entities: sync dependent collections and
        /// references to sync entities, grouped by the related type.
        /// </summary>
        public static Dictionary<Type, List<PropertyInfo>> GetReferencesSincronizaveis(object entity)
        {
            var result = new Dictionary<Type, List<PropertyInfo>>();
            foreach (var property in TypeUtils.GetProperties(entity.GetType()))
            {
                Type related = null;
                if (IsSyncDependent(property) && IsUnderlyingSyncEntity(property.PropertyType))
                    related = ReflectionUtils.GetCollectioElementType(property.PropertyType);
                else if (IsSyncEntity(property.PropertyType))
                    related = property.PropertyType;

                if (related == null)
                    continue;

                if (!result.TryGetValue(related, out var list))
                    result[related] = list = new List<PropertyInfo>();
                list.Add(property);
            }
            return result;
        }

        /// <summary>
        /// On the element type of a collection of parentType, the foreign key property that points
        /// to the parent: the property a [ForeignKey] names on a navigation to the parent, or the
        /// property holding a [ForeignKey] that names such a navigation.
        /// </summary>
        public static PropertyInfo GetForeignKeyIdFieldForeignKeyAttributeOnCollectionProperty(Type parentType, PropertyInfo collectionProperty)
        {
            var childType = ReflectionUtils.GetCollectioElementType(collectionProperty.PropertyType);
            return childType == null ? null : FindForeignKeyProperty(childType, parentType);
        }

        /// <summary>
        /// On sourceType, the foreign key property that points to referenceType.
        /// </summary>
        public static PropertyInfo GetForeignKeyIdFieldForeignKeyAttributeOnReferenceProperty(Type sourceType, Type referenceType)
        {
            return FindForeignKeyProperty(sourceType, referenceType);
        }

        public static string GetForeignKeyIdFieldNameOnCollectionProperty(Type parentType, PropertyInfo collectionProperty)
        {
            return GetForeignKeyIdFieldForeignKeyAttributeOnCollectionProperty(parentType, collectionProperty)?.Name;
        }

        /// <summary>
        /// For a reference navigation on entityType, the foreign key property it names with
        /// [ForeignKey], or the property whose [ForeignKey] names the navigation.
        /// </summary>
        public static string GetForeignKeyIdFieldNameOnReferenceProperty(Type entityType, PropertyInfo referenceProperty)
        {
            var attribute = referenceProperty.GetCustomAttribute<ForeignKeyAttribute>();
            if (attribute != null && entityType.GetProperty(attribute.Name) != null)
                return attribute.Name;

            var holder = TypeUtils.GetProperties(entityType)
                .FirstOrDefault(p => p.GetCustomAttribute<ForeignKeyAttribute>()?.Name == referenceProperty.Name);
            return holder?.Name;
        }

        private static PropertyInfo FindForeignKeyProperty(Type childType, Type principalType)
        {
            var properties = TypeUtils.GetProperties(childType);

            foreach (var navigation in properties.Where(p => p.PropertyType == principalType))
            {
                var attribute = navigation.GetCustomAttribute<ForeignKeyAttribute>();
                if (attribute != null)
                {
                    var foreignKey = childType.GetProperty(attribute.Name);
                    if (foreignKey != null)
                        return foreignKey;
                }

                var holder = properties.FirstOrDefault(p => p.GetCustomAttribute<ForeignKeyAttribute>()?.Name == navigation.Name);
                if (holder != null)
                    return holder;
            }

            return null;
        }
    }
}
