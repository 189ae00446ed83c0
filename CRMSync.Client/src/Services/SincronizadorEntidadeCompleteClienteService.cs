/*
 * Applies records deleted on the server to the local database during a sync. GetDeleteFisico reads
 * each table's LastDelete from ControleSincronizacao, takes the latest of them, and pages through
 * the deletions the GraphQL control API returns from that date. Each page goes through one of two
 * paths, chosen by the SINC_DELETECASCADE setting. The cascade path raises conflicts, advances
 * last_delete, deletes rows that exist locally and removes their children through
 * ICascadeProcessor. The direct path deletes row by row. Generic repositories and conflict
 * strategies are resolved from the service provider per entity type, and every step shares one
 * IDatabaseTransaction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CRM.Entidades.entidades;
using CRM.Entidades.sincronizador;
using CRMSync.Client.Enums;
using CRMSync.Client.GraphQL;
using CRMSync.Client.Models;
using CRMSync.Common.Conflict;
using CRMSync.Common.Database;
using CRMSync.Common.Database.Native;
using CRMSync.Common.Extensions;
using CRMSync.Common.Models;
using CRMSync.Common.Reflections;
using CRMSync.Common.Repository;
using CRMSync.Common.Utils;
using System.Threading.Tasks;
using System.Threading;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using CRMSync.Data.Cascade;

namespace CRMSync.Client.Services
{
    /// <summary>
    /// Each public flow opens and commits the shared transaction itself, so callers must not hold
    /// an open transaction on it when calling in.
    /// </summary>
    public class SincronizadorEntidadeCompleteClienteService : IDisposable
    {
        private readonly IGraphQLCrud graphQLCrud;
        private readonly IGraphQLControle graphQLControle;
        private readonly ILogger<SincronizadorEntidadeCompleteClienteService> logger;
        private readonly StatusSincronizacaoService statusSincronizacaoService;
        private readonly ISimpleRepository<DCDbId> dbIdRepository;
        /// <summary>
        /// Shared by every method here. Helpers that run SQL assume the calling method has already
        /// called Begin.
        /// </summary>
        private readonly IDatabaseTransaction transaction;
        private readonly ISqlContext sqlContext;
        /// <summary>
        /// Used to resolve the closed generic ISynchronizationRepositoryClient&lt;T&gt; and
        /// IConflictStrategy&lt;T&gt; at run time, because entity types are known only from table
        /// names.
        /// </summary>
        private readonly IServiceProvider provider;
        /// <summary>
        /// Removes child rows of a deleted entity. It is used only on the cascade path in
        /// ExecutarDelecaoNew and ExecutarDelecaoNewOld.
        /// </summary>
        private readonly ICascadeProcessor cascadeProcessor;

        public SincronizadorEntidadeCompleteClienteService(IGraphQLCrud graphQLCrud,
        IGraphQLControle graphQLControle,
        ILogger<SincronizadorEntidadeCompleteClienteService> logger,
        StatusSincronizacaoService statusSincronizacaoService,
        ISimpleRepository<DCDbId> dbIdRepository,
        IDatabaseTransaction transaction,
        ISqlContext sqlContext,
        IServiceProvider provider,
         ICascadeProcessor cascadeProcessor)
        {
            this.graphQLCrud = graphQLCrud;
            this.graphQLControle = graphQLControle;
            this.logger = logger;
            this.statusSincronizacaoService = statusSincronizacaoService;
            this.transaction = transaction;
            this.dbIdRepository = dbIdRepository;
            this.sqlContext = sqlContext;
            this.provider = provider;
            this.cascadeProcessor = cascadeProcessor;
        }

        /// <summary>
        /// Inicializa o controle de deleção de cada tabela.
        /// </summary>
        public async Task InicializarControleDelecao(
        IEnumerable<DCTableName> dcTableNames,
        IEnumerable<ControleSincronizacao> controlesSincronizacao,
        System.Threading.CancellationToken token = default)
        {
            logger.LogInformation("Inicializando controle de deleções para todas tabelas.");

            // The InicioUltimaTransmissao of the first DCDbId row becomes the starting point for
            // deletions, so nothing can be initialised without one.
            var dbid = dbIdRepository.GetFirst() ?? throw new Exception("Não foi encontrato dbid.");

            try
            {
                // All tables are initialised in one transaction. A failure or a cancellation on
                // any table rolls back the updates made for the earlier ones.
                transaction.Begin();
                foreach (var controle in dcTableNames)
                {
                    var controleSincronizacao = statusSincronizacaoService.GetOrNewControlesSincronizacaoWithCommit(
                       controlesSincronizacao,
                       controle);

                    // Only tables with no LastDelete, or with DateTime.MinValue, are seeded. A
                    // table that already has a real date keeps it, so calling this again changes
                    // nothing.
                    if (!controleSincronizacao.LastDelete.HasValue || DateUtils.IsEquals(controleSincronizacao.LastDelete, DateTime.MinValue))
                    {
                        controleSincronizacao.LastDelete = dbid.InicioUltimaTransmissao;
                        statusSincronizacaoService.UpdateControle(controleSincronizacao);
                    }
                    // Cancellation throws OperationCanceledException. The catch below logs it,
                    // rolls back and rethrows it like any other error.
                    VerificaSolicitacaoCancelamento(token);
                }

                transaction.Commit();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Erro ao inicializar controle de deções: " + ex.Message);
                transaction.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Método:
        /// 
        /// 1) Obtém a maior data de deleção (LastDelete) entre os controles.
        /// 2) Consulta as deleções na API GraphQL, de forma paginada.
        /// 3) Aplica as deleções conforme a configuração de deleção em cascata.
        /// </summary>
        public async Task GetDeleteFisico(IEnumerable<Type> sortedTableList,
            IEnumerable<DCTableName> dcTableNames,
            IEnumerable<ControleSincronizacao> controlesSincronizacao,
            Action<CallbackInfo> callbackProgress,
            CancellationToken token = default)
        {
            // Only physical deletions are fetched here. The value is also used as a label in every
            // log message.
            var tipoExclusao = TipoExclusao.Fisica;
            var descricaoTipoExclusao = tipoExclusao.ToString();
            try
            {
                // Despite the name, this ends up holding the latest LastDelete across tables. For
                // example, LastDelete values of 10:00 and 12:00 give 12:00, and that is the date
                // the API is queried from.
                var minimumDateTime = DateTime.MinValue;
                foreach (var controle in dcTableNames)
                {
                    var controleSincronizacao = statusSincronizacaoService.GetOrNewControlesSincronizacaoWithCommit(
                       controlesSincronizacao,
                       controle);

                    // A table with no LastDelete gets DateTime.MinValue and is committed at once
                    // in its own short transaction. On this run it does not contribute to the
                    // query date.
                    var lastDelete = controleSincronizacao?.LastDelete;
                    if (!lastDelete.HasValue)
                    {
                        logger.LogInformation($"Não há controle de deleções {descricaoTipoExclusao} para {controle.TableName}. Inicializando.");
                        controleSincronizacao.LastDelete = DateTime.MinValue;
                        transaction.Begin();
                        statusSincronizacaoService.UpdateControle(controleSincronizacao);
                        VerificaSolicitacaoCancelamento(token);
                        transaction.Commit();
                    }
                    else if (DateUtils.IsGreatThan(lastDelete.Value, minimumDateTime))
                    {
                        minimumDateTime = lastDelete.Value;
                    }
                }

                // Skips the API query when no table has a server deletion timestamp at or after
                // the chosen date.
                if (DeveBuscarDelecao(dcTableNames, minimumDateTime))
                {
                    // Fixed page size. The offset grows by 500 per page while the start date stays
                    // the same, so pages are 0–499, 500–999 and so on, until an empty page ends
                    // the loop.
                    var limit = 500;
                    var offset = 0;
                    int totalRecords = 0;
                    logger.LogInformation($"Consultando {limit} deleções {descricaoTipoExclusao} de registros a partir da data {DateUtils.ToIsoReadableWithMilis(minimumDateTime)} pulando {offset} registros...");
                    var deletedRecords = await graphQLControle.GetDeletedRecordsComplete(tipoExclusao, minimumDateTime, limit, offset);
                    // A missing setting, or a null value, counts as "1" and selects the cascade
                    // path. Any other value selects the direct path.
                    var configuracao = await graphQLControle.GetConfiguracaoByChave("SINC_DELETECASCADE");
                    while (!deletedRecords.IsNullOrEmpty())
                    {
                        EntityExecutionData syncData;
                        // ExecutarDelecaoNew opens and commits its own transaction. The direct
                        // path is wrapped here instead, because ExecutarDelecao does not begin or
                        // commit one.
                        if ((configuracao?.Valor ?? "1") == "1")
                        {
                            syncData = ExecutarDelecaoNew(sortedTableList, deletedRecords);
                            VerificaSolicitacaoCancelamento(token);
                        }
                        else
                        {
                            transaction.Begin();
                            syncData = ExecutarDelecao(sortedTableList, deletedRecords);
                            VerificaSolicitacaoCancelamento(token);
                            transaction.Commit();
                        }
                        totalRecords += syncData.TotalRecords;
                        VerificaSolicitacaoCancelamento(token);

                        // The next page is requested only after the current page has been
                        // committed, so a failure on a later page leaves earlier pages applied.
                        offset = offset + limit;
                        logger.LogInformation($"Consultando mais {limit} deleção {descricaoTipoExclusao} de registros a partir da data {DateUtils.ToIsoReadableWithMilis(minimumDateTime)} pulando {offset} registros...");
                        deletedRecords = await graphQLControle.GetDeletedRecordsComplete(tipoExclusao, minimumDateTime, limit, offset);
                        VerificaSolicitacaoCancelamento(token);
                        if (deletedRecords.IsNullOrEmpty())
                        {
                            logger.LogInformation($"Não encontrado mais deleção {descricaoTipoExclusao}.");
                        }
                        // Progress is reported only when another page follows. totalRecords counts
                        // deleted rows so far, not deletion records.
                        if (deletedRecords?.Count() > 0)
                        {
                            SincronizadorManager.MostrarFeedback(callbackProgress, "Recebendo remoções de registros...", totalRecords, deletedRecords.Count());
                        }
                    }

                    logger.LogInformation($"Total de registros {totalRecords} deletados [{descricaoTipoExclusao}]");
                    return;
                }
                logger.LogInformation($"Não há deleção {descricaoTipoExclusao} a ser aplicada.");
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"Erro ao efetuar deleções {descricaoTipoExclusao}: " + ex.Message);
                // Rollback runs even when no transaction is open at the point of failure, for
                // example when the API call itself fails between pages.
                transaction.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Returns true as soon as any table's server LastDeleteTimestamp is equal to or later than
        /// the given date. For example, a timestamp of 12:30 against 12:00 gives true. An empty
        /// table list gives false.
        /// </summary>
        private bool DeveBuscarDelecao(IEnumerable<DCTableName> dcTableNames, DateTime minimumDateTime)
        {
            foreach (var table in dcTableNames)
            {
                if (DateUtils.IsGreatOrEqualThan(table.LastDeleteTimestamp, minimumDateTime))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Lógica antiga: loop no DeletedRecord e delete direto.
        /// </summary>
        private EntityExecutionData ExecutarDelecao(IEnumerable<Type> sortedTableList,
            IEnumerable<DeletedRecord> deletedRecords)
        {
            // An empty or null page returns an empty result with TotalRecords 0 and LastSync
            // unset.
            var syncDataInfo = new EntityExecutionData();

            if (deletedRecords.IsNullOrEmpty())
                return syncDataInfo;

            // Gera conflito se já existe registro local nessa SynchronizationKey
            GerarConflitos(sortedTableList, deletedRecords);

            // Records are processed in the order the API returned them. Records whose table has no
            // entity type in sortedTableList are skipped without deleting anything.
            foreach (var entity in deletedRecords)
            {
                // Verifica se a tabela está na sortedTableList
                var entityType = GetEntityType(entity.TableName, sortedTableList);
                if (entityType == null)
                    continue;

                // The delete runs whether or not the row exists locally. A missing row just adds 0
                // to TotalRecords.
                var deleteSQL = GetDeleteSQL(entity);
                var entitiesCount = sqlContext.ExecuteSqlCommand(deleteSQL);
                syncDataInfo.TotalRecords += entitiesCount;
                // last_delete is rewritten after each record, so each table ends at the DeletedAt
                // of its last record in page order.
                syncDataInfo.LastSync = entity.DeletedAt;

                // Atualiza controle de deleção
                var updateControleSincronizacaoSQL = GetUpdateControleSincronizacao(entity.TableName, syncDataInfo.LastSync.Value);
                sqlContext.ExecuteSqlCommand(updateControleSincronizacaoSQL);
            }

            return syncDataInfo;
        }

        /// <summary>
        /// Atualiza o controle de deleção de cada tabela, deleta os registros existentes localmente
        /// e deleta em cascata seus filhos.
        /// </summary>
        private EntityExecutionData ExecutarDelecaoNew(IEnumerable<Type> sortedTableList,
            IEnumerable<DeletedRecord> deletedRecords)
        {
            // Same empty-page shortcut as ExecutarDelecao.
            var syncDataInfo = new EntityExecutionData();

            if (deletedRecords.IsNullOrEmpty())
                return syncDataInfo;

            // Passed with each child query. Its values match the two column aliases that
            // GetChildrenSQL selects into EntidadeGenerica.
            IDictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("1", "ValorString");
            dic.Add("2", "ChaveInt");

            try
            {
                // Conflicts, control updates and deletes for the whole page commit or roll back
                // together.
                transaction.Begin();
                // Gera conflito se já existe registro local nessa SynchronizationKey
                GerarConflitos(sortedTableList, deletedRecords);
                // Conflicts are raised before any delete, so the conflict strategy still sees the
                // local rows. Then only the records whose keys exist locally are kept.
                var deletedRecordKeys = FindKeysDeletedRecordByGroup(sortedTableList, deletedRecords);
                // One record per table: the one with the newest DeletedAt. For example, records
                // for table a at 10:00 and 11:00 set a's last_delete to 11:00, whatever their
                // order in the page.
                var deletedRecordGrouped = deletedRecords.GroupBy(r => r.TableName).Select(o => o.OrderByDescending(s => s.DeletedAt).FirstOrDefault());
                foreach (var deleted in deletedRecordGrouped)
                {
                    // Atualiza controle de deleção
                    syncDataInfo.LastSync = deleted.DeletedAt;
                    var updateControleSincronizacaoSQL = GetUpdateControleSincronizacao(deleted.TableName, syncDataInfo.LastSync.Value);
                    sqlContext.ExecuteSqlCommand(updateControleSincronizacaoSQL);
                }
                // 1) Executa para ctdas tabelas e seus filhos
                foreach (var entity in deletedRecordKeys)
                {
                    var entityType = GetEntityType(entity.TableName, sortedTableList);
                    if (entityType == null)
                        continue;
                    // The entity is loaded before the delete, because it is needed afterwards to
                    // build the children query and to drive the cascade.
                    var old = FindBySynchronizationKey(entity.SynchronizationKey.ToString(), entityType);
                    if (old == null)
                    {
                        continue;
                    }
                    int entitiesCount = 0;
                    var deleteSQL = GetDeleteSQL(entity);
                    entitiesCount = sqlContext.ExecuteSqlCommand(deleteSQL);
                    syncDataInfo.TotalRecords += entitiesCount;

                    IEnumerable<EntidadeGenerica> tablesChildren = null;
                    var select = string.Empty;
                    // Errors while building or running the children query are only logged. The
                    // parent row stays deleted and the page still commits, without a cascade for
                    // that entity.
                    try
                    {
                        select = GetChildrenSQL(old);
                        tablesChildren = !select.IsNullOrEmpty()
                        ? sqlContext.SqlQuery<EntidadeGenerica>(select, dic) : null;
                    }
                    catch (Exception ex)
                    {
                        logger.LogError(ex, $"Erro ao buscar tablesChildren: {ex.Message} - {select}");
                    }

                    if (tablesChildren != null)
                    {
                        // The cascade runs only when at least one row has a nonzero ChaveInt. It
                        // then passes the lowercased table names of all returned rows, including
                        // rows whose ChaveInt is zero.
                        if(tablesChildren.Where(s => s.ChaveInt != 0).Count() > 0)
                        {
                            cascadeProcessor.CascadeDelete(old, tablesChildren.Select(s => s.ValorString.ToLower()), inHierarchicalOrder: true);
                            logger.LogInformation("Excluindo registro de " + entityType.Name);
                        }
                    }
                }

                // On any exception before this point, the catch rolls back every delete and
                // last_delete update on the page and rethrows to GetDeleteFisico.
                transaction.Commit();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"Erro ao efetuar ExecutarDelecao: {ex.Message}");
                transaction.Rollback();
                throw;
            }

            return syncDataInfo;
        }

        /// <summary>
        /// Handles one record at a time: it loads the entity, deletes it, cascades to its children
        /// and then updates last_delete. A table's last_delete therefore ends at its last record's
        /// DeletedAt in page order, not at the newest one.
        /// </summary>
        private EntityExecutionData ExecutarDelecaoNewOld(IEnumerable<Type> sortedTableList,
            IEnumerable<DeletedRecord> deletedRecords)
        {
            var syncDataInfo = new EntityExecutionData();

            if (deletedRecords.IsNullOrEmpty())
                return syncDataInfo;

            IDictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("1", "ValorString");
            dic.Add("2", "ChaveInt");

            try
            {
                transaction.Begin();
                // Gera conflito se já existe registro local nessa SynchronizationKey
                GerarConflitos(sortedTableList, deletedRecords);

                foreach (var entity in deletedRecords)
                {
                    // Verifica se a tabela está na sortedTableList
                    var entityType = GetEntityType(entity.TableName, sortedTableList);
                    if (entityType == null)
                        continue;

                    // May return null when the row is not stored locally. In that case the delete
                    // still runs and only the cascade is skipped.
                    var old = FindBySynchronizationKey(entity.SynchronizationKey.ToString(), entityType);

                    var deleteSQL = GetDeleteSQL(entity);
                    var entitiesCount = sqlContext.ExecuteSqlCommand(deleteSQL);
                    syncDataInfo.TotalRecords += entitiesCount;

                    if (old != null)
                    {
                        IEnumerable<EntidadeGenerica> tablesChildren = null;
                        var select = string.Empty;
                        try
                        {
                            select = GetChildrenSQL(old);
                            tablesChildren = !select.IsNullOrEmpty()
                            ? sqlContext.SqlQuery<EntidadeGenerica>(select, dic) : null;
                        }
                        catch (Exception ex)
                        {
                            logger.LogError(ex, $"Erro ao buscar tablesChildren: {ex.Message} - {select}");
                        }

                        if (tablesChildren != null)
                        {
                            if (tablesChildren.Where(s => s.ChaveInt != 0).Count() > 0)
                            {
                                cascadeProcessor.CascadeDelete(old, tablesChildren.Select(s => s.ValorString.ToLower()), inHierarchicalOrder: true);
                                logger.LogInformation("Excluindo registro de " + entityType.Name);
                            }
                        }
                    }

                    // Atualiza controle de deleção
                    syncDataInfo.LastSync = entity.DeletedAt;
                    // The update runs even for records with no local row, so the control still
                    // advances past them.
                    var updateControleSincronizacaoSQL = GetUpdateControleSincronizacao(entity.TableName, syncDataInfo.LastSync.Value);
                    sqlContext.ExecuteSqlCommand(updateControleSincronizacaoSQL);
                }

                transaction.Commit();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"Erro ao efetuar ExecutarDelecao: {ex.Message}");
                transaction.Rollback();
                throw;
            }

            return syncDataInfo;
        }

        /// <summary>
        /// Retorna a entidade local correspondente à chave de sincronização.
        /// </summary>
        private SyncEntity FindBySynchronizationKey(string key, Type entityType)
        {
            // Builds ISynchronizationRepositoryClient<entityType> and resolves it.
            // GetRequiredService throws when no repository is registered for that type.
            var concreteRepositoryType = TypeUtils.CreateType(typeof(ISynchronizationRepositoryClient<>),
                new Type[] { entityType }
            );

            var genericRepository = provider.GetRequiredService(concreteRepositoryType);

            // Called by name through reflection, because the repository type is closed only at run
            // time.
            return MethodInvoker.Invoke<SyncEntity>(genericRepository, "FindBySynchronizationKey", new object[] { key });
        }

        /// <summary>
        /// Batch version used by FindKeysDeletedRecordByGroup. Null is passed as the second
        /// argument of the repository's FindBySynchronizationKeys.
        /// </summary>
        private IEnumerable<SyncEntity> FindBySynchronizationKeys(List<string> keys, Type entityType)
        {
            var concreteRepositoryType = TypeUtils.CreateType(typeof(ISynchronizationRepositoryClient<>), new Type[] { entityType });
            var genericRepository = provider.GetRequiredService(concreteRepositoryType);
            return MethodInvoker.Invoke<IEnumerable<SyncEntity>>(
                genericRepository,
                "FindBySynchronizationKeys",
                new object[] { keys, null });
        }

        /// <summary>
        /// Narrows a page to the records that have a local row, with one batched lookup per table.
        /// Tables without an entity type are left out.
        /// </summary>
        private List<DeletedRecord> FindKeysDeletedRecordByGroup(IEnumerable<Type> sortedTableList,
            IEnumerable<DeletedRecord> deletedRecords)
        {
            var itensGrouped = deletedRecords.GroupBy(r => r.TableName).ToList();
            List<DeletedRecord> deletedRecotds = new List<DeletedRecord>();
            foreach (var itemGrouped in itensGrouped)
            {
                var entityType = GetEntityType(itemGrouped.Key, sortedTableList);

                if (entityType == null)
                    continue;

                var keys = itemGrouped.Select(r => r.SynchronizationKey.ToString()).ToList();

                var conflictRecords = FindBySynchronizationKeys(keys, entityType);

                if (!conflictRecords.IsNullOrEmpty())
                {
                    // Keeps every deleted record whose key matches a local entity. Duplicate
                    // records for the same key are all kept, and each one triggers its own delete.
                    deletedRecotds.AddRange(itemGrouped.Where(d => conflictRecords.Select(s => s.SynchronizationKey).Contains(d.SynchronizationKey)));
                }

            }
            return deletedRecotds;
        }

        /// <summary>
        /// Itera nos DeletedRecords e verifica se existe conflito na base local. Se tiver, chama OnDelete(...).
        /// </summary>
        private void GerarConflitos(IEnumerable<Type> sortedTableList,
            IEnumerable<DeletedRecord> deletedRecords)
        {
            // Groups by table so that each entity type needs one repository lookup for all of its
            // keys.
            var itensGrouped = deletedRecords.GroupBy(r => r.TableName).ToList();
            foreach (var itemGrouped in itensGrouped)
            {
                var entityType = GetEntityType(itemGrouped.Key, sortedTableList);

                if (entityType == null)
                {
                    logger.LogInformation($"Tabela {itemGrouped.Key} não possui classe de entidade para geração de conflito.");
                    continue;
                }

                var keys = itemGrouped.Select(r => r.SynchronizationKey.ToString()).ToList();

                // The repository's FindConflitos decides which of these keys count as conflicts.
                // Each entity it returns is passed to the conflict strategy one at a time.
                var conflicts = GetConflicts(keys, entityType);

                if (conflicts.IsNullOrEmpty())
                {
                    continue;
                }

                foreach (var item in conflicts)
                {
                    GerarConflito(entityType, item);
                }
            }
        }

        /// <summary>
        /// Matches the lowercased server table name against each type's mapped table name and
        /// returns the first match, or null.
        /// </summary>
        private static Type GetEntityType(string tableName, IEnumerable<Type> sortedTableList)
        {
            return sortedTableList.Where(t => EntityUtils.GetTableName(t).Equals(tableName.ToLower())).FirstOrDefault();
        }

        private IEnumerable<SyncEntity> GetConflicts(List<string> keys, Type entityType)
        {
            var concreteRepositoryType = TypeUtils.CreateType(typeof(ISynchronizationRepositoryClient<>),
                new Type[] { entityType }
            );

            var genericRepository = provider.GetRequiredService(concreteRepositoryType);

            return MethodInvoker.Invoke<IEnumerable<SyncEntity>>(genericRepository, "FindConflitos", new object[] { keys });
        }

        /// <summary>
        /// Localiza IConflictStrategy<T> e chama OnDelete.
        /// </summary>
        public void GerarConflito(Type entityType, SyncEntity entity)
        {
            // Resolves IConflictStrategy<entityType> from the provider. It throws when none is
            // registered, which aborts the whole page.
            var concreteStrategyType = TypeUtils.CreateType(typeof(IConflictStrategy<>),
                new Type[] { entityType }
            );

            var concreteStrategy = provider.GetRequiredService(concreteStrategyType);

            // OnDelete is called by name through reflection, with the local entity that is about
            // to be removed.
            MethodInvoker.Invoke(concreteStrategy, "OnDelete", new object[] { entity });
        }

        /// <summary>
        /// Disposes only the two GraphQL clients. The transaction, SQL context and repositories are
        /// left to their owners.
        /// </summary>
        public void Dispose()
        {
            graphQLCrud?.Dispose();
            graphQLControle?.Dispose();
        }

        /// <summary>
        /// Logs first and then throws OperationCanceledException through the token, so callers go
        /// through their normal catch and rollback path.
        /// </summary>
        private void VerificaSolicitacaoCancelamento(CancellationToken token)
        {
            if (token.IsCancellationRequested)
            {
                logger.LogInformation("Cancelamento solicitado. Finalizando...");
                token.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// Lowercases the table name and doubles any single quote in it. The date is written with
        /// milliseconds, e.g. table Cliente at 10:00:00.500 gives where table_name = 'cliente'.
        /// </summary>
        private string GetUpdateControleSincronizacao(string tableName, DateTime lastDeleteTimestamp)
        {
            tableName = tableName.ToLower().Replace("'", "''");
            var lastDelete = DateUtils.ToIsoReadableWithMilis(lastDeleteTimestamp);
            return $"update controlesincronizacao set last_delete = '{lastDelete}' where table_name = '{tableName}'";
        }

        /// <summary>
        /// Builds the delete from the record's table name and synchronization key exactly as they
        /// arrive, with no quoting changes.
        /// </summary>
        private string GetDeleteSQL(DeletedRecord record)
        {
            var tableName = record.TableName;
            var id = record.SynchronizationKey;

            return $"delete from {tableName} WHERE synchronization_key = '{id}'";
        }

        /// <summary>
        /// Returns null when the entity has no synchronised references, which the callers treat as
        /// having no children.
        /// </summary>
        private string GetChildrenSQL(SyncEntity old)
        {
            var relacionamentos = EntityUtils.GetReferencesSincronizaveis(old);

            if (relacionamentos.Count == 0)
            {
                return default;
            }

            var sqlStatement = new List<string>();

            var nameProperty = string.Empty;
            var sourceEntity = old;
            var sourceType = old.GetType();

            foreach (var properties in relacionamentos.Values)
            {
                foreach (var property in properties)
                {
                    Type referenceType = null;

                    // For a collection property, the child table is the element type. The foreign
                    // key column comes from the collection property on the parent's type.
                    if (TypeUtils.IsEnumerableType(property.PropertyType))
                    {
                        referenceType = ReflectionUtils.GetCollectioElementType(property.PropertyType);
                        nameProperty = EntityUtils.GetForeignKeyIdFieldForeignKeyAttributeOnCollectionProperty(sourceEntity.GetType(), property).Name;
                    }
                    else
                    {
                        referenceType = property.DeclaringType;
                        nameProperty = EntityUtils.GetForeignKeyIdFieldForeignKeyAttributeOnReferenceProperty(sourceType, referenceType).Name;
                    }

                    var tableName = EntityUtils.GetTableName(referenceType);
                    // Each branch returns the child table name as a literal and the foreign key
                    // value for rows that point to this entity's IdSync.
                    sqlStatement.Add($" SELECT '{tableName}' AS ValorString, {nameProperty} AS ChaveInt FROM {tableName} WHERE {nameProperty} = {old.IdSync}");
                }
            }

            // Joins the branches with UNION and ends with a semicolon. Two references give "SELECT
            // 'a' ... UNION SELECT 'b' ...;".
            return $"{string.Join(" UNION ", sqlStatement)};";
        }
    }
}
