/*
 * Carries a cascade delete from a parent entity to the TEntity rows linked to it through one
 * property. DoCascade writes the changes: a synced row with a nullable link is detached by
 * clearing its foreign key. Any other row goes to the conflict strategy, has its own children
 * cascaded through the cascade processor, and is then deleted. DoGetCascade walks the same rows
 * without deleting them and returns the deleted records gathered from each row's children. The
 * visited set is passed unchanged to every nested call, so all levels of one cascade share it.
 */
using CRM.Entidades;
using CRM.Entidades.entidades;
using CRM.Entidades.sincronizador;
using CRMSync.Common;
using CRMSync.Common.Conflict;
using CRMSync.Common.Database;
using CRMSync.Common.Repository;
using CRMSync.Common.Reflections;
using CRMSync.Common.Utils;
using CRMSync.Data.Database;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CRMSync.Data.Cascade
{
    public class CascadeDeleteCollectionProcessor<TEntity> : CascadeCollectionProcessor<TEntity> where TEntity : SyncEntity
    {
        private readonly ILogger logger;

        public CascadeDeleteCollectionProcessor(SyncEntity parentEntity, PropertyInfo propertyInfo, IServiceProvider serviceProvider)
            : base(parentEntity, propertyInfo, serviceProvider)
        {
            logger = serviceProvider.GetService<ILogger<CascadeDeleteCollectionProcessor<TEntity>>>();
        }

        /// <summary>
        /// foreignKeyReferenceName names the property on TEntity that is cleared when the link is
        /// nullable. isNullableForeignKeyReference decides between clearing that link and deleting
        /// the row.
        /// </summary>
        public void DoCascade(HashSet<SyncEntity> visited, string foreignKeyReferenceName, bool isNullableForeignKeyReference)
        {
            var entityTableName = EntityUtils.GetTableName(typeof(TEntity));

            IEnumerable<TEntity> dbElements = GetDatabaseRelationElements(propertyInfo);

            if (!dbElements.IsNullOrEmpty())
            {
                var totalElements = dbElements.Count();

                logger.LogInformation($"Deletando {totalElements} registros de {entityTableName} em cascata...");

                var repository = GetRepository();

                foreach (TEntity dbElement in dbElements)
                {
                    // Only rows that are already synced are kept and detached; an unsynced row is
                    // deleted even when its link could be set to null.
                    if (isNullableForeignKeyReference && dbElement.Synced)
                    {
                        EntityUtils.UpdateProperty(dbElement, foreignKeyReferenceName, null);
                        repository.UpdateEntity(dbElement);
                    }
                    else
                    {
                        getConflictStrategy().OnDelete(dbElement);
                        // The row's children are cascaded before the row itself is deleted, so
                        // dependent rows are handled first.
                        GetCascadeProcessor().CascadeDelete(dbElement, null, visited);
                        repository.Delete(dbElement);
                    }
                }
            }
            else
            {
                logger.LogInformation($"Não há registros de {entityTableName} para deleção em cascata...");
            }
        }

        /// <summary>
        /// Only OnDelete is applied to each row here; the rows are not deleted, and they add to the
        /// result only through their children's records. With no linked rows it returns an empty
        /// sequence.
        /// </summary>
        public IEnumerable<DeletedRecord> DoGetCascade(HashSet<SyncEntity> visited)
        {
            IEnumerable<DeletedRecord> deletedRecords = Enumerable.Empty<DeletedRecord>();

            var entityTableName = EntityUtils.GetTableName(typeof(TEntity));

            IEnumerable<TEntity> dbElements = GetDatabaseRelationElements(propertyInfo);

            if (!dbElements.IsNullOrEmpty())
            {
                var totalElements = dbElements.Count();

                logger.LogInformation($"Deletando {totalElements} registros de {entityTableName} em cascata...");

                var repository = GetRepository();

                foreach (TEntity dbElement in dbElements)
                {
                    getConflictStrategy().OnDelete(dbElement);

                    var deletesFromChildren = GetCascadeProcessor().CascadeGetDelete(dbElement, visited);

                    // Concat builds the result lazily, so the children's sequences are read only
                    // when the caller enumerates it.
                    deletedRecords = deletedRecords.Concat(deletesFromChildren);
                }
            }

            return deletedRecords;
        }
    }
}
