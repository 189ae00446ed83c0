using System;
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Reflection;

namespace CRM.Entidades.sincronizador
{
    /// <summary>
    /// Base of every entity that the sync client sends to and receives from the server. Holds the
    /// sync columns every synced table carries (created_at, updated_at, versionsync,
    /// synchronization_key, synced); IdSync reads and writes the entity's own [Key] property. In
    /// the client's database the dates default to now and the version and synced flag to 0, so
    /// the app's own INSERTs, which name only the table's columns, need not fill them.
    /// </summary>
    public abstract class SyncEntity : IEntity, ISQLiteEntity
    {
        private static readonly ConcurrentDictionary<Type, PropertyInfo> keyProperties = new ConcurrentDictionary<Type, PropertyInfo>();

        [Column("created_at")]
        [SqliteDefault("datetime('now','localtime')")]
        public DateTime CreatedAt { get; set; }

        [Column("updated_at")]
        [SqliteDefault("datetime('now','localtime')")]
        public DateTime UpdatedAt { get; set; }

        [Column("versionsync")]
        [SqliteDefault("0")]
        public int Version { get; set; }

        [Column("synchronization_key")]
        public Guid? SynchronizationKey { get; set; }

        [Column("synced")]
        [SqliteDefault("0")]
        public bool Synced { get; set; }

        /// <summary>
        /// The value of the entity's primary key (the property marked [Key]), e.g. IdPosse of Posse.
        /// </summary>
        [NotMapped]
        public long? IdSync
        {
            get
            {
                var value = GetKeyProperty(GetType()).GetValue(this);
                return value == null ? (long?)null : Convert.ToInt64(value);
            }
            set
            {
                var property = GetKeyProperty(GetType());
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                property.SetValue(this, value == null ? null : Convert.ChangeType(value.Value, type));
            }
        }

        private static PropertyInfo GetKeyProperty(Type entityType)
        {
            return keyProperties.GetOrAdd(entityType, type =>
            {
                foreach (var property in type.GetProperties())
                {
                    if (property.GetCustomAttribute<KeyAttribute>() != null)
                        return property;
                }
                throw new InvalidOperationException($"Entidade {type.Name} sem propriedade [Key].");
            });
        }
    }
}
