/*
 * Base for processors that act on the rows linked to a parent entity through one navigation
 * property, with TEntity as the linked row type. It keeps the parent, the property and a service
 * provider. It resolves each helper (conflict strategy, repository, mapper, cascade processor)
 * from the provider on every call rather than holding it. Subclasses call
 * GetDatabaseRelationElements to load the rows whose foreign key holds the parent's IdSync, then
 * work on them through those helpers.
 */
using CRM.Entidades.sincronizador;
using CRMSync.Common.Conflict;
using CRMSync.Common.Database;
using CRMSync.Common.Repository;
using CRMSync.Common.Reflections;
using CRMSync.Common.Utils;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CRMSync.Data.Cascade
{
    public abstract class CascadeCollectionProcessor<TEntity> where TEntity : SyncEntity
    {
        protected readonly SyncEntity parentEntity;
        protected readonly PropertyInfo propertyInfo;
        protected readonly Type entityType;
        private readonly IServiceProvider serviceProvider;

        public CascadeCollectionProcessor(SyncEntity parentEntity, PropertyInfo propertyInfo, IServiceProvider serviceProvider)
        {
            this.parentEntity = parentEntity;
            this.propertyInfo = propertyInfo;
            this.serviceProvider = serviceProvider;

            // Stored so subclasses can use the TEntity type directly; the single-reference branch
            // below passes it to find the foreign key.
            this.entityType = typeof(TEntity);
        }

        protected IConflictStrategy<TEntity> getConflictStrategy()
        {
            return serviceProvider.GetService<IConflictStrategy<TEntity>>();
        }

        protected ISimpleRepository<TEntity> GetRepository()
        {
            var repositoryFactory = serviceProvider.GetService<ISynchronizationRepositoryFactory>();

            // Resolved through the factory on each call, so callers that use the repository inside
            // a loop fetch it once before the loop.
            return repositoryFactory.GetRepository<TEntity>();
        }

        protected ISyncMapper GetMapper()
        {
            return this.serviceProvider.GetService<ISyncMapper>();
        }

        protected ICascadeProcessor GetCascadeProcessor()
        {
            return this.serviceProvider.GetService<ICascadeProcessor>();
        }

        /// <summary>
        /// Uses the propertyInfo argument, which hides the field of the same name. For a collection
        /// property the foreign key name comes from the parent's type; for a single reference it
        /// comes from TEntity. Either way, the rows are filtered by that key being equal to the
        /// parent's IdSync.
        /// </summary>
        protected IEnumerable<TEntity> GetDatabaseRelationElements(PropertyInfo propertyInfo)
        {
            string foreignKeyName = string.Empty;
            Type referenceType = null;

            if (TypeUtils.IsEnumerableType(propertyInfo.PropertyType))
            {
                referenceType = ReflectionUtils.GetCollectioElementType(propertyInfo.PropertyType);

                foreignKeyName = EntityUtils.GetForeignKeyIdFieldNameOnCollectionProperty(parentEntity.GetType(), propertyInfo);
            }
            else
            {
                referenceType = propertyInfo.PropertyType; 
                
                foreignKeyName = EntityUtils.GetForeignKeyIdFieldNameOnReferenceProperty(entityType, propertyInfo);
            }

            // A blank key name means no link was found, so it throws instead of querying with an
            // empty column name.
            if(string.IsNullOrWhiteSpace(foreignKeyName))
            {
                throw new Exception($"Não foi encontrada referência para o tipo {parentEntity.GetType().Name} na entidade " + referenceType.Name);
            }

            var filterConditions = new Dictionary<string, object>
                                       {
                                           { foreignKeyName, parentEntity.IdSync}
                                       };

            // ToList runs the query once, so callers can count the result and then loop over it
            // without querying again.
            var dbElements = GetRepository()
                                    .Get(filterConditions)
                                    .ToList();


            return dbElements;
        }
    }
}
