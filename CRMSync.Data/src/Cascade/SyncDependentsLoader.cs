using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.Entidades.sincronizador;
using CRMSync.Common.Reflections;
using CRMSync.Common.Repository;
using Microsoft.Extensions.DependencyInjection;

namespace CRMSync.Data.Cascade
{
    /// <summary>
    /// Before an upload, fills the [SyncDependent] collections of the records to send with their
    /// stored children (recursively), so each record travels with them.
    /// </summary>
    public class SyncDependentsLoader
    {
        private readonly IServiceProvider serviceProvider;

        public SyncDependentsLoader(IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
        }

        /// <summary>
        /// Returns every child loaded, so the caller does not send them again on their own.
        /// </summary>
        public Task<IEnumerable<SyncEntity>> Load(IEnumerable<SyncEntity> entities)
        {
            var loaded = new List<SyncEntity>();
            foreach (var entity in entities)
                LoadEntity(entity, loaded, new HashSet<SyncEntity>());
            return Task.FromResult<IEnumerable<SyncEntity>>(loaded);
        }

        private void LoadEntity(SyncEntity entity, List<SyncEntity> loaded, HashSet<SyncEntity> visited)
        {
            if (!visited.Add(entity))
                return;

            foreach (var (property, childType) in CascadeProcessor.DependentCollections(entity.GetType()))
            {
                var foreignKey = EntityUtils.GetForeignKeyIdFieldNameOnCollectionProperty(entity.GetType(), property);
                if (foreignKey == null)
                    continue;

                var repository = GetRepository(childType);
                var filter = new Dictionary<string, object> { { foreignKey, entity.IdSync } };
                var children = ((IEnumerable)repository.Invoke("Get", filter)).Cast<SyncEntity>().ToList();

                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(childType));
                foreach (var child in children)
                {
                    list.Add(child);
                    loaded.Add(child);
                    LoadEntity(child, loaded, visited);
                }

                if (property.PropertyType.IsAssignableFrom(list.GetType()))
                    property.SetValue(entity, list);
            }
        }

        private object GetRepository(Type entityType)
        {
            var factory = serviceProvider.GetRequiredService<ISynchronizationRepositoryFactory>();
            return typeof(ISynchronizationRepositoryFactory).GetMethod(nameof(ISynchronizationRepositoryFactory.GetRepository))
                .MakeGenericMethod(entityType)
                .Invoke(factory, null);
        }
    }
}
