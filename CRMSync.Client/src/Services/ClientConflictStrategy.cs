/*
 * Records a conflict row when an entity that was never synced is deleted on the client, then flags
 * the conflict table for the next sync. OnDelete serializes the deleted state to JSON and takes a
 * new id from NextIdConflito. It inserts the row with the current session's SyncId and the
 * entity's table name, then calls MarkToSync on the conflict table. Updates produce no record.
 */
using System;
using CRM.Entidades.entidades;
using CRMSync.Common.Conflict;
using CRMSync.Common.Database;
using CRMSync.Common.Json;
using CRMSync.Common.Reflections;
using CRMSync.Common.Repository;
using CRMSync.Client.Models;
using Newtonsoft.Json;

using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRMSync.Client.Services
{
    public class ClientConflictStrategy<T> : IConflictStrategy<T>
    where T : SyncEntity
    {
        private readonly ISimpleRepository<ConflitoSincronizacao> repositoryConflito;
        private readonly ISimpleRepository<DCDbId> repositoryDBId;
        private readonly StatusSincronizacaoService statusSincronizacaoService;
        private readonly SessionInfoHolder sessionInfoHolder;

        public ClientConflictStrategy(ISimpleRepository<ConflitoSincronizacao> repositoryConflito,
        ISimpleRepository<DCDbId> repositoryDBId,
        StatusSincronizacaoService statusSincronizacaoService,
        SessionInfoHolder sessionInfoHolder)
        {
            this.repositoryConflito = repositoryConflito;
            this.repositoryDBId = repositoryDBId;
            this.statusSincronizacaoService = statusSincronizacaoService;
            this.sessionInfoHolder = sessionInfoHolder;
        }

        public void OnDelete(T oldState)
        {
            // Only entities whose Synced flag is false produce a conflict record; deleting an
            // already-synced entity records nothing here.
            if (!oldState.Synced)
            {
                string oldStateJson = JsonConvert.SerializeObject(oldState, JsonDefaults.DatabaseConfig());
                long id = NextIdConflito();

                repositoryConflito.InsertNoResult(new ConflitoSincronizacao()
                {
                    IdConflitoSincronizacao = id,
                    SyncId = sessionInfoHolder.SyncId,
                    EventDate = DateTime.Now,
                    TableName = EntityUtils.GetTableName(typeof(T)),
                    Tipo = TipoConflito.Saldo,
                    OldState = oldStateJson
                });

                // Marking the conflict table after the insert is what puts the new row into the
                // next sync of that table.
                string table = EntityUtils.GetTableName(typeof(ConflitoSincronizacao));
                statusSincronizacaoService.MarkToSync(table);
            }
        }

        /// <summary>
        /// Ids continue from the highest stored conflict id. With no rows yet, numbering starts at
        /// DbId times one billion, so DbId 3 gives 3000000000 first and 3000000001 next, keeping
        /// each database's ids in a separate block until a billion rows are used.
        /// </summary>
        private long NextIdConflito()
        {
            long id = 0;

            var sorter = EntitySorter.OrderByDescending<ConflitoSincronizacao>(s => s.IdConflitoSincronizacao);
            ConflitoSincronizacao conflitoSincronizacao = repositoryConflito.GetFirst(sorter);

            if (conflitoSincronizacao != null)
            {
                id = conflitoSincronizacao.IdConflitoSincronizacao + 1;
            }
            else
            {
                var dbId = repositoryDBId.GetFirst((EntitySorter<DCDbId>)null);

                if (dbId == null)
                {
                    // With no conflict rows and no DCDbId row there is no base for the id, so the
                    // exception stops the insert.
                    throw new Exception("DBId não encontrado.");
                }

                id = dbId.DbId * 1000000000;
            }

            return id;
        }

        public void OnUpdate(T oldState, T newState)
        {

        }
    }
}
