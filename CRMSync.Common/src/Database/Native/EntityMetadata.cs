using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Reflection;
using CRM.Entidades.sincronizador;
using CRMSync.Common.Reflections;

namespace CRMSync.Common.Database.Native
{
    /// <summary>
    /// Table, key and columns of an entity as the native SQL uses them. Columns maps each column
    /// name to its property name; the properties that are columns are the public read/write
    /// scalar ones (byte[] included) that are not [NotMapped] (unless [SqliteColumn]).
    /// </summary>
    public class EntityMetadata<TEntity> where TEntity : class
    {
        public EntityMetadata()
        {
            var type = typeof(TEntity);
            TableName = EntityUtils.GetTableName(type);

            var columns = new Dictionary<string, string>();
            var columnsNotByteArray = new Dictionary<string, string>();

            foreach (PropertyInfo property in TypeUtils.GetProperties(type))
            {
                if (!IsColumn(property))
                    continue;

                var column = EntityUtils.GetColumnName(property);
                columns[column] = property.Name;
                if (!TypeUtils.IsByteArray(property.PropertyType))
                    columnsNotByteArray[column] = property.Name;
            }

            Columns = columns;
            ColumnsNotByteArray = columnsNotByteArray;

            var key = EntityUtils.GetKeyProperty(type);
            KeyField = key?.Name;
            KeyColumn = key == null ? null : EntityUtils.GetColumnName(key);
        }

        public string TableName { get; }

        /// <summary>
        /// Property name of the key, e.g. "IdPosse".
        /// </summary>
        public string KeyField { get; }

        /// <summary>
        /// Column of the key, e.g. "idposse".
        /// </summary>
        public string KeyColumn { get; }

        public IDictionary<string, string> Columns { get; }

        public IDictionary<string, string> ColumnsNotByteArray { get; }

        public string GetColumnOfProperty(string propertyName)
        {
            return Columns.FirstOrDefault(c => c.Value == propertyName).Key;
        }

        private static bool IsColumn(PropertyInfo property)
        {
            if (!property.CanRead || !property.CanWrite || property.GetSetMethod() == null)
                return false;
            if (property.GetIndexParameters().Length > 0)
                return false;
            if (property.GetCustomAttribute<NotMappedAttribute>() != null && property.GetCustomAttribute<SqliteColumnAttribute>() == null)
                return false;
            if (property.GetCustomAttribute<SyncDependentAttribute>() != null)
                return false;
            return TypeUtils.IsValueType(property.PropertyType) || TypeUtils.IsByteArray(property.PropertyType);
        }
    }
}
