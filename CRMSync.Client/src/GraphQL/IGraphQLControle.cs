/*
 * Declares the server control operations used during synchronization. They cover id range and
 * database id lookup, session start and finish, log and table status, and paged deleted-record
 * queries by deletion kind. They also cover batched insert, update and delete sends, per-table
 * confirmation of saved or removed records, untyped record lookups by Type, and configuration
 * lookup by key.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.Entidades.sincronizador;
using CRMSync.Client.Models;
using CRM.Entidades.entidades;
using CRMSync.Common.Models;

namespace CRMSync.Client.GraphQL
{
    public interface IGraphQLControle : IDisposable
    {
        Task<FaixaId> GetFaixaId();

        Task<DbId> GetDbId();

        Task<DCLogstate> GetLogState(long sessionId);

        Task<IEnumerable<DCTableName>> GetTableNames();

        Task<DCLogstateTable> GetStatusTabela(long idTable);

        Task<IEnumerable<DCLogstateTable>> GetStatusTabelas();

        Task<IEnumerable<DeletedRecord>> GetDeletedRecords(string tableName, TipoExclusao tipoExclusao, DateTime from, int limit, int offset);

        Task<IEnumerable<DeletedRecord>> GetDeletedRecordsComplete(TipoExclusao tipoExclusao, DateTime from, int limit, int offset);

        /// <summary>
        /// Takes the database and user ids with host details and a numeric sync type, and returns a
        /// long.
        /// </summary>
        Task<long> IniciarSessao(long dbId, long idUsuario, HostInfo hostInfo, int tipoSincronizacao);

        Task FinalizarSessao(FinalizaSessaoInfo processData);

        /// <summary>
        /// Only the insert batch takes a progress callback with two counters; updates and deletes
        /// take just the records.
        /// </summary>
        Task<IEnumerable<CreateOperationResult>> EnviarInserts(IEnumerable<SyncEntity> records, Action<CallbackInfo> callbackProgress, int progressao, int total);

        Task<IEnumerable<OperationResult>> EnviarUpdates(IEnumerable<SyncEntity> records);

        Task EnviarDeletes(IEnumerable<DeletedRecord> records);

        Task<object> FindRecord(Type type, long id);

        /// <summary>
        /// Returns results grouped per requested Type as untyped objects, paged by offset and limit
        /// from the given date.
        /// </summary>
        Task<IDictionary<Type, IEnumerable<object>>> FindRecords(IEnumerable<Type> types, DateTime from, int offset, int limit);

        Task ConfirmarGravacaoRegistro(long idTable, IEnumerable<SyncEntity> records);

        Task ConfirmarRemocaoRegistro(long idTable, IEnumerable<DeletedRecord> records);

        Task<Configuracao> GetConfiguracaoByChave(string chave);
    }
}
