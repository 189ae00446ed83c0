using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CRM.Entidades.entidades;
using CRMSync.Client.Models;
using Microsoft.Extensions.DependencyInjection;

namespace CRMSync.Client.Services
{
    /// <summary>
    /// The per-entity sync steps SincronizadorClientService calls by name on
    /// SincronizadorEntidadeClienteService&lt;T&gt; closed over a type known only at run time.
    /// </summary>
    public interface ISincronizadorEntidadeClienteService<T>
    {
        Task GetServerDataParaWorker(
            DCLogstateTable dcLogStateTable,
            ConcurrentDictionary<Type, WorkerData> syncWorkerData,
            IEnumerable<DCTableName> dcTableNames,
            IEnumerable<ControleSincronizacao> controlesSincronizacao,
            CancellationToken token = default,
            IServiceScope scope = null);

        void SaveDataParaWorker(
            ConcurrentDictionary<Type, WorkerData> syncWorkerData,
            CancellationToken token = default,
            Action<CallbackInfo> callbackProgress = null,
            int progressao = 0,
            int total = 0);

        Task GetDeleteLogico(IEnumerable<DCTableName> dcTableNames, IEnumerable<ControleSincronizacao> controlesSincronizacao, CancellationToken token = default);

        DCLogstateTable GetStatusTabela(long idTable);

        void DeleteAll();
    }
}
