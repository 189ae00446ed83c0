/*
 * Pulls one entity type's changed rows from the server over GraphQL in pages and writes them into
 * the local database through a producer/consumer pair. GetServerDataParaWorker is the producer: it
 * registers a WorkerData entry keyed by the entity type, fills its queue page by page (downloading
 * binary fields first), and sets ConsultaFinalizada when done. SaveDataParaWorker is the consumer:
 * it waits for that entry, then drains the queue batch by batch, each inside its own transaction,
 * and confirms committed rows back to the server. Each saved batch advances
 * ControleSincronizacao.LastSync. GetDeleteLogico separately pages logical deletions, routes
 * unique-key conflicts to the conflict strategy, deletes locally and advances LastDelete.
 */
using CRM.Entidades.entidades;
using CRM.Entidades.sincronizador;
using CRMSync.Client.GraphQL;
using CRMSync.Client.Models;
using CRMSync.Common.Conflict;
using CRMSync.Common.Database;
using CRMSync.Common.Extensions;
using CRMSync.Common.Reflections;
using CRMSync.Common.Repository;
using CRMSync.Common.Utils;
using CRMSync.Data.Cascade;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Drarator.Commom;

namespace CRMSync.Client.Services
{
    /// <summary>
    /// Representa o serviço de sincronizador de entidades de CRM.
    /// Essa classe gerencia o processo de sincronizar a entidade entre o servidor central e as máquinas clientes,
    /// O processo de sincronição de uma entidade é feito da seguinte forma:
    /// 1- Ele via processo defrafmentador, efetua consultas no servidor para recuperar os dados com base na data do último registro à um batch de registros no pool de memoria
    /// 2- Outra thread de gravação vai ler os registros do pool de memoria e gravar os mesmos no banco de dados local.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class SincronizadorEntidadeClienteService<T> : IDisposable where T : SyncEntity
    {
        /// <summary>
        /// typeof(T), fixed at construction; used as the key into the shared syncWorkerData
        /// dictionary and in log messages.
        /// </summary>
        private readonly Type entityType;
        private readonly ISynchronizationRepositoryClient<T> repository;
        /// <summary>
        /// Derived once from T by EntityUtils.GetTableName and matched case-insensitively against
        /// DCTableName.TableName in GetDCTableName.
        /// </summary>
        private readonly string tableName;
        private readonly IGraphQLCrud graphQLCrud;
        private readonly EntityCache entityCache;
        private readonly IGraphQLControle graphQLControle;
        private readonly ISyncMapper mapper;
        private readonly ILogger<SincronizadorEntidadeClienteService<T>> logger;
        private readonly StatusSincronizacaoService statusSincronizacaoService;
        /// <summary>
        /// One transaction object shared by saving, deletion and DeleteAll; every catch block in
        /// this class calls Rollback on it before rethrowing.
        /// </summary>
        private readonly IDatabaseTransaction transaction;
        private readonly ICascadeProcessor cascadeProcessor;
        private readonly IConflictStrategy<T> conflictStrategy;
        private readonly NetworkStatisticsService networkStatisticsService;

        /// <summary>
        /// Running count of saved rows across ExecutarGravacao calls, used only for the progress
        /// text; it returns to 0 when it reaches the current totalEntities, and SaveDataParaWorker
        /// re-reads the queue size at that point.
        /// </summary>
        private int registrosProcessados = 0;

        /// <summary>
        /// Compared case-insensitively with the byte field name in DeveAnularImagem; only fields
        /// with this name can be left null.
        /// </summary>
        private const string CAMPO_IMAGEM = "Imagem";

        // Entidades que permitem anulação de campo Imagem, com base no limite de dias
        private readonly Dictionary<Type, string> modulosPermitidosAnulaveis = new Dictionary<Type, string>
        {
            { typeof(Servicoatendimentoimagem), nameof(Servicoatendimentoimagem.Datacadastro) },
            { typeof(Despesaanexo), nameof(Despesaanexo.Datacadastro) },
            { typeof(Vistoriaimagem), nameof(Vistoriaimagem.CreatedAt) },
        };

        /// <summary>
        /// Construtor da classe SincronizadorEntidadeClienteService.
        /// </summary>
        /// <param name="graphQLCrud">Repositório de entidades de sincronização.</param>
        /// <param name="graphQLControle">Controle do graphQL</param>
        /// <param name="mapper">Mapper de objetos.</param>
        /// <param name="logger">Logger para registrar logs.</param>
        /// <param name="statusSincronizacaoService">Serviço de controle do status da sincronização</param>
        public SincronizadorEntidadeClienteService(
            IGraphQLCrud graphQLCrud,
            IGraphQLControle graphQLControle,
            EntityCache entityCache,
            ISyncMapper mapper,
            ILogger<SincronizadorEntidadeClienteService<T>> logger,
            StatusSincronizacaoService statusSincronizacaoService,
            IDatabaseTransaction transaction,
            ISynchronizationRepositoryClient<T> repository,
            ICascadeProcessor cascadeProcessor,
            IConflictStrategy<T> conflictStrategy,
            NetworkStatisticsService networkStatisticsService
            )
        {
            this.graphQLCrud = graphQLCrud;
            this.graphQLControle = graphQLControle;
            this.mapper = mapper;
            this.entityType = typeof(T);
            this.entityCache = entityCache;
            // Computed here so every later lookup, log and GraphQL call uses the same table name.
            this.tableName = EntityUtils.GetTableName(entityType);
            this.logger = logger;
            this.statusSincronizacaoService = statusSincronizacaoService;
            this.transaction = transaction;
            this.repository = repository;
            this.cascadeProcessor = cascadeProcessor;
            this.conflictStrategy = conflictStrategy;
            this.networkStatisticsService = networkStatisticsService;
        }

        /// <summary>
        /// Logs before throwing so the cancellation is visible; throwing OperationCanceledException
        /// sends control into the caller's catch, which rolls back any open transaction.
        /// </summary>
        private void VerificaSolicitacaoCancelamento(CancellationToken token)
        {
            if (token.IsCancellationRequested)
            {
                logger.LogInformation("Cancelamento solicitado. Finalizando...");
                token.ThrowIfCancellationRequested();
            }
        }

        public CRM.Entidades.entidades.DCTableName GetDCTableName(IEnumerable<CRM.Entidades.entidades.DCTableName> dcTableNames)
        {
            // Both sides are lowercased before comparing; First throws InvalidOperationException
            // when no DCTableName matches this table.
            return dcTableNames.First(e => e.TableName.ToLower().Equals(this.tableName.ToLower()));
        }

        /// <summary>
        /// Producer side: registers the WorkerData entry first, then enqueues pages until the
        /// source is exhausted and marks ConsultaFinalizada so SaveDataParaWorker can stop. The
        /// scope argument is only dereferenced when a byte field has a value to download.
        /// </summary>
        public async Task GetServerDataParaWorker(
            DCLogstateTable dcLogStateTable,
            ConcurrentDictionary<Type, WorkerData> syncWorkerData,
            IEnumerable<CRM.Entidades.entidades.DCTableName> dcTableNames,
            IEnumerable<ControleSincronizacao> controlesSincronizacao,
            CancellationToken token = default,
            IServiceScope scope = null)
        {

            try
            {

                // Called once before the first query and again before handling each page.
                networkStatisticsService.CheckTransferRate();

                CRM.Entidades.entidades.DCTableName dcTableName = GetDCTableName(dcTableNames);
                ControleSincronizacao controle = statusSincronizacaoService.GetOrNewControlesSincronizacaoWithCommit(controlesSincronizacao, dcTableName);
                // A null LastSync means no previous sync; lastSync then falls back to
                // DateTime.MinValue and stays fixed for every page of this run.
                DateTime lastSync = controle.LastSync.HasValue ? controle.LastSync.Value : DateTime.MinValue;
                bool firstTime = controle.LastSync == null;
                // The brute-force flag is true only on incremental runs and only for the first
                // Find call; every later page passes false.
                bool ehBruteForce = !firstTime;
                int offset = 0;
                int totalRecords = 0;
                // Page size defaults to 500 when the table has no TamanhoLoteTransferencia; the
                // same default is used when confirming saves and deletions.
                int limit = dcTableName.TamanhoLoteTransferencia ?? 500;
                long? limiteDiasEnvio = dcTableName.LimiteDiasEnvioCampoImagem;
                // Row count from the log state table: zero skips querying on incremental runs, and
                // it is also the upper bound checked against the total fetched below.
                long totalRows = dcLogStateTable.RowCount;

                // A fresh WorkerData is built on every call; FirstTime tells ExecutarGravacao
                // whether to insert without looking up existing rows.
                WorkerData workerData = new WorkerData()
                {
                    EntityType = entityType,
                    DCTableName = dcTableName,
                    ControleSincronizacao = controle,
                    Entities = new ConcurrentQueue<IEnumerable<object>>(),
                    ConsultaFinalizada = false,
                    FirstTime = firstTime
                };

                // Registered before any query so the consumer, which polls ContainsKey, can start;
                // any previous entry for this type is replaced.
                syncWorkerData.AddOrUpdate(entityType, workerData, (key, oldValue) => workerData);

                // Somente consulta registros se for full ou caso a tabela possua atualizações
                if (firstTime || totalRows > 0)
                {
                    DiagnosticUtils.LogMemory(logger, "");

                    logger.LogInformation("GETTER - Verificando cache para " + entityType.Name + "...");
                    IEnumerable<T> records = null;
                    // When the cache holds this type, all records come from it in one piece and
                    // the loop below runs only once (see the break on the cache path).
                    bool hasCache = entityCache.HasCache<T>();
                    
                    if (hasCache)
                    {                        
                        records = entityCache.GetEntities<T>();
                        logger.LogInformation($"GETTER - Obtidos {records.Count()} a partir do cache.");
                        
                        // On a first run with an empty cache there is nothing to save, so LastSync
                        // is set to MinValue and the entry is finished immediately.
                        if (firstTime && records.IsNullOrEmpty())
                        {
                            controle.LastSync = DateTime.MinValue;
                            workerData.ControleSincronizacao = controle;
                            workerData.ConsultaFinalizada = true;
                        }                        
                    }
                    else
                    {
                        // em efetua buscas somente se houver registros
                        if (totalRows == 0)
                        {
                            // Only reachable on a first run, since incremental runs with zero rows
                            // never enter this block.
                            logger.LogInformation("GETTER - Não há registros a sincronizar para " + entityType.Name + ".");

                            controle.LastSync = DateTime.MinValue;
                            workerData.ControleSincronizacao = controle;
                            workerData.ConsultaFinalizada = true;
                        }
                        else
                        {
                            logger.LogInformation($"GETTER - Consultando {limit} registros de atualizações para {entityType.Name} a partir da data {DateUtils.ToIsoReadableWithMilis(lastSync)} pulando {offset} registros...");
                            // First page always starts at offset 0.
                            records = await graphQLCrud.Find<T>(lastSync, limit, offset, ehBruteForce);

                            // se é a primeira execução e não existe registros (e nem registros de outras execuções)
                            if (firstTime && records.IsNullOrEmpty())
                            {
                                logger.LogInformation("GETTER - Não encontrado registros.");
                                controle.LastSync = DateTime.MinValue;
                                workerData.ControleSincronizacao = controle;
                                workerData.ConsultaFinalizada = true;
                            }
                            else
                            {
                                workerData.ControleSincronizacao = controle;
                                workerData.ConsultaFinalizada = false;
                            }
                        }
                    }

                    // Each pass enqueues the current page and then decides whether to fetch
                    // another. Example with limit 500 and pages of 500, 500 and 120 rows: three
                    // enqueues at offsets 0, 500 and 1000, then the loop breaks because 120 < 500
                    // and no fourth request is made.
                    while (!records.IsNullOrEmpty())
                    {
                        networkStatisticsService.CheckTransferRate();

                        DiagnosticUtils.LogMemory(logger, "");
                        logger.LogInformation($"GETTER - Adicionando {records.Count()} registros no pool para {entityType.Name}...");

                        // Se houver campos binários, efetua download do binário a partir do campo Attach do servidor
                        if (TypeUtils.HasByteArrayFields(entityType))
                        {
                            foreach (var record in records)
                            {
                                List<string> fields = EntityUtils.GetTableByteFields(record);
                                foreach (var field in fields)
                                {
                                    if (ObjectUtils.GetPropertyValue(record, field) != null)
                                    {
                                        logger.LogInformation($"Efetuando download de binario para tabela {tableName}, id {record.IdSync}, campo {field}");

                                        // Resolved from the scope passed by the caller for each
                                        // field that has a value.
                                        FileClientManager fileClientManager = scope.ServiceProvider.GetService<FileClientManager>();
                                        byte[] binary = null;

                                        // Old images of the types listed in
                                        // modulosPermitidosAnulaveis are not downloaded and are
                                        // stored as null.
                                        if (DeveAnularImagem(record, field, limiteDiasEnvio))
                                        {
                                            binary = null;
                                            logger.LogInformation($"Binario foi anulado de {tableName}, id {record.IdSync}, campo {field}");
                                        }
                                        else
                                        {
                                            binary = await fileClientManager.BaixarBinario(tableName, record.IdSync.Value, field);
                                            logger.LogInformation($"Efetuou download de binario para tabela {tableName}, id {record.IdSync}, campo {field} -> {binary.Length} bytes");
                                        }
                                        // Writes the downloaded bytes (or null) back into the
                                        // record before the page is queued, so the consumer only
                                        // sees final values.
                                        ObjectUtils.SetPropertyValue(record, field, binary);
                                    }
                                }
                                fields = null;
                            }

                            // Enqueued only after every binary of the page is resolved; the page
                            // object itself is queued, so SaveDataParaWorker can cast it back to
                            // IEnumerable<T>.
                            workerData.Entities.Enqueue(records);
                        }
                        else
                        {
                            workerData.Entities.Enqueue(records);
                        }


                        totalRecords += records.Count();

                        // Se o total de registros consultados for maior que o total de linhas da tabela, interrompe as consultas atualizações estão dessincronizadas.
                        if (totalRecords > dcLogStateTable.RowCount)
                        {
                            throw new Exception($"Quantidade de registros consultados {totalRecords} é maior do que o esperado {dcLogStateTable.RowCount} para {tableName}.");
                        }

                        // Checked after the page is queued, so a cancellation leaves earlier pages
                        // in the queue.
                        VerificaSolicitacaoCancelamento(token);

                        // Offset-based paging: the next request skips the rows already read while
                        // keeping the same lastSync.
                        offset = offset + limit;
                        logger.LogInformation($"GETTER - Consultando mais {limit} registros de atualizações para {entityType.Name} a partir da data {DateUtils.ToIsoReadableWithMilis(lastSync)} pulando {offset} registros...");

                        // Cache data is a single complete set, so there is no next page to
                        // request.
                        if (hasCache)
                        {
                            logger.LogInformation("GETTER - Concluido processamento de dados obtidos do cache.");
                            break;
                        }
                        else
                        {
                            // Se o total de registro por consulta for maior que o limite, executa a consulta para verificar se existe mais registros
                            if (records.Count() >= limit)
                            {
                                records = await graphQLCrud.Find<T>(lastSync, limit, offset, false);
                                if (records.IsNullOrEmpty())
                                {
                                    logger.LogInformation($"GETTER - Não encontrado mais registros.");
                                }
                                DiagnosticUtils.LogMemory(logger, "");
                            }
                            else
                            {
                                logger.LogInformation($"GETTER - Consulta anterior retornou menos que o limite. Nova requisição não será efetuada.");
                                break;
                            }

                        }
                    }

                    // Set only after the loop; the consumer's do-while stops only when this is
                    // true and the queue is empty.
                    workerData.ConsultaFinalizada = true;
                    logger.LogInformation($"GETTER - Total de registros {totalRecords} adicionados no pool para tabela {tableName}.");

                }
                else
                {
                    // Nothing to fetch: the entry is finished with the control record unchanged,
                    // so the consumer just persists it.
                    workerData.ControleSincronizacao = controle;
                    workerData.ConsultaFinalizada = true;
                    logger.LogInformation("GETTER - Tabela " + tableName + " já está atualizada.");
                }

            }
            catch (Exception ex)
            {
                // Rolls back the shared transaction and rethrows with the entity name and the
                // innermost message, keeping the original as inner exception.
                this.transaction.Rollback();
                string msg = ex.GetBaseException().Message;
                throw new Exception("Erro ao executar consulta de dados para entidade " + entityType.Name + ": " + msg, ex);
            }
        }

        // Método auxiliar para validar se pode anular campo Imagem
        private bool DeveAnularImagem(T entity, string campo, long? limiteDiasEnvioCampoImagem)
        {
            // Returns true only when a day limit is configured, the field is "Imagem", the runtime
            // type is listed in modulosPermitidosAnulaveis and the record is older than the limit.
            // Example: limit 30 and a registration date 31 calendar days ago gives 31 > 30, so the
            // image is skipped; at 30 days it is still downloaded.
            if (limiteDiasEnvioCampoImagem == null)
                return false;

            if (!string.Equals(campo, CAMPO_IMAGEM, StringComparison.CurrentCultureIgnoreCase))
                return false;

            // Looks up the runtime type of the entity, not T, to find which date property to read.
            if (!modulosPermitidosAnulaveis.TryGetValue(entity.GetType(), out string propriedadeData))
                return false;

            // The listed date property must hold a non-null DateTime, because its value is unboxed
            // directly.
            DateTime dataCadastro = (DateTime)ObjectUtils.GetPropertyValue(entity, propriedadeData);

            // Only dates are compared, in local time, so the time of day does not change the day
            // count.
            double diasDesdeCadastro = (DateTime.Now.Date - dataCadastro.Date).TotalDays;

            if (diasDesdeCadastro > limiteDiasEnvioCampoImagem)
                return true;

            return false;
        }


        /// <summary>
        /// Consumer side, synchronous: blocks with Thread.Sleep while waiting, and runs until the
        /// producer has finished and the queue is drained.
        /// </summary>
        public void SaveDataParaWorker(
            ConcurrentDictionary<Type, WorkerData> syncWorkerData,
            CancellationToken token = default,
            Action<CallbackInfo> callbackProgress = null,
            int progressao = 0,
            int total = 0)
        {
            try
            {
                logger.LogInformation("SAVE - Iniciando gravação para " + tableName + ".");

                int totalRecords = 0;
                string pontuacao = "...";

                // Polls every 300 ms until the producer registers this type, showing a growing row
                // of dots; when the text reaches 10 dots Split yields 11 parts and it restarts at
                // one dot, so at most 9 are shown.
                while (!syncWorkerData.ContainsKey(entityType))
                {
                    if (pontuacao.Split('.').Count() > 10)
                        pontuacao = ".";

                    SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_RECEBENDOREGISTROS(), progressao, total, pontuacao);
                    pontuacao = pontuacao + ".";

                    Thread.Sleep(TimeSpan.FromMilliseconds(300));
                    // Cancellation is checked on every wait step, so a stopped producer cannot
                    // leave this loop waiting forever once the token is cancelled.
                    VerificaSolicitacaoCancelamento(token);
                }

                WorkerData workerData = syncWorkerData[entityType];
                // Snapshot of the rows queued at this moment, used as the progress denominator;
                // the producer may still be adding pages.
                int totalEntities = workerData.Entities.SelectMany(s => s).Count();
                // Counts loop passes since the last non-empty batch; it is reset after every batch
                // and only logged at the end.
                int tentativas = 0;

                logger.LogInformation("---");
                logger.LogInformation("Início - Obtendo dados do pool para " + tableName);

                do
                {
                    tentativas++;
                    // When the queue is empty TryDequeue leaves records null, which the next check
                    // treats as empty.
                    workerData.Entities.TryDequeue(out IEnumerable<object> records);

                    if (pontuacao.Split('.').Count() > 10)
                        pontuacao = ".";

                    SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_RECEBENDOREGISTROS(), progressao, total, pontuacao);
                    pontuacao = pontuacao + ".";

                    // An empty dequeue sleeps 300 ms while the producer is still running; once it
                    // has finished, the control record it set is persisted instead.
                    if (records.IsNullOrEmpty())
                    {
                        if (!workerData.ConsultaFinalizada)
                        {
                            Thread.Sleep(TimeSpan.FromMilliseconds(300));
                        }
                        else if ((workerData.ConsultaFinalizada) && records.IsNullOrEmpty())
                        {
                            logger.LogInformation("Não há registros a sincronizar para " + entityType.Name + ".");
                            statusSincronizacaoService.UpdateControle(workerData.ControleSincronizacao);
                        }
                    }
                    else
                    {
                        logger.LogInformation($"SAVE - Processando {records.Count()} registros para {tableName}.");
                        DiagnosticUtils.LogMemory(logger);

                        // Each batch gets its own transaction; the cancellation check sits before
                        // Commit, so cancelling mid-batch rolls that batch back in the catch.
                        this.transaction.Begin();
                        // Valid because the producer enqueues IEnumerable<T> pages.
                        IEnumerable<T> @entities = (IEnumerable<T>)records;
                        EntityExecutionData ret = ExecutarGravacao(entities, workerData.FirstTime, workerData.ControleSincronizacao, callbackProgress, progressao, total, totalEntities);
                        // A zero counter means the last batch reached the old denominator, so the
                        // queue is counted again for the next progress text.
                        if (registrosProcessados == 0)
                        {
                            totalEntities = workerData.Entities.SelectMany(s => s).Count();
                        }
                        VerificaSolicitacaoCancelamento(token);
                        this.transaction.Commit();
                        // Runs after Commit, so the server is only told about rows already
                        // committed locally.
                        ConfirmarGravacao(@entities, workerData.DCTableName);

                        totalRecords = totalRecords + ret.TotalRecords;
                        // Forces a full collection after each batch so memory from processed pages
                        // is released before the next dequeue.
                        GC.Collect();
                        GC.WaitForPendingFinalizers();

                        DiagnosticUtils.LogMemory(logger);

                        tentativas = 0;
                    }

                    VerificaSolicitacaoCancelamento(token);


                } while (!workerData.ConsultaFinalizada || !workerData.Entities.IsEmpty);


                logger.LogInformation($"Fim - Obtendo dados do pool para {tableName} - {tentativas} tentativas");
                logger.LogInformation($"SAVE - Total de registros {totalRecords} inseridos/atualizados para tabela {tableName}.");
                logger.LogInformation("---");

            }
            catch (Exception ex)
            {
                // Rolls back the current batch; batches committed earlier stay committed.
                this.transaction.Rollback();
                string msg = ex.GetBaseException().Message;
                throw new Exception("Erro ao executar gravação de dados para entidade " + entityType.Name + ": " + msg, ex);
            }
        }

        private void ConfirmarGravacao(IEnumerable<T> records, DCTableName dcTableName)
        {
            // Splits the committed rows into chunks of the page size and confirms each one
            // synchronously. Example: 1200 rows with size 500 gives three calls of 500, 500 and
            // 200 rows, logged as 1 to 3 of 3.
            IEnumerable<IEnumerable<T>> listRecords = records.Partition(dcTableName.TamanhoLoteTransferencia ?? 500);
            int i = 0;

            foreach (IEnumerable<T> @entities in listRecords)
            {
                i++;

                logger.LogInformation($"SAVE - Confirmando Gravação de {@entities.Count()} registros para {tableName}: {i} de {listRecords.Count()}.");
                graphQLControle.ConfirmarGravacaoRegistro(dcTableName.IdTable, @entities).WaitExecution();
            }
        }


        /// <summary>
        /// Gera data de controle
        /// </summary>
        /// <returns></returns>
        public EntityExecutionData ExecutarGravacao(
            IEnumerable<T> entities,
            bool firstTime,
            ControleSincronizacao controle,
            Action<CallbackInfo> callbackProgress = null,
            int progressao = 0,
            int total = 0,
            int totalEntities = 0)
        {
            // Applies one batch and returns how many rows it handled plus the UpdatedAt of the
            // last row in iteration order, which is also written to the control record. The caller
            // owns the transaction around this call.
            EntityExecutionData entityExecutionData = new EntityExecutionData();

            logger.LogInformation("Iniciando processamento....");
            DiagnosticUtils.LogMemory(logger);

            // A zero denominator means the caller had no queue snapshot, so the batch size is
            // used.
            if (totalEntities == 0)
            {
                totalEntities = entities.Count();
            }

            // First load inserts every row without checking whether it already exists locally.
            if (firstTime)
            {
                logger.LogInformation("Carga inicial. Executando somente inserts.");

                foreach (var entity in entities)
                {

                    // Marked as synced before mapping so the inserted copy carries the flag and is
                    // not pushed back to the server.
                    entity.Synced = true;
                    T mappedEntity = this.mapper.Map<T>(entity);
                    repository.InsertNoResult(mappedEntity);
                    cascadeProcessor.CascadeInsert(entity);
                    entityExecutionData.LastSync = entity.UpdatedAt;
                    entityExecutionData.TotalRecords++;
                    registrosProcessados++;

                    // On first load the counter text is shown only when there are more than 6 rows
                    // in total; the incremental branch shows it whenever the total is above zero.
                    string msg = totalEntities > 6 ? $"({registrosProcessados} {TZ.TXT_DE().ToLower()} {totalEntities})" : string.Empty;
                    SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_RECEBENDOREGISTROS(), progressao, total, msg);

                    // The first-load branch resets the counter inside the loop, the incremental
                    // branch after it.
                    if (registrosProcessados == totalEntities)
                    {
                        registrosProcessados = 0;
                    }
                }

                DiagnosticUtils.LogMemory(logger);
            }
            else
            {
                logger.LogInformation("Carga incremental. Inserindo/Atualizando registros..");

                // Consultando e gravando novos registros (insert ou update):
                foreach (var entity in entities)
                {
                    // Marcando como synced, para que o sistema cliente não envie a linha de volta na hora do push
                    entity.Synced = true;

                    // Rows are matched by IdSync; a miss means the row is new and is inserted.
                    T localEntity = repository.GetById(entity.IdSync);

                    if (localEntity != null)
                    {
                        DateTime dataAlteracao = entity.UpdatedAt;

                        // Rows whose UpdatedAt equals the local one are skipped but still counted
                        // and still move LastSync.
                        if (!dataAlteracao.Equals(localEntity.UpdatedAt))
                        {
                            logger.LogInformation("Atualizando entidade " + entityType.Name + " - Id " + entity.IdSync.ToString());
                            // The conflict strategy sees the local and incoming versions before
                            // the mapper copies the incoming values onto the local instance.
                            conflictStrategy.OnUpdate(localEntity, entity);
                            T modifiedEntity = this.mapper.Map(entity, localEntity);
                            repository.UpdateNoResult(modifiedEntity);
                            // Cascade runs with the incoming entity, after the update.
                            cascadeProcessor.CascadeUpdate(entity);
                        }                        

                    }
                    else
                    {
                        logger.LogInformation("Inserindo entidade " + entityType.Name + " - Id " + entity.IdSync.ToString());
                        T mappedEntity = this.mapper.Map<T>(entity);
                        repository.InsertNoResult(mappedEntity);
                        cascadeProcessor.CascadeInsert(entity);
                    }

                    entityExecutionData.LastSync = entity.UpdatedAt;
                    entityExecutionData.TotalRecords++;
                    registrosProcessados++;

                    string msg = totalEntities > 0 ? $"({registrosProcessados} {TZ.TXT_DE().ToLower()} {totalEntities})" : string.Empty;
                    SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_RECEBENDOREGISTROS(), progressao, total, msg);
                }

                if (registrosProcessados == totalEntities)
                {
                    registrosProcessados = 0;
                }

                DiagnosticUtils.LogMemory(logger);
            }

            // LastSync has a value only when the batch had at least one row; SaveDataParaWorker
            // only calls this with non-empty batches.
            logger.LogInformation("Atualizando data de controle de sincronização para entidade " + entityType.Name + " e data " + entityExecutionData.LastSync.Value.ToIsoReadableWithMilis() + "..");
            controle.LastSync = (DateTime)entityExecutionData.LastSync;
            // Persisted after every batch, so LastSync moves forward batch by batch.
            statusSincronizacaoService.UpdateControle(controle);

            DiagnosticUtils.LogMemory(logger);

            return entityExecutionData;
        }

        /// <summary>
        /// Applies logical deletions only. On a first run it records a starting point and returns;
        /// later runs page deletions from LastDelete and delete them locally one transaction per
        /// page.
        /// </summary>
        public async Task GetDeleteLogico(IEnumerable<CRM.Entidades.entidades.DCTableName> dcTableNames, IEnumerable<ControleSincronizacao> controlesSincronizacao, CancellationToken token = default)
        {
            try
            {
                // Fixed to Logica, so DeveBuscarDelecao always takes its cached-count path here.
                TipoExclusao tipoExclusao = TipoExclusao.Logica;
                string descricaoTipoExclusao = tipoExclusao.ToString();

                CRM.Entidades.entidades.DCTableName dcTableName = GetDCTableName(dcTableNames);

                DateTime? lastDelete = statusSincronizacaoService.GetOrNewControlesSincronizacaoWithCommit(controlesSincronizacao, dcTableName)?.LastDelete;
                bool firstTime = lastDelete == null;
                DateTime minimumDateTime = lastDelete == null ? DateTime.MinValue : (DateTime)lastDelete;

                // With no LastDelete yet, nothing is deleted: the server's LastDeleteTimestamp (or
                // MinValue) becomes the starting point for the next run.
                if (firstTime)
                {
                    logger.LogInformation("Não há controle de deleções " + descricaoTipoExclusao + " para " + entityType.Name + ". Inicializando.");
                    DateTime dataLastDelete = dcTableName.LastDeleteTimestamp == null ? DateTime.MinValue : (DateTime)dcTableName.LastDeleteTimestamp;
                    this.statusSincronizacaoService.UpdateLastDelete(entityType, dataLastDelete);
                    return;
                }
                
                if (DeveBuscarDelecao(tipoExclusao, dcTableName, minimumDateTime))
                {
                    int limit = dcTableName.TamanhoLoteTransferencia ?? 500;
                    int offset = 0;
                    int totalRecords = 0;

                    logger.LogInformation($"Consultando {limit} deleções {descricaoTipoExclusao} de registros a partir da data {minimumDateTime.ToIsoReadableWithMilis()} pulando {offset} registros...");

                    // The first deletion page starts at offset 0; minimumDateTime stays fixed for
                    // every page.
                    IEnumerable<CRM.Entidades.entidades.DeletedRecord> deletedRecords = await graphQLControle.GetDeletedRecords(
                        tableName,
                        tipoExclusao,
                        minimumDateTime,
                        limit,
                        offset);

                    // Unlike the fetch loop, this one always requests another page and stops only
                    // when a page comes back empty.
                    while (!deletedRecords.IsNullOrEmpty())
                    {
                        networkStatisticsService.CheckTransferRate();

                        this.transaction.Begin();
                        EntityExecutionData ret = ExecutarDelecaoLogica(deletedRecords);
                        VerificaSolicitacaoCancelamento(token);
                        this.transaction.Commit();

                        totalRecords = totalRecords + ret.TotalRecords;

                        // Confirmation happens after Commit and before the next page is requested.
                        ConfirmarDelecao(dcTableName, deletedRecords);
                        VerificaSolicitacaoCancelamento(token);

                        offset = offset + limit;
                        logger.LogInformation($"Consultando mais {limit} deleção {descricaoTipoExclusao} de registros a partir da data {minimumDateTime.ToIsoReadableWithMilis()} pulando {offset} registros...");
                        deletedRecords = await graphQLControle.GetDeletedRecords(
                        tableName,
                        tipoExclusao,
                        minimumDateTime,
                        limit,
                        offset);

                        if (deletedRecords.IsNullOrEmpty())
                        {
                            logger.LogInformation("Não encontrado mais deleção " + descricaoTipoExclusao + ".");
                        }
                    }

                    logger.LogInformation($"Total de registros {totalRecords} deletados [{descricaoTipoExclusao}]");
                }
                else
                {
                    logger.LogInformation("Não há deleção " + descricaoTipoExclusao + " a ser aplicadas na tabela " + tableName + ".");
                }
            }
            catch (Exception)
            {
                // Rolls back the page in progress and rethrows the original exception unchanged.
                this.transaction.Rollback();
                throw;
            }
        }

        private void ConfirmarDelecao(CRM.Entidades.entidades.DCTableName dcTableName, IEnumerable<DeletedRecord> deletedRecords)
        {
            // Same chunking as ConfirmarGravacao, using the table's page size or 500.
            IEnumerable<IEnumerable<CRM.Entidades.entidades.DeletedRecord>> listRecords = deletedRecords.Partition(dcTableName.TamanhoLoteTransferencia ?? 500);
            int i = 0;
            foreach (IEnumerable<DeletedRecord> records in listRecords)
            {
                i++;
                logger.LogInformation($"Confirmando Deleção Lógica de {records.Count()} registros para {tableName}: {i} de {listRecords.Count()}.");
                graphQLControle.ConfirmarRemocaoRegistro(dcTableName.IdTable, records).WaitExecution();
            }
        }

        private bool DeveBuscarDelecao(TipoExclusao tipoExclusao, CRM.Entidades.entidades.DCTableName dcTableName, DateTime minimumDateTime)
        {
            // Physical deletion compares the server timestamp with the local one; any other type
            // relies on the cached deleted-row count.
            DateTime? lastDeleteTimestamp = dcTableName.LastDeleteTimestamp;
            if(TipoExclusao.Fisica.Equals(tipoExclusao))
            {
                return DateUtils.IsGreatOrEqualThan(lastDeleteTimestamp, minimumDateTime);
            }
            else
            {
                // A positive RowCountDelete in the cached log state means logical deletions are
                // pending for this table.
                long totalDeletedRecord = entityCache.GetStatusTabela(dcTableName.IdTable).RowCountDelete;
                return totalDeletedRecord > 0;
            }
        }

        /// <summary>
        /// Deletes one page of logically deleted records by synchronization key and advances
        /// LastDelete to the newest DeletedAt in the page.
        /// </summary>
        public EntityExecutionData ExecutarDelecaoLogica(IEnumerable<CRM.Entidades.entidades.DeletedRecord> deletedRecords)
        {
            EntityExecutionData entityExecutionData = new EntityExecutionData();

            // An empty page returns zero with no LastSync and does not touch LastDelete.
            if (deletedRecords.IsNullOrEmpty())
            {
                return entityExecutionData;
            }

            // Keys are compared as strings by FindConflitos and DeleteInSynchronizationKey.
            List<string> keys = deletedRecords.Select(x => x.SynchronizationKey.ToString()).ToList();

            // Necessário pois no delete logico podem haver registros com conflito no mesmo campo UNIQUE (server-side)
            // entao antes de deletar o registro, o funcionario vai consultar se entre os registros do lote a ser
            // deletado tambem possui um registro com um valor conflituoso para campo UNIQUE
            // se ele existir, o funcionario irá para uma tabela de conflitos.
            // existe também a chance de o funcionario ter desativado por algum motivo a estratégia de conflito.
            // efetua verificação no registros com conflitos, coloca na lista de deleção e delete os mesmos:
            GerarConflitos(keys);

            // Runs after GerarConflitos, so conflicting rows are handed to the conflict strategy
            // before the key-based delete.
            repository.DeleteInSynchronizationKey(keys);

            entityExecutionData.TotalRecords = entityExecutionData.TotalRecords + deletedRecords.Count();

            // Uses the maximum DeletedAt, unlike saves, which keep the last row's UpdatedAt.
            // Example: DeletedAt values 10:00, 10:05, 10:02 give 10:05.
            entityExecutionData.LastSync = deletedRecords.Max(de => de.DeletedAt);
            logger.LogInformation("Atualizando data de controle de deleção logíca para entidade " + entityType.Name + " e data " + entityExecutionData.LastSync.Value.ToIsoReadableWithMilis() + "..");
            statusSincronizacaoService.UpdateLastDelete(entityType, (DateTime)entityExecutionData.LastSync);

            return entityExecutionData;
        }


        private void GerarConflitos(List<string> keys)
        {
            // Finds local rows that conflict with the keys to be deleted; each one is passed to
            // the conflict strategy's OnDelete.
            IEnumerable<T> conflitos = repository.FindConflitos(keys);

            if (!conflitos.IsNullOrEmpty())
            {
                foreach (T conflito in conflitos)
                {
                    conflictStrategy.OnDelete(conflito);
                }
            }
        }
    
        public DCLogstateTable GetStatusTabela(long idTable)
        {
            // Reads the same cached log state used by DeveBuscarDelecao.
            return entityCache.GetStatusTabela(idTable);
        }

        public void DeleteAll()
        {
            try
            {
                // Clears the whole local table for T in one transaction; on failure it rolls back
                // and rethrows.
                this.transaction.Begin();
                this.repository.DeleteAll();
                this.transaction.Commit();
            }
            catch (Exception)
            {
                this.transaction.Rollback();
                throw;
            }
        }

        public void Dispose()
        {
            // Only the GraphQL clients are disposed; the other injected services are left to their
            // owners.
            this.graphQLCrud?.Dispose();
            this.graphQLControle?.Dispose();
        }
        public void AtualizarRegistroEnviado(object record)
        {
            // The record must be a T, or the cast throws; the second argument is passed as false.
            repository.UpdateNoResult((T) record, false);
        }
    }
}
