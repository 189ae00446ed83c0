/*
 * Drives the client side of a synchronization: uploading pending local records, their byte-array
 * fields and deletion records to the server, and downloading server data with two cooperating
 * workers. Uploads walk the table types in the given order and page through pending records. They
 * classify each record by Version into inserts or updates, send a batch once either list reaches
 * 300, then upload binaries and mark records as sent inside local transactions. Downloads start a
 * query worker that waits for each table's server status and fills a shared ConcurrentDictionary,
 * while a write worker saves each table from it; a fault in either worker cancels their shared
 * linked token source. Per-entity work is done by generic services resolved from the service
 * provider for the runtime type and called by method name through reflection.
 */
using CRM;
using CRM.Entidades.entidades;
using CRM.Entidades.sincronizador;
using CRMSync.Client.GraphQL;
using CRMSync.Client.Models;
using CRMSync.Common.Database;
using CRMSync.Common.Extensions;
using CRMSync.Common.Models;
using CRMSync.Common.Reflections;
using CRMSync.Common.Repository;
using CRMSync.Common.Utils;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Drarator.Commom;
using static CRMSync.Common.Reflections.EntityUtils;

namespace CRMSync.Client.Services
{
    /// <summary>
    /// Holds no state of its own between calls beyond the resolved services. The send and
    /// control-creation methods each begin and commit the shared IDatabaseTransaction themselves
    /// and roll it back before rethrowing on any exception.
    /// </summary>
    public class SincronizadorClientService
    {

        /// <summary>
        /// Kept so that closed generic per-entity services and repositories can be resolved at call
        /// time for whatever entity type is being processed.
        /// </summary>
        private readonly IServiceProvider provider;
        private readonly ILogger<SincronizadorClientService> logger;
        private readonly SessionInfoHolder sessionInfoHolder;
        private readonly EntityCache entityCache;
        /// <summary>
        /// Shared by every method of this instance. Each send method opens it only after its
        /// network call returns, so it wraps the local confirmation writes and not the transfer
        /// itself.
        /// </summary>
        private readonly IDatabaseTransaction transaction;
        private readonly ISimpleRepository<DCDbId> repositoryDCDbId;
        private readonly ISimpleRepository<DeletedRecord> repositoryDeletedRecord;
        private readonly ISimpleRepository<DCTableName> repositoryDCTableName;
        private readonly ISimpleRepository<ControleSincronizacao> repositoryControleSincronizacao;
        private readonly StatusSincronizacaoService statusSincronizacaoService;
        private readonly IGraphQLControle graphQLControle;
        private readonly SincronizadorEntidadeCompleteClienteService sincronizadorEntidadeCompleteClienteService;
        private readonly CRMSync.Data.Cascade.SyncDependentsLoader syncDependentsLoader;
        private readonly NetworkStatisticsService networkStatisticsService;
        /// <summary>
        /// Resolves every dependency eagerly from the provider, so a missing required registration
        /// fails when this service is built rather than midway through a synchronization.
        /// </summary>
        public SincronizadorClientService(IServiceProvider serviceProvider)
        {
            this.provider = serviceProvider;
            sessionInfoHolder = provider.GetRequiredService<SessionInfoHolder>();
            logger = provider.GetRequiredService<ILogger<SincronizadorClientService>>();
            entityCache = provider.GetRequiredService<EntityCache>();
            transaction = provider.GetRequiredService<IDatabaseTransaction>();
            // Resolved with GetService, which returns null when no registration exists; the other
            // dependencies use GetRequiredService, which throws at construction instead.
            repositoryDCDbId = provider.GetService<ISimpleRepository<DCDbId>>();
            repositoryDeletedRecord = provider.GetRequiredService<ISimpleRepository<DeletedRecord>>();
            repositoryDCTableName = provider.GetRequiredService<ISimpleRepository<DCTableName>>();
            repositoryControleSincronizacao = provider.GetRequiredService<ISimpleRepository<ControleSincronizacao>>();
            statusSincronizacaoService = provider.GetRequiredService<StatusSincronizacaoService>();
            graphQLControle = serviceProvider.GetRequiredService<IGraphQLControle>();
            sincronizadorEntidadeCompleteClienteService = serviceProvider.GetRequiredService<SincronizadorEntidadeCompleteClienteService>();
            syncDependentsLoader = serviceProvider.GetRequiredService<CRMSync.Data.Cascade.SyncDependentsLoader>();
            networkStatisticsService = serviceProvider.GetRequiredService<NetworkStatisticsService>();
        }
      
        /// <summary>
        /// Called between steps throughout. On a cancelled token it first reports the finalizing
        /// message through the progress callback and then throws OperationCanceledException. Inside
        /// the transactional methods that exception lands in their catch and rolls back the open
        /// transaction.
        /// </summary>
        private void VerificaSolicitacaoCancelamento(Action<CallbackInfo> callbackProgress, CancellationToken token)
        {
            if (token.IsCancellationRequested)
            {
                SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_CANCELAMENTOSOLICITADOFINALIZANDO());
                token.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// Uploads pending local changes for the upload-enabled tables in the order given. The
        /// insert, update and binary lists are not reset per table, so they accumulate across
        /// tables and one batch can mix entities from several tables. For example, 250 inserts from
        /// table A plus 100 from table B reach 350 while B is read, and are sent together. Anything
        /// still below the threshold at the end goes out in a final batch.
        /// </summary>
        public async Task EnviarDados(IEnumerable<Type> sortedTableList, Action<CallbackInfo> callbackProgress, CancellationToken token = default, bool confirmar = false)
        {
            var inserts = new List<SyncEntity>();
            var updates = new List<SyncEntity>();
            var binarios = new List<SyncEntity>();

            logger.LogInformation(TZ.TXT_PREPARANDOENVIODEDADOS());

            // Controls collected here are marked LocalSynced only after every batch, including the
            // final one, has been sent; a cancellation or exception anywhere leaves all of them
            // unchanged.
            var controlesToSync = new List<ControleSincronizacao>();
            // Dependents loaded by syncDependentsLoader over the whole run, across all tables;
            // used below to skip records that were already loaded as a dependent.
            var loaded = new List<SyncEntity>();
            int progressao = 0;
            int total = sortedTableList.Count();
            // Read once before the loop. A table is paged for upload only when it has an entry
            // here whose TableName is exactly equal, by case-sensitive string Equals.
            var controleEnviar = statusSincronizacaoService.GetControlesEnviar();

            foreach(Type entityType in sortedTableList)
            {
                progressao++;
                VerificaSolicitacaoCancelamento(callbackProgress, token);

                string tableName = entityType.GetTableName();
                // Tables not marked for upload are skipped before any control lookup, so they
                // never reach controlesToSync.
                if (!entityType.IsUploadEntity())
                {
                    logger.LogInformation($"Tabela {tableName} não envia dados.");
                    continue;
                }

                var controle = controleEnviar.Where(c=>c.TableName.Equals(tableName)).FirstOrDefault();
                if (controle != null)
                {
                    controlesToSync.Add(controle);
                    VerificaSolicitacaoCancelamento(callbackProgress, token);

                    var limit = 1000;
                    // The offset is never advanced, so each re-query reads from the start again.
                    // This relies on the repository no longer returning records that the just-sent
                    // batch marked as sent.
                    var offset = 0;
                    logger.LogInformation($"Consultando {limit} registros para envio da tabela {tableName}.");
                    var entities = GetAllToSync(entityType, offset, limit);
                    logger.LogInformation($"Encontrados {entities.Count()} registros para envio da tabela {tableName}.");
                    VerificaSolicitacaoCancelamento(callbackProgress, token);

                    // The page is emptied by the loop below, so this loop repeats only when a
                    // batch was sent and the re-query returned more records. A page that leaves
                    // both lists under 300 ends the table, and its records wait in the lists for
                    // the next table or the final send.
                    while (!entities.IsNullOrEmpty())
                    {
                        // Loads dependents for the whole page before classification, so records
                        // already loaded as dependents are skipped below.
                        var loadedHere = await syncDependentsLoader.Load(entities);
                        if (!loadedHere.IsNullOrEmpty())
                            loaded.AddRange(loadedHere);

                        // Iterates over a copy because records are removed from entities inside
                        // the loop.
                        foreach (var entity in entities.ToList())
                        {
                            VerificaSolicitacaoCancelamento(callbackProgress, token);
                            // A record is classified only when no entry with the same IdSync and
                            // the same concrete type is in "loaded". A matching record is removed
                            // from "entities" without being classified.
                            if (!loaded.Where(e => e.IdSync.Equals(entity.IdSync) && e.GetType().Equals(entity.GetType())).Any())
                            {
                                // Version 0 is treated as a new record. EnviarInserts later stores
                                // the server's returned Version on it.
                                if (entity.Version == 0)
                                    inserts.Add(entity);
                                else
                                    updates.Add(entity);

                                // A record whose type has byte-array fields is listed twice, once
                                // as an insert or update and once in binarios, because its bytes
                                // go in a separate upload after the row itself.
                                if (entity.GetType().HasByteArrayFields())
                                    binarios.Add(entity);
                            }

                            entities.Remove(entity);
                        }

                        // Each pass adds the byte-array entries of the dependents loaded in this
                        // pass to binarios.
                        if (!loadedHere.IsNullOrEmpty())
                            foreach (var entity in loadedHere)
                                if(entity.GetType().HasByteArrayFields())
                                    binarios.Add(entity);

                        VerificaSolicitacaoCancelamento(callbackProgress, token);

                        // Threshold check against 300. A first page of 1000 records with 600
                        // inserts and 400 updates triggers a send of all 1000 plus their binaries.
                        // The lists are then replaced with new empty ones and the table is queried
                        // again.
                        if ((inserts.Count() >= 300) || (updates.Count() >= 300))
                        {
                            await ExecutarEnvioLote(inserts, updates, binarios, callbackProgress, confirmar, token, progressao, total);
                            inserts = new List<SyncEntity>();
                            updates = new List<SyncEntity>();
                            binarios = new List<SyncEntity>();

                            logger.LogInformation($"Consultando mais {limit} registros para envio da tabela {tableName}.");
                            entities = GetAllToSync(entityType, offset, limit);
                            logger.LogInformation($"Encontrados mais {entities.Count()} registros para envio da tabela {tableName}.");
                        }

                        VerificaSolicitacaoCancelamento(callbackProgress, token);

                        if (entities.IsNullOrEmpty())
                            logger.LogInformation($"Não encontrado mais registro para envio da tabela {tableName}.");
                    }
                }
                else
                {
                    logger.LogInformation($"Todos registros da tabela {tableName} já foram enviados.");
                }

                VerificaSolicitacaoCancelamento(callbackProgress, token);

                SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_PREPARANDOENVIODEDADOS(), progressao, total);
            }

            VerificaSolicitacaoCancelamento(callbackProgress, token);
            // Sends whatever is left from all tables, even when only binaries remain.
            if(!inserts.IsNullOrEmpty() || !updates.IsNullOrEmpty() || !binarios.IsNullOrEmpty())
            {
                SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_ENVIANDOULTIMOSREGISTROS(), progressao, total);
                await ExecutarEnvioLote(inserts, updates, binarios, callbackProgress, confirmar, token, progressao, total);
            }

            VerificaSolicitacaoCancelamento(callbackProgress, token);

            // Reached only when no batch failed. Each control is saved through the status service
            // one by one, outside any transaction opened here.
            if (!controlesToSync.IsNullOrEmpty())
                foreach(var item in controlesToSync)
                {
                    item.LocalSynced = true;
                    statusSincronizacaoService.UpdateControle(item);
                }
        }


        /// <summary>
        /// Sends one accumulated batch in a fixed order: inserts, then updates, then binaries. With
        /// binaries last, a record with byte-array fields is first saved with Synced false by
        /// EnviarInserts or EnviarUpdates. It is set to true only by EnviarBinarios, after its
        /// bytes are uploaded.
        /// </summary>
        private async Task ExecutarEnvioLote(List<SyncEntity> inserts, List<SyncEntity> updates, List<SyncEntity> binarios, Action<CallbackInfo> callbackProgress, bool confirmar, CancellationToken token, int progressao, int total)
        {
            if (!inserts.IsNullOrEmpty())
            {
                await ExecutarEnvioLoteParticao(inserts, TipoEnvio.Insert, callbackProgress, token, progressao, total);
            }
            else
            {
                logger.LogInformation("  Não encontradas inserções para envio...");
            }

            VerificaSolicitacaoCancelamento(callbackProgress, token);

            if (!updates.IsNullOrEmpty())
            {
                await ExecutarEnvioLoteParticao(updates, TipoEnvio.Update, callbackProgress, token, progressao, total);
            }
            else
            {
                logger.LogInformation("  Não encontrados updates para envio...");
            }

            VerificaSolicitacaoCancelamento(callbackProgress, token);

            if (!binarios.IsNullOrEmpty())
            {
                await EnviarBinarios(binarios, callbackProgress, token, progressao, total);
            }
            else
            {
                logger.LogInformation("  Não encontrados binários para envio...");
            }

            VerificaSolicitacaoCancelamento(callbackProgress, token);
        }

        /// <summary>
        /// Splits one list into groups of 300 with Partition and sends each group in turn. A
        /// failure in one group's send or confirmation aborts the remaining groups, while groups
        /// already confirmed stay committed. A TipoEnvio other than Insert or Update only produces
        /// log lines.
        /// </summary>
        private async Task ExecutarEnvioLoteParticao(List<SyncEntity> records, TipoEnvio tipoEnvio, Action<CallbackInfo> callbackProgress, CancellationToken token, int progressao, int total)
        {
            string descricaoEnvioLote = tipoEnvio.ToString();
            logger.LogInformation($"  Enviando {records.Count()} {descricaoEnvioLote} em lotes de {300}...");
           
            var partitions = records.Partition(300);
            int partitionIndex = 0;
            int partitionCount = partitions.Count();
            foreach (var partition in partitions)
            {
                partitionIndex++;
                logger.LogInformation($"  Enviando partição de {descricaoEnvioLote} {partitionIndex} de {partitionCount}...");
                if (TipoEnvio.Insert.Equals(tipoEnvio))
                {
                    await EnviarInserts(partition, callbackProgress, token, progressao, total);
                }
                else if (TipoEnvio.Update.Equals(tipoEnvio))
                {
                    await EnviarUpdates(partition, callbackProgress, token, false, progressao, total);
                }
            }

        }

        /// <summary>
        /// Builds the closed ISynchronizationRepositoryClient type for the runtime entity type,
        /// resolves it and calls its GetAllToSync by name with skip and take. nameof keeps the
        /// method name in step with the interface at compile time, but the argument list is only
        /// checked when the reflective call runs. The result is materialized into a list so callers
        /// can remove items from it.
        /// </summary>
        private IList<SyncEntity> GetAllToSync(Type entityType, int skip, int take)
        {
            Type syncRepositoryType = typeof(ISynchronizationRepositoryClient<>).CreateType(entityType);
            var syncRepositoryInstance = provider.GetRequiredService(syncRepositoryType);
            var methodName = nameof(ISynchronizationRepositoryClient<SyncEntity>.GetAllToSync);
            return syncRepositoryInstance.Invoke<IEnumerable<SyncEntity>>(methodName, skip, take).ToList();
        }

        /// <summary>
        /// Reloads a record by its IdSync through the same reflective repository lookup, calling
        /// GetById on the repository for the record's runtime type.
        /// </summary>
        private SyncEntity GetFullRecord(SyncEntity record)
        {
            Type type = record.GetType();
            var id = record.IdSync.Value;
            Type syncRepositoryType = typeof(ISynchronizationRepositoryClient<>).CreateType(type);
            var syncRepositoryInstance = provider.GetRequiredService(syncRepositoryType);
            var methodName = nameof(ISynchronizationRepositoryClient<SyncEntity>.GetById);
            return syncRepositoryInstance.Invoke<SyncEntity>(methodName, id);
        }

        /// <summary>
        /// Persists a record after sending by calling AtualizarRegistroEnviado on the generic
        /// client service for the record's own runtime type. It runs inside whichever transaction
        /// the caller has open.
        /// </summary>
        private void AtualizarRegistroEnviado(object record)
        {
            Type entityType = typeof(SincronizadorEntidadeClienteService<>).CreateType(record.GetType());
            var entityClientService = provider.GetRequiredService(entityType);
            var methodName = nameof(SincronizadorEntidadeClienteService<SyncEntity>.AtualizarRegistroEnviado);
            entityClientService.Invoke(methodName, record);
        }

        /// <summary>
        /// Sends one group of new records and stores what the server returned for each. The server
        /// call finishes before the local transaction begins, so a rollback here undoes only local
        /// changes and not what the server already accepted.
        /// </summary>
        private async Task EnviarInserts(IEnumerable<object> records, Action<CallbackInfo> callbackProgress, CancellationToken token = default, int progressao = 0, int total = 0)
        {
            try
            {
                ValidarIds(records);

                logger.LogInformation("  Enviando inserções...");
                SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_PREPARANDOENVIODEDADOS(), progressao, total, TZ.TXT_ENVIANDODADOS());
                var registros = await graphQLControle.EnviarInserts(records.Cast<SyncEntity>(), callbackProgress, progressao, total);

                logger.LogInformation("  Confirmando envio de inserções...");
                transaction.Begin();
                foreach (var record in records)
                {
                    // Matches each local record to the server result by IdSync and by class name
                    // as EntityName. First throws when no result matches, which rolls back every
                    // change of this group.
                    var operationResult = registros.First(r => r.Id.Equals(((SyncEntity)record).IdSync) && r.EntityName.Equals(record.GetType().Name));
                    var entity = (SyncEntity)record;
                    entity.SynchronizationKey = operationResult.SynchronizationKey;
                    // Version.Value requires the server to return a version for each insert.
                    entity.Version =  operationResult.Version.Value;
                    // Records with byte-array fields stay unsynced here so that EnviarBinarios can
                    // finish them later in the same batch.
                    entity.Synced = !record.GetType().HasByteArrayFields();
                    AtualizarRegistroEnviado(entity);
                    SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_PREPARANDOENVIODEDADOS(), progressao, total, TZ.TXT_CONFIRMANDOENVIODENOVOSREGISTROS());
                }

                transaction.Commit();
                // Checked only after the commit, so a cancellation at this point leaves this group
                // confirmed locally.
                VerificaSolicitacaoCancelamento(callbackProgress, token);
                logger.LogInformation("  Envio de inserções confirmadas com sucesso ...");
            }
            catch
            {
                transaction.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Runs before every send. When DuplicationCheckerUtils reports a failure, it throws a
        /// plain Exception whose message joins the localized text with the checker's message, so
        /// nothing of the group is sent.
        /// </summary>
        public void ValidarIds(IEnumerable<object> records)
        {
            logger.LogInformation("  Verificando registros para processar envio...");
            var validation = DuplicationCheckerUtils.CheckSynchronizationKeyInAllEntity(records);
            if (!validation.Success)
                throw new Exception($"{TZ.TXT_NAOEPOSSIVELPROCESSARENVIOREGISTROSPOISHAREGISTROSD()} {validation.Message}");
        }

        /// <summary>
        /// Works like EnviarInserts, but nothing from the server is stored. After the send, each
        /// record only gets its Synced flag and is persisted, all in one transaction.
        /// </summary>
        private async Task EnviarUpdates(IEnumerable<object> records, Action<CallbackInfo> callbackProgress, CancellationToken token = default, bool confirmar = false, int progressao = 0, int total = 0)
        {
            try
            {
                ValidarIds(records);

                logger.LogInformation("  Enviando updates...");
                SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_PREPARANDOENVIODEDADOS(), progressao, total, TZ.TXT_ENVIANDOATUALIZACAODEREGISTROS());
                await graphQLControle.EnviarUpdates(records.Cast<SyncEntity>());

                logger.LogInformation("  Confirmando envio de updates...");
                 transaction.Begin();
                foreach (SyncEntity record in records)
                {
                    record.Synced = !record.GetType().HasByteArrayFields();
                    AtualizarRegistroEnviado(record);
                    SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_PREPARANDOENVIODEDADOS(), progressao, total, TZ.TXT_CONFIRMANDOATUALIZACAODEREGISTROS());
                }

                transaction.Commit();
                VerificaSolicitacaoCancelamento(callbackProgress, token);
                logger.LogInformation("  Envio de updates confirmados com sucesso ...");

            }
            catch
            {
                transaction.Rollback();
                throw;
            }

        }

        /// <summary>
        /// Uploads the byte-array fields of each record, one field at a time, through
        /// FileClientManager. The bytes are read from a freshly loaded full record rather than from
        /// the instance in the list.
        /// </summary>
        private async Task EnviarBinarios(IEnumerable<object> records, Action<CallbackInfo> callbackProgress, CancellationToken token = default, int progressao = 0, int total = 0)
        {
            try
            {
                ValidarIds(records);

                FileClientManager fileClientManager = provider.GetService<FileClientManager>();

                logger.LogInformation("  Enviando updates...");
                SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_PREPARANDOENVIODEDADOS(), progressao, total, TZ.TXT_ENVIANDOATUALIZACAODEREGISTROS());
                foreach (SyncEntity record in records)
                {
                    // The runtime class name, not GetTableName, is what goes to the file upload
                    // and the messages.
                    var tableName = record.GetType().Name;
                    logger.LogInformation($"  Carregando registro completo para {tableName} id {record.IdSync}...");
                    var full = GetFullRecord(record);
                    // A record that cannot be reloaded stops the whole upload with an exception
                    // naming table and id; records finished before it stay committed.
                    if (full == null)
                    {
                        throw new Exception(string.Format(TZ.TXT_NAOENCONTRADOREGISTROPARA0ID1PARAENVIARBINARIO(), tableName, record.IdSync)); 
                    }
                    logger.LogInformation($"  Enviando binário para {tableName} id {record.IdSync}...");
                    var binarios = full.GetByteArrayFields();

                    // Each pair is a field name and its bytes; a full record with several
                    // byte-array fields makes one upload call per field.
                    foreach (var (fieldName, byteArray) in binarios)
                    {
                        await fileClientManager.EnviarBinario(tableName, record.IdSync.Value, fieldName, byteArray, callbackProgress, progressao, total);
                    }

                    SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_PREPARANDOENVIODEDADOS(), progressao, total, TZ.TXT_CONFIRMANDOATUALIZACAODEREGISTROS());
                    logger.LogInformation($"  Confirmando envio de binário para {tableName} id {record.IdSync}...");
                    // Each record gets its own short transaction after its uploads, so progress is
                    // kept per record: if the fifth of ten records fails, the first four stay
                    // marked as Synced.
                    transaction.Begin();
                    record.Synced = true;
                    AtualizarRegistroEnviado(record);
                    transaction.Commit();
                }

                logger.LogInformation("  Envio de todos campos binários realizados com sucesso.");
                VerificaSolicitacaoCancelamento(callbackProgress, token);
            }
            catch
            {
                transaction.Rollback();
                throw;
            }

        }

        /// <summary>
        /// Sends local deletion records, oldest DeletedAt first, then removes them locally in a
        /// single transaction.
        /// </summary>
        public async Task EnviarDeletes(Action<CallbackInfo> callbackProgress, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation("  Preparando envio de remoções...");
                var orderBy = EntitySorter.OrderBy<DeletedRecord>(o => o.DeletedAt);
                var deletedRecords = repositoryDeletedRecord.GetAll(orderBy);

                if (!deletedRecords.IsNullOrEmpty())
                {
                    // Only deletion records whose TableName is an upload entity go into the list
                    // sent to the server.
                    var list = deletedRecords.Where(item => item.TableName.IsUploadEntity());
                    logger.LogInformation("  Enviando remoções...");
                    SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_ENVIANDOREMOCOES());
                    await graphQLControle.EnviarDeletes(list);

                    logger.LogInformation("  Confirmando envio de remoções...");
                    int progressao = 0;
                    int total = deletedRecords.Count();
                    transaction.Begin();
                    // Each removed record advances the progress count against the total of all
                    // records read.
                    foreach (DeletedRecord item in deletedRecords)
                    {
                        repositoryDeletedRecord.Delete(item);
                        progressao++;
                        SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_CONFIRMANDOREMOCOES(), progressao, total);
                    }

                    // The cancellation check sits before Commit. Cancelling at this point rolls
                    // back the local removals and the records stay for a later run, even though
                    // the server already received them.
                    VerificaSolicitacaoCancelamento(callbackProgress, token);

                    transaction.Commit();
                    logger.LogInformation("  Envio de remoções confirmados com sucesso ...");
                }
                else
                {
                    logger.LogInformation("Não há remoções para enviar.");
                }
            }
            catch
            {
                transaction.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Creates a control row with LocalSynced true for each download table that has none yet,
        /// all in one transaction. A table counts as present when a stored TableName, lowercased,
        /// equals the type's table name. The return value is a lazy Concat of the given controls
        /// and the new ones.
        /// </summary>
        private IEnumerable<ControleSincronizacao> InserirControleSincronizacaoNaoExiste(IEnumerable<Type> downloadEntities, IEnumerable<ControleSincronizacao> controlesSincronizacao)
        {
            try
            {
                List<ControleSincronizacao> newControles = new List<ControleSincronizacao>();
                transaction.Begin();
                foreach (var entity in downloadEntities)
                {
                    string tableName = entity.GetTableName();
                    if (!controlesSincronizacao.Any(e => e.TableName.ToLower().Equals(tableName)))
                    {
                        var controle = new ControleSincronizacao { TableName = tableName, LocalSynced = true };
                        statusSincronizacaoService.InsertControle(controle);
                        newControles.Add(controle);
                    }
                }
                transaction.Commit();
                return controlesSincronizacao.Concat(newControles);
            }
            catch
            {
                transaction.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Downloads server data with two workers sharing syncWorkerData: a query worker that fills
        /// it table by table and a write worker that saves from it. Both cover only the
        /// download-enabled types, in the given order. Control rows are completed before either
        /// worker starts, and the combined list is what the query worker receives.
        /// </summary>
        public async Task ReceberDadosComWorker(IEnumerable<Type> sortedTableList, Action<CallbackInfo> callbackProgress, CancellationToken token = default)
        {
            var dcTableNames = repositoryDCTableName.GetAll();
            var controlesSincronizacao = repositoryControleSincronizacao.GetAll();
            var downloadEntities = sortedTableList.Where(entity => entity.IsDownloadEntity()).ToList();
            int total = downloadEntities.Count();
            
            if (DiagnosticUtils.IsDebug())
            {
                SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_PREPARANDOCONTROLEDESINCRONIZACAO());
            }

            controlesSincronizacao = InserirControleSincronizacaoNaoExiste(downloadEntities, controlesSincronizacao);

            // Linked to the caller's token but cancellable on its own. CreateSyncWorker cancels it
            // when either worker faults, which stops the other worker without cancelling the
            // caller's token.
            var cancelSignal = CancellationTokenSource.CreateLinkedTokenSource(token); // cancelamento por problemas de thread
            // Shared between the two workers running on different threads, hence a
            // ConcurrentDictionary keyed by entity type.
            ConcurrentDictionary<Type, WorkerData> syncWorkerData = new ConcurrentDictionary<Type, WorkerData>();

            VerificaSolicitacaoCancelamento(callbackProgress, token);
            if (DiagnosticUtils.IsDebug())
            {
                SincronizadorManager.MostrarFeedback(callbackProgress, string.Format(TZ.TXT_CONSULTANDODADOSPARA0TABELAS(), total));
            }

            // Iniciar consultas das tabelas
            Task taskConsulta = CreateSyncWorker(
                () => ManterPoolParaGravacao(syncWorkerData, downloadEntities, dcTableNames, controlesSincronizacao, callbackProgress, token: cancelSignal.Token),
                "Consulta",
                cancelSignal);

            VerificaSolicitacaoCancelamento(callbackProgress, token);
            // Iniciar salvamento dos dados da consulta
            Task taskGravacao = CreateSyncWorker(
                () => GravarDadosDoPool(
                    syncWorkerData,
                    downloadEntities,
                    callbackProgress, 
                    token: cancelSignal.Token),
                "Gravação",
                cancelSignal);

            VerificaSolicitacaoCancelamento(callbackProgress, token);

            // Completes when both workers end. If one faulted, its rethrown exception surfaces
            // here, while the other worker, cancelled through the shared source, ends as
            // cancelled.
            await Task.WhenAll(taskConsulta, taskGravacao);
        }

        /// <summary>
        /// Runs an action on a LongRunning task and returns the continuation, not the task itself.
        /// On a fault the continuation logs the base exception, cancels cts and rethrows, so the
        /// returned task faults. The continuation is registered with cts.Token and
        /// LazyCancellation, so a cancelled cts cancels it only after its antecedent has finished.
        /// The returned task therefore never ends while the action is still running.
        /// </summary>
        private Task CreateSyncWorker(Action action, string descricaoTask, CancellationTokenSource cts)
        {
            return Task.Factory.StartNew(() =>
            {
                action();
                logger.LogInformation($"Finalizando tarefa {descricaoTask} com sucesso.");
            }, cts.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default).ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    Exception exception = task.Exception.GetBaseException();
                    logger.LogError(exception, $"Finalizando tarefa {descricaoTask} com exceção.");
                    cts.Cancel();
                    throw exception;
                }
            }, cts.Token, TaskContinuationOptions.LazyCancellation, TaskScheduler.Default);
        }

        /// <summary>
        /// Query worker. With MaxDegreeOfParallelism 1, Parallel.ForEach handles one table at a
        /// time: it waits for the server status, then lets the table's generic client service fetch
        /// data into syncWorkerData. A per-table OperationCanceledException is only logged. Any
        /// other exception is queued and stops the loop, and the queued exception is rethrown after
        /// the loop ends.
        /// </summary>
        private void ManterPoolParaGravacao(
            ConcurrentDictionary<Type, WorkerData> syncWorkerData,
            IEnumerable<Type> sortedTableList,
            IEnumerable<DCTableName> dcTableNames,
            IEnumerable<ControleSincronizacao> controlesSincronizacao,
            Action<CallbackInfo> callbackProgress,
            CancellationToken token = default)
        {
            // One scope for the whole worker; every table's service is resolved from it, and the
            // scope is also passed into GetServerDataParaWorker.
            using (var scope = provider.CreateScope())
            {
                var cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(token);
                ParallelOptions parallelOptions = new ParallelOptions()
                {
                    MaxDegreeOfParallelism = 1,
                    CancellationToken = cancellationTokenSource.Token
                };
                var exceptions = new ConcurrentQueue<Exception>();
                var getServerDataParaWorker = nameof(ISincronizadorEntidadeClienteService<SyncEntity>.GetServerDataParaWorker);
                // Set before any table is queried, on a cache resolved once in the constructor and
                // therefore shared with anything else using it.
                entityCache.dcTableNames = dcTableNames;
                entityCache.entityTypes = sortedTableList;
                Parallel.ForEach(sortedTableList, parallelOptions, (entityType, state) =>
                {
                    Stopwatch cronometro = Stopwatch.StartNew();
                    var tableName = entityType.GetTableName();
                    try
                    {
                        logger.LogInformation("  Consultando dados para tabela - " + tableName.ToUpper() + "...");
                        // Looks up the server-side table entry by the uppercased table name. A
                        // missing entry throws InvalidOperationException and stops the query
                        // worker through the general catch.
                        var dcTableName = dcTableNames.First(e => e.TableName == tableName.ToUpper());

                        Type entityClientServiceType = typeof(SincronizadorEntidadeClienteService<>).CreateType(entityType);
                        var syncServiceInstance = scope.ServiceProvider.GetRequiredService(entityClientServiceType);

                        // Returns only for a Pending or Processing status; every other outcome
                        // throws and ends up in the general catch below.
                        DCLogstateTable dcLogstateTable = WaitReadyRecords(syncServiceInstance, dcTableName);
                        // Invoke returns the Task and WaitExecution blocks this worker thread
                        // until it ends, so tables are fetched strictly in turn.
                        syncServiceInstance.Invoke<Task>(getServerDataParaWorker, dcLogstateTable, syncWorkerData, dcTableNames, controlesSincronizacao, cancellationTokenSource.Token, scope).
                            WaitExecution();

                        VerificaSolicitacaoCancelamento(callbackProgress, cancellationTokenSource.Token);

                        cronometro.Stop();
                        // For example, 75,400 ms becomes 00:01:15.4 and the log says 1 minutos e
                        // 15 segundos. Exactly 1000 ms takes the under-one-second message, since
                        // the test is strictly greater than 1000.
                        var ts = TimeSpan.FromMilliseconds(cronometro.ElapsedMilliseconds);
                        if (ts.TotalMilliseconds > 1000)
                        {
                            logger.LogInformation($"Tempo de consulta para tabela {tableName}: {ts.Minutes} minutos e {ts.Seconds} segundos.");
                        }
                        else
                        {
                            logger.LogInformation($"Tempo de consulta para tabela {tableName}: menos de 1 segundo.");
                        }
                        cronometro.Reset();
                    }
                    catch (OperationCanceledException)
                    {
                        logger.LogWarning($"Ignorando OperationCanceledException na consulta de {tableName}.");
                        // Ignorar, vindo de uma solicitação de cancelamento (provavelmente por problemas em outra task)
                    }
                    catch (Exception e)
                    {
                        logger.LogError(e, $"Parando consultas da sincronização por erro na consulta de {tableName}.");
                        exceptions.Enqueue(e);
                        // state.Stop prevents further tables from starting; the table already
                        // running is not interrupted.
                        state.Stop();
                    }
                });

                // Only one exception is rethrown. With one table in flight at a time and Stop
                // called right after queuing, at most one is ever queued.
                if (exceptions.Count > 0)
                {
                    exceptions.TryDequeue(out var exception);
                    throw exception;
                }
            }
        }

        /// <summary>
        /// Polls the table's server-side status through the generic service's GetStatusTabela.
        /// Pending or Processing returns at once and Error throws. A non-null status in any state
        /// other than Ready breaks out and throws with that state. A null or Ready status waits 5
        /// seconds and asks again. The FilterTimeout check runs before each wait: with a 30-second
        /// timeout, the first poll after more than 30 seconds throws.
        /// </summary>
        private DCLogstateTable WaitReadyRecords(object syncServiceInstance, DCTableName dcTableName)
        {
            var getStatusTable = nameof(ISincronizadorEntidadeClienteService<DCTableName>.GetStatusTabela);
            Stopwatch cronometro = Stopwatch.StartNew();
            try
            {
                DCLogstateTable status = null;
                do
                {
                    status =
                        syncServiceInstance.Invoke<DCLogstateTable>(getStatusTable, dcTableName.IdTable);

                    // status?.State is null when no status came back; both Equals checks then fail
                    // and the code falls through to the wait.
                    if (SyncProcessingStatus.Pending.Equals(status?.State)
                        || SyncProcessingStatus.Processing.Equals(status?.State))
                    {
                        return status;
                    }
                    if (SyncProcessingStatus.Error.Equals(status?.State))
                    {
                        throw new Exception(TZ.TXT_ERROAOPROCESSARFILTRODEDADOSNOSERVIDORPARAATABELA() + " " + dcTableName.TableName + ".");
                    }

                    if (cronometro.Elapsed > sessionInfoHolder.FilterTimeout)
                    {
                        var tempo = $"{cronometro.Elapsed:c}";
                        throw new Exception(string.Format(TZ.TXT_TEMPOESGOTADODE0PARACONSULTANOSERVIDORPARAATABEL(), tempo, dcTableName.TableName));
                    }

                    if ((status != null) && !SyncProcessingStatus.Ready.Equals(status.State))
                        break;

                    TimeSpan sleepTime = TimeSpan.FromSeconds(5);
                    logger.LogInformation(string.Format(TZ.TXT_AGUARDANDO0PARAATABELA12(), sleepTime, dcTableName.IdTable, dcTableName.TableName));
                    // Blocks the query worker's own thread, which is the LongRunning task started
                    // by CreateSyncWorker.
                    Thread.Sleep(sleepTime);
                } while (true);

                // Reached only through the break above.
                throw new Exception(string.Format(TZ.TXT_ERROAOPROCESSARCONSULTANOSERVIDORPARAATABELA0ST(), dcTableName.TableName, $"{ status?.State}"));
            }
            finally
            {
                cronometro.Stop();
            }
        }

        /// <summary>
        /// Write worker. Walks the same download tables in the same order as the query worker and
        /// calls SaveDataParaWorker on each table's generic service with the shared dictionary.
        /// That call receives the number of tables finished so far, so the first table gets 0 out
        /// of total. Cancellation is checked after each table, and progress is reported after the
        /// count is raised.
        /// </summary>
        private void GravarDadosDoPool(
            ConcurrentDictionary<Type, WorkerData> syncWorkerData,
            IEnumerable<Type> sortedTableList,
            Action<CallbackInfo> callbackProgress,
            CancellationToken token = default)
        {
            using (var scope = provider.CreateScope())
            {
                // Started and stopped per table and reset at the end of each iteration, so each
                // log line shows one table's time.
                Stopwatch cronometro = new Stopwatch();
                int progressao = 0;
                int total = sortedTableList.Count();
                foreach (Type entityType in sortedTableList)
                {
                    cronometro.Start();
                    string tableName = entityType.GetTableName();
                    logger.LogInformation("  " + TZ.TXT_GRAVANDODADOS() + " - " + tableName.ToUpper() + "...");

                    Type entityClientServiceType = typeof(SincronizadorEntidadeClienteService<>).CreateType(entityType);
                    var syncServiceInstance = scope.ServiceProvider.GetRequiredService(entityClientServiceType);
                    var saveDataParaWorkerWithTransaction = nameof(ISincronizadorEntidadeClienteService<SyncEntity>.SaveDataParaWorker);
                    syncServiceInstance.Invoke(saveDataParaWorkerWithTransaction, syncWorkerData, token, callbackProgress, progressao, total);
                    VerificaSolicitacaoCancelamento(callbackProgress, token);
                    progressao++;
                    SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_RECEBENDOREGISTROS(), progressao, total);
                    cronometro.Stop();
                    var ts = TimeSpan.FromMilliseconds(cronometro.ElapsedMilliseconds);
                    if (ts.TotalMilliseconds > 1000)
                    {
                        logger.LogInformation($"Tempo de gravação para tabela {tableName}: {ts.Minutes} minutos e {ts.Seconds} segundos.");
                    }
                    else
                    {
                        logger.LogInformation($"Tempo de gravação para tabela {tableName}: menos de 1 segundo.");
                    }
                    cronometro.Reset();
                }
            }
        }

        /// <summary>
        /// Forwards to ReceberCompleteDeleteFisico with the same arguments.
        /// </summary>
        public async Task ReceberDeleteCompleteFisico(IEnumerable<Type> sortedTableList, Action<CallbackInfo> callbackProgress, CancellationToken token = default)
        {
            await ReceberCompleteDeleteFisico(sortedTableList, callbackProgress, token);
        }

        /// <summary>
        /// Loads all control rows and server table names and hands them to the complete-sync
        /// service to set up deletion control.
        /// </summary>
        public async Task InicializarControleDelecao(Action<CallbackInfo> callbackProgress, CancellationToken token = default)
        {
            var controlesSincronizacao = repositoryControleSincronizacao.GetAll();
            var dcTableNames = repositoryDCTableName.GetAll();
            await sincronizadorEntidadeCompleteClienteService.InicializarControleDelecao(dcTableNames, controlesSincronizacao, token);
        }

        /// <summary>
        /// Receives logical deletions for the download tables, walking them in reverse of the given
        /// order. It first runs CheckTransferRate and marks TransmisaoFinalizada false, then
        /// processes each table and reports progress. Cancellation is checked between tables only,
        /// since the per-table call gets the default token.
        /// </summary>
        public async Task ReceberDeleteLogico(IEnumerable<Type> sortedTableList, Action<CallbackInfo> callbackProgress, CancellationToken token = default)
        {
            networkStatisticsService.CheckTransferRate();
            TipoExclusao tipoDelecao = TipoExclusao.Logica;
            var dcTableNames = repositoryDCTableName.GetAll();
            var controlesSincronizacao = repositoryControleSincronizacao.GetAll();
            List<Type> reverseDeleteEntities = sortedTableList.Where(e => e.IsDownloadEntity()).ToList();

            string descricaoTipoExclusao = tipoDelecao.GetEnumDescription();
            SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_RECEBENDOREMOCOES() + " " + descricaoTipoExclusao + "...");

            int progressao = 0;
            int total = reverseDeleteEntities.Count();
            // With download tables A, B and C, deletions are fetched for C, then B, then A.
            IEnumerable<Type> reverseEntities = reverseDeleteEntities.AsEnumerable().Reverse();

            VerificarTransmisaoFinalizada(callbackProgress);

            foreach (var entity in reverseEntities)
            {
                await ReceberDeleteLogico(entity, dcTableNames, controlesSincronizacao);
                VerificaSolicitacaoCancelamento(callbackProgress, token);
                progressao++;
                SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_RECEBENDOREMOCOES() + " " + descricaoTipoExclusao + "...", progressao, total);
            }
        }

        /// <summary>
        /// Sets TransmisaoFinalizada to false and saves the DCDbId row unless it is already exactly
        /// false. A null or true value is changed and reported; false is left as is and no message
        /// is shown.
        /// </summary>
        private void VerificarTransmisaoFinalizada(Action<CallbackInfo> callbackProgress)
        {
            var dcDbId = GetDCDbId();
            if (!(dcDbId.TransmisaoFinalizada.HasValue && dcDbId.TransmisaoFinalizada == false))
            {
                dcDbId.TransmisaoFinalizada = false;
                repositoryDCDbId.UpdateNoResult(dcDbId);
                repositoryDCDbId.Save();
                SincronizadorManager.MostrarFeedback(callbackProgress, "Delete ativado durante a sincronização...");
                logger.LogInformation("Delete ativado durante a sincronização... (TransmisaoFinalizada)");
            }
        }

        /// <summary>
        /// Resolves the table's generic client service from the root provider, not a scope, and
        /// awaits its GetDeleteLogico with the server table names and controls.
        /// </summary>
        private async Task ReceberDeleteLogico(Type entity, IEnumerable<DCTableName> dcTableNames, IEnumerable<ControleSincronizacao> controlesSincronizacao, CancellationToken token = default)
        {
            TipoExclusao tipoDelecao = TipoExclusao.Logica;
            string tableName = entity.GetTableName();
            string descricaoTipoExclusao = tipoDelecao.ToString();
            logger.LogInformation("  " + TZ.TXT_RECEBENDOREMOCOES() + " " + descricaoTipoExclusao + "- " + tableName.ToUpper());

            Type entityClientServiceType = typeof(SincronizadorEntidadeClienteService<>).CreateType(entity);
            var syncServiceInstance = provider.GetRequiredService(entityClientServiceType);
            var getDeleteLogico = nameof(ISincronizadorEntidadeClienteService<SyncEntity>.GetDeleteLogico);
            await syncServiceInstance.Invoke<Task>(getDeleteLogico, dcTableNames, controlesSincronizacao, token);
        }

        /// <summary>
        /// Hands physical deletions for all given tables to the complete-sync service in one call;
        /// the exclusion type only feeds the log text.
        /// </summary>
        public async Task ReceberCompleteDeleteFisico(IEnumerable<Type> sortedTableList, Action<CallbackInfo> callbackProgress, CancellationToken token = default)
        {
            var controlesSincronizacao = repositoryControleSincronizacao.GetAll();
            var dcTableNames = repositoryDCTableName.GetAll();
            TipoExclusao tipoDelecao = TipoExclusao.Fisica;
            string descricaoTipoExclusao = tipoDelecao.ToString();

            logger.LogInformation("  Recebendo todas as remoções " + descricaoTipoExclusao + "s pendentes");
            await sincronizadorEntidadeCompleteClienteService.GetDeleteFisico(sortedTableList, dcTableNames, controlesSincronizacao, callbackProgress, token);
        }

        /// <summary>
        /// Empties every table whose type is in allEntitiesTypes but not in sortedTableList. With
        /// all types A, B and C and a sorted list of A and C, only B is cleared. Contains runs per
        /// type against the enumerable, so a lazy sortedTableList is enumerated once per type.
        /// </summary>
        public void CleanTables(IEnumerable<Type> allEntitiesTypes, IEnumerable<Type> sortedTableList, Action<CallbackInfo> callbackProgress, CancellationToken token = default)
        {
            List<Type> listToClean = allEntitiesTypes.Where(e => !sortedTableList.Contains(e)).ToList();
            int progressao = 0;
            int total = listToClean.Count;

            foreach (Type entity in listToClean)
            {
                CleanTable(entity);
                VerificaSolicitacaoCancelamento(callbackProgress, token);
                progressao++;
                SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_LIMPANDODADOSOCULTADOSDOUSUARIO(), progressao, total);
            }
        }

        /// <summary>
        /// Calls DeleteAll on the table's generic client service, resolved from the root provider.
        /// </summary>
        public void CleanTable(Type entity)
        {
            Type entityClientServiceType = typeof(SincronizadorEntidadeClienteService<>).CreateType(entity);
            var syncServiceInstance = provider.GetRequiredService(entityClientServiceType);
            var deleteAll = nameof(ISincronizadorEntidadeClienteService<SyncEntity>.DeleteAll);
            syncServiceInstance.Invoke(deleteAll);
        }

        /// <summary>
        /// Returns the row with the highest DbId, using the repository's GetFirst over a descending
        /// order.
        /// </summary>
        public DCDbId GetDCDbId()
        {
            var orderBy = EntitySorter.OrderByDescending<DCDbId>(s => s.DbId);
            return repositoryDCDbId.GetFirst(orderBy);
        }
    }
}
