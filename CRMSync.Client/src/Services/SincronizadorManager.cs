using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CRM.Entidades.entidades;
using CRMSync.Client.Enums;
using CRMSync.Client.Models;
using CRMSync.Common.Database.Native;
using CRMSync.Common.Reflections;
using CRMSync.Common.Repository;
using Drarator.Commom;
using Microsoft.Extensions.Logging;

namespace CRMSync.Client.Services
{
    /// <summary>
    /// Runs one sync session in order: table list, id range and session start; upload of local
    /// deletions and changes; download of the server's changes; the server's deletions (or, on a
    /// new database, the starting point of the deletion control); cleanup of tables the user no
    /// longer receives; session end. Any failure marks the session as failed.
    /// </summary>
    public class SincronizadorManager
    {
        public readonly SincronizadorControles sincronizadorControles;
        private readonly SincronizadorClientService sincronizadorClientService;
        private readonly ISqlContext sqlContext;
        private readonly ISimpleRepository<DCDbId> repositoryDCDbId;
        private readonly ISimpleRepository<DCTableName> repositoryDCTableName;
        private readonly ILogger<SincronizadorManager> logger;

        public SincronizadorManager(SincronizadorControles sincronizadorControles,
                                    SincronizadorClientService sincronizadorClientService,
                                    ISqlContext sqlContext,
                                    ISimpleRepository<DCDbId> repositoryDCDbId,
                                    ISimpleRepository<DCTableName> repositoryDCTableName,
                                    ILogger<SincronizadorManager> logger)
        {
            this.sincronizadorControles = sincronizadorControles;
            this.sincronizadorClientService = sincronizadorClientService;
            this.sqlContext = sqlContext;
            this.repositoryDCDbId = repositoryDCDbId;
            this.repositoryDCTableName = repositoryDCTableName;
            this.logger = logger;
        }

        /// <summary>
        /// Sends a message to the caller's progress callback. With a total, Progressao is the
        /// percentage done (3 of 12 gives 25).
        /// </summary>
        public static void MostrarFeedback(Action<CallbackInfo> callbackProgress, string mensagem, int? progressao = null, int? total = null, string mensagemExtra = null)
        {
            if (callbackProgress == null)
                return;

            double? percentual = null;
            if (progressao.HasValue && total.HasValue)
                percentual = total.Value > 0 ? Math.Min(100.0, progressao.Value * 100.0 / total.Value) : 100.0;

            callbackProgress(new CallbackInfo(mensagem, percentual, mensagemExtra));
        }

        public async Task Sincronizar(Action<CallbackInfo> callbackProgress, Action onPreSynchronization, Action onPostSynchronization, Action<Exception> onException, CancellationToken token = default)
        {
            using (var cancellationTokenSource = ObservableConnectionProvider.GetNewCancellationTokenSource(token))
            {
                var cancellationToken = cancellationTokenSource.Token;
                try
                {
                    onPreSynchronization?.Invoke();

                    bool isNewDatabase = repositoryDCDbId.GetFirst() == null;
                    var execution = await IniciarSessao(TipoSincronizacao.Sincronizar, isNewDatabase, callbackProgress);

                    await sincronizadorClientService.EnviarDeletes(callbackProgress, cancellationToken);
                    await sincronizadorClientService.EnviarDados(execution.SortedTableList, callbackProgress, cancellationToken);

                    await sincronizadorClientService.ReceberDadosComWorker(execution.SortedTableList, callbackProgress, cancellationToken);

                    if (execution.IsNewDatabase)
                    {
                        await sincronizadorClientService.InicializarControleDelecao(callbackProgress, cancellationToken);
                    }
                    else
                    {
                        await sincronizadorClientService.ReceberDeleteLogico(execution.SortedTableList, callbackProgress, cancellationToken);
                        await sincronizadorClientService.ReceberDeleteCompleteFisico(execution.SortedTableList, callbackProgress, cancellationToken);
                    }

                    sincronizadorClientService.CleanTables(GetSyncEntityTypes(), execution.SortedTableList, callbackProgress, cancellationToken);

                    await sincronizadorControles.FinalizarSessao();

                    onPostSynchronization?.Invoke();
                }
                catch (Exception ex)
                {
                    await MarcarErro(ex);
                    onException?.Invoke(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Sends the local deletions and changes only, in a session of its own.
        /// </summary>
        public async Task EnviarDados(Action<CallbackInfo> callbackProgress, Action onPreSynchronization, Action onPostSynchronization, Action<Exception> onException, CancellationToken token = default)
        {
            using (var cancellationTokenSource = ObservableConnectionProvider.GetNewCancellationTokenSource(token))
            {
                var cancellationToken = cancellationTokenSource.Token;
                try
                {
                    onPreSynchronization?.Invoke();

                    var execution = await IniciarSessao(TipoSincronizacao.EnviarDados, repositoryDCDbId.GetFirst() == null, callbackProgress);

                    await sincronizadorClientService.EnviarDeletes(callbackProgress, cancellationToken);
                    await sincronizadorClientService.EnviarDados(execution.SortedTableList, callbackProgress, cancellationToken);

                    await sincronizadorControles.FinalizarSessao();

                    onPostSynchronization?.Invoke();
                }
                catch (Exception ex)
                {
                    await MarcarErro(ex);
                    onException?.Invoke(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Applies the pending migration scripts to the local database.
        /// </summary>
        public void Migrate(Action<string, int> PassoExterno = null, Action<string> PassoInterno = null)
        {
            sqlContext.Migrate(PassoExterno, PassoInterno);
        }

        public bool IsMigrationPending()
        {
            return sqlContext.IsMigrationPending();
        }

        private async Task<SyncExecutionData> IniciarSessao(TipoSincronizacao tipoSincronizacao, bool isNewDatabase, Action<CallbackInfo> callbackProgress)
        {
            MostrarFeedback(callbackProgress, TZ.TXT_PREPARANDOCONTROLEDESINCRONIZACAO());

            await sincronizadorControles.SincTableNames();
            await sincronizadorControles.SincFaixaId();
            await sincronizadorControles.IniciarSessao((int)tipoSincronizacao);

            var dcTableNames = repositoryDCTableName.GetAll();
            var sortedTableList = SortByDependency(GetSyncEntityTypes()
                .Where(t => dcTableNames.Any(d => string.Equals(d.TableName, EntityUtils.GetTableName(t), StringComparison.InvariantCultureIgnoreCase)))
                .ToList());

            logger.LogInformation($"Sessão com {sortedTableList.Count} tabelas: {string.Join(", ", sortedTableList.Select(t => EntityUtils.GetTableName(t)))}.");

            return new SyncExecutionData
            {
                SortedTableList = sortedTableList,
                IsNewDatabase = isNewDatabase
            };
        }

        private async Task MarcarErro(Exception ex)
        {
            logger.LogError(ex, "Erro na sincronização: " + ex.GetBaseException().Message);
            try
            {
                await sincronizadorControles.MarcarSincronizacaoComErro();
            }
            catch (Exception markEx)
            {
                logger.LogError(markEx, "Erro ao marcar a sincronização com erro.");
            }
        }

        private static IEnumerable<Type> GetSyncEntityTypes()
        {
            return EntityUtils.GetEntities("sqlite").Where(EntityUtils.IsSyncEntity).ToList();
        }

        /// <summary>
        /// Orders entity types so that a type comes after every type it references (a row is
        /// sent and saved after the rows its foreign keys point to). Cycles keep the name order.
        /// </summary>
        public static List<Type> SortByDependency(IList<Type> types)
        {
            var sorted = new List<Type>();
            var visiting = new HashSet<Type>();
            var done = new HashSet<Type>();

            void Visit(Type type)
            {
                if (done.Contains(type) || !visiting.Add(type))
                    return;

                foreach (var property in TypeUtils.GetProperties(type))
                {
                    var referenced = property.PropertyType;
                    if (referenced != type && types.Contains(referenced) && !EntityUtils.IsSyncDependent(property))
                        Visit(referenced);
                }

                visiting.Remove(type);
                done.Add(type);
                sorted.Add(type);
            }

            foreach (var type in types.OrderBy(t => t.Name))
                Visit(type);

            return sorted;
        }
    }
}
