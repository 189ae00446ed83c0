using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CRM.Entidades.entidades;
using CRM.Entidades.sincronizador;
using CRMSync.Common.Reflections;
using CRMSync.Common.Repository;
using Microsoft.Extensions.DependencyInjection;

namespace CRMSync.Data.Cascade
{
    /// <summary>
    /// Carries inserts, updates and deletes of a sync entity on to its [SyncDependent] children
    /// (the collections that travel with it), recursively.
    /// </summary>
    public class CascadeProcessor : ICascadeProcessor
    {
        private readonly IServiceProvider serviceProvider;

        public CascadeProcessor(IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
        }

        /// <summary>
        /// Inserts the children that came with a new entity from the server, marked as synced.
        /// </summary>
        public void CascadeInsert(SyncEntity newEntity)
        {
            foreach (var (property, childType) in DependentCollections(newEntity.GetType()))
            {
                var repository = GetRepository(childType);
                foreach (SyncEntity child in Children(newEntity, property))
                {
                    child.Synced = true;
                    repository.Invoke("InsertNoResult", child);
                    CascadeInsert(child);
                }
            }
        }

        public void CascadeUpdateSync(SyncEntity newEntity, Dictionary<string, List<string>> dict = null)
        {
            CascadeUpdate(newEntity, true, dict);
        }

        public void CascadeUpdate(SyncEntity newEntity, Dictionary<string, List<string>> dict = null)
        {
            CascadeUpdate(newEntity, false, dict);
        }

        /// <summary>
        /// Brings the stored children of an updated entity to the state that came with it: new
        /// children are inserted, changed ones (another UpdatedAt, or any with forceUpdate)
        /// updated, and stored children missing from the new state deleted. dict, when given,
        /// names per child table the children (ids) that are left as they are.
        /// </summary>
        public void CascadeUpdate(SyncEntity newEntity, bool forceUpdate, Dictionary<string, List<string>> dict = null)
        {
            foreach (var (property, childType) in DependentCollections(newEntity.GetType()))
            {
                var repository = GetRepository(childType);
                var children = Children(newEntity, property).Cast<SyncEntity>().ToList();
                var stored = StoredChildren(newEntity, property, repository);
                List<string> untouched = null;
                dict?.TryGetValue(EntityUtils.GetTableName(childType), out untouched);

                foreach (var child in children)
                {
                    if (untouched != null && untouched.Contains(child.IdSync?.ToString()))
                        continue;

                    child.Synced = true;
                    var local = stored.FirstOrDefault(s => s.IdSync == child.IdSync);
                    if (local == null)
                    {
                        repository.Invoke("InsertNoResult", child);
                        CascadeInsert(child);
                    }
                    else if (forceUpdate || !local.UpdatedAt.Equals(child.UpdatedAt))
                    {
                        repository.Invoke("UpdateNoResult", child);
                        CascadeUpdate(child, forceUpdate, dict);
                    }
                }

                foreach (var local in stored.Where(s => !children.Any(c => c.IdSync == s.IdSync)))
                {
                    if (untouched != null && untouched.Contains(local.IdSync?.ToString()))
                        continue;
                    CascadeDelete(local, null, new HashSet<SyncEntity>());
                    repository.Invoke("Delete", local);
                }
            }
        }

        /// <summary>
        /// Deletes (or unlinks, see CascadeDeleteCollectionProcessor) the stored children of an
        /// entity about to be deleted, deepest first. listNameEntities, when given, limits the
        /// cascade to those child tables.
        /// </summary>
        public void CascadeDelete(SyncEntity oldEntity, IEnumerable<string> listNameEntities, bool inHierarchicalOrder = false)
        {
            CascadeDelete(oldEntity, listNameEntities, new HashSet<SyncEntity>());
        }

        public void CascadeDelete(SyncEntity oldEntity, IEnumerable<string> listNameEntities, HashSet<SyncEntity> visited)
        {
            if (!visited.Add(oldEntity))
                return;

            var parentType = oldEntity.GetType();
            foreach (var (property, childType) in DependentCollections(parentType))
            {
                if (listNameEntities != null && !listNameEntities.Contains(EntityUtils.GetTableName(childType)))
                    continue;

                var foreignKey = EntityUtils.GetForeignKeyIdFieldForeignKeyAttributeOnCollectionProperty(parentType, property);
                if (foreignKey == null)
                    continue;
                bool nullable = !foreignKey.PropertyType.IsValueType || Nullable.GetUnderlyingType(foreignKey.PropertyType) != null;

                var processor = CreateDeleteProcessor(childType, oldEntity, property);
                processor.Invoke("DoCascade", visited, foreignKey.Name, nullable);
            }
        }

        public IEnumerable<DeletedRecord> CascadeGetDelete(SyncEntity oldEntity)
        {
            return CascadeGetDelete(oldEntity, new HashSet<SyncEntity>());
        }

        /// <summary>
        /// The deletions a delete of the entity would cause in its children, without deleting.
        /// </summary>
        public IEnumerable<DeletedRecord> CascadeGetDelete(SyncEntity oldEntity, HashSet<SyncEntity> visited)
        {
            if (!visited.Add(oldEntity))
                return Enumerable.Empty<DeletedRecord>();

            var result = new List<DeletedRecord>();
            foreach (var (property, childType) in DependentCollections(oldEntity.GetType()))
            {
                var processor = CreateDeleteProcessor(childType, oldEntity, property);
                var childDeletes = processor.Invoke<IEnumerable<DeletedRecord>>("DoGetCascade", visited);
                var children = StoredChildren(oldEntity, property, GetRepository(childType));
                result.AddRange(children.Where(c => c.SynchronizationKey.HasValue).Select(c => new DeletedRecord
                {
                    SynchronizationKey = c.SynchronizationKey.Value,
                    TableName = EntityUtils.GetTableName(childType),
                    DeletedAt = DateTime.Now
                }));
                result.AddRange(childDeletes);
            }
            return result;
        }

        private object CreateDeleteProcessor(Type childType, SyncEntity parent, PropertyInfo property)
        {
            var processorType = typeof(CascadeDeleteCollectionProcessor<>).MakeGenericType(childType);
            return Activator.CreateInstance(processorType, parent, property, serviceProvider);
        }

        private object GetRepository(Type entityType)
        {
            var factory = serviceProvider.GetRequiredService<ISynchronizationRepositoryFactory>();
            return typeof(ISynchronizationRepositoryFactory).GetMethod(nameof(ISynchronizationRepositoryFactory.GetRepository))
                .MakeGenericMethod(entityType)
                .Invoke(factory, null);
        }

        private static List<SyncEntity> StoredChildren(SyncEntity parent, PropertyInfo property, object repository)
        {
            var foreignKey = EntityUtils.GetForeignKeyIdFieldNameOnCollectionProperty(parent.GetType(), property);
            if (foreignKey == null)
                return new List<SyncEntity>();
            var filter = new Dictionary<string, object> { { foreignKey, parent.IdSync } };
            return ((IEnumerable)repository.Invoke("Get", filter)).Cast<SyncEntity>().ToList();
        }

        private static IEnumerable Children(SyncEntity entity, PropertyInfo property)
        {
            return (property.GetValue(entity) as IEnumerable) ?? Enumerable.Empty<object>();
        }

        internal static IEnumerable<(PropertyInfo, Type)> DependentCollections(Type entityType)
        {
            foreach (var property in TypeUtils.GetProperties(entityType))
            {
                if (EntityUtils.IsSyncDependent(property) && EntityUtils.IsUnderlyingSyncEntity(property.PropertyType))
                    yield return (property, ReflectionUtils.GetCollectioElementType(property.PropertyType));
            }
        }
    }
}
