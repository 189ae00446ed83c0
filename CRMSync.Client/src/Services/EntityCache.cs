/*
 * Keeps in memory the sync status of each table and full copies of small, synced download tables
 * fetched through GraphQL. GetStatusTabela is the entry point. Under a one-at-a-time semaphore it
 * refreshes the status map from the server when the table is unknown or still processing and the
 * last refresh is at least a second old; each such refresh also runs LoadCache. LoadCache picks
 * tables by row count within a 2000-row budget, and ProcessRequest fetches them in one request.
 * dcTableNames and entityTypes must be set before any caching happens; readers then use HasCache
 * and GetEntities.
 */
using CRM.Entidades.entidades;
using CRMSync.Client.GraphQL;
using CRMSync.Common.Extensions;
using CRMSync.Common.Reflections;
using CRMSync.Common.Utils;
using CRM.Entidades.sincronizador;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace CRMSync.Client.Services
{
    public class EntityCache : IDisposable
    {
        public IEnumerable<DCTableName> dcTableNames { get; set; }
        public IEnumerable<Type> entityTypes { get; set; }

        /// <summary>
        /// Cached rows keyed by entity type; a reload replaces a type's list whole instead of
        /// merging into it.
        /// </summary>
        private readonly ConcurrentDictionary<Type, List<object>> entityCache = new ConcurrentDictionary<Type, List<object>>();

        /// <summary>
        /// Latest status per table id, as returned by the server.
        /// </summary>
        private readonly ConcurrentDictionary<long, DCLogstateTable> cacheLogstate = new ConcurrentDictionary<long, DCLogstateTable>();

        /// <summary>
        /// Lets only one caller at a time run the status lookup with its refresh and cache load.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Ceiling on the total rows held across all cached types, counting rows already cached.
        /// </summary>
        private const int QuantidadeMaximaCache = 2000;

        private readonly IGraphQLControle graphQLControle;

        private readonly ILogger<EntityCache> logger;

        /// <summary>
        /// Starting at MinValue makes the first lookup always eligible for a refresh.
        /// </summary>
        private DateTime lastCacheTimestamp = DateTime.MinValue;

        public EntityCache(IGraphQLControle graphQLControle, ILogger<EntityCache> logger)
        {
            this.graphQLControle = graphQLControle;
            this.logger = logger;
        }

        public DCLogstateTable GetStatusTabela(long idTable)
        {
            logger.LogInformation($"Consultando status para tabela {idTable} em cache.");

            try
            {
                _semaphore.Wait();

                DCLogstateTable logstate = null;
                bool exists = cacheLogstate.TryGetValue(idTable, out logstate);

                /*
                 * Se o status na base estiver diferente de PROCESSADO, força buscar novamente. 
                 * Pois provavelmente a Task do status ainda não foi encerrada.
                 */
                if (!IsCacheLogstateTableUpdated() && (!exists || logstate.State.Equals(SyncProcessingStatus.Processing)))
                {
                    // The refresh is throttled to once per second: a table still Processing 0.4
                    // seconds after a refresh is returned with its stored status.
                    logger.LogInformation($"Atualizando cache de status para tabela {idTable}.");

                    LoadCacheLogstateTable();
                    exists = cacheLogstate.TryGetValue(idTable, out logstate);

                    // LoadCache runs right after the status refresh, so table selection uses the
                    // fresh row counts and states.
                    LoadCache();
                }

                if (!exists)
                {
                    logger.LogInformation($"Status para tabela {idTable} não encontrado.");
                }
                else
                {
                    logger.LogInformation($"Status para tabela {idTable} => {logstate.State}.");
                }

                // Null when the server's list holds no status for this table id.
                return logstate;
            }
            finally
            {
                _semaphore.Release();
            }
        }

        private bool IsCacheLogstateTableUpdated()
        {
            // Time since the last refresh; from MinValue the span is huge, so this is false until
            // a refresh has happened.
            TimeSpan elapsed = TimeSpan.FromTicks(DateTime.Now.Ticks - lastCacheTimestamp.Ticks);
            return elapsed.TotalSeconds < 1;
        }

        private void LoadCacheLogstateTable()
        {
            // Blocks on the async GraphQL call. Entries are upserted, so a table missing from a
            // newer response keeps its older status.
            var logstateList = graphQLControle.GetStatusTabelas().WaitResult().ToList();

            logstateList.ForEach((logstate) =>
            {
                cacheLogstate.AddOrUpdate(logstate.IdTable, logstate, (key, oldValue) =>
                {
                    return logstate;
                });
            });

            lastCacheTimestamp = DateTime.Now;
        }

        public void LoadCache()
        {
            if (dcTableNames.IsNullOrEmpty() || entityTypes.IsNullOrEmpty())
            {
                return;
            }

            var queryTypes = new List<Type>();
            // Rows already cached count against the budget.
            long totalCache = entityCache.Values.Sum((v) => v.Count);

            // Candidates are synced tables with 1 to 500 rows, smallest first, so the budget takes
            // in as many tables as possible.
            var logstateTables = cacheLogstate.Values.Where(e => e.RowCount > 0 && e.RowCount <= 500 && e.State.Equals(SyncProcessingStatus.Synced)).OrderBy(t => t.RowCount).ToList();

            if (!logstateTables.IsNullOrEmpty())
            {
                logger.LogInformation($"Verificando necessidade de cache para entidades {logstateTables.Count} com poucos registros.");

                foreach (var logstate in logstateTables)
                {
                    // First throws if a status carries a table id missing from dcTableNames.
                    var table = dcTableNames.First(t => t.IdTable.Equals(logstate.IdTable));
                    var entityType = entityTypes.FirstOrDefault(t => EntityUtils.GetTableName(t).Equals(table.TableName, StringComparison.InvariantCultureIgnoreCase));

                    // Skips types with no matching table, types that are not download entities,
                    // types already cached and types with byte array fields; none of these use up
                    // budget.
                    if (entityType == null || !EntityUtils.IsDownloadEntity(entityType) || entityCache.ContainsKey(entityType) || TypeUtils.HasByteArrayFields(entityType))
                    {
                        continue;
                    }

                    totalCache += logstate.RowCount;

                    // With 1800 rows counted, a 300-row table brings the total to 2100 and ends
                    // the loop; since the list is sorted by size, every later table is at least as
                    // large.
                    if (totalCache > QuantidadeMaximaCache)
                    {
                        break;
                    }

                    queryTypes.Add(entityType);
                }

                // A fetch is made only when two or more types were chosen; a single chosen type is
                // not fetched.
                if (queryTypes.Count > 1)
                {
                    logger.LogInformation($"{queryTypes.Count} entidades serão preparadas em cache...");
                    ProcessRequest(queryTypes);
                    logger.LogInformation("Cache preparado.");
                }
                else
                {
                    logger.LogInformation("Não há entidades a serem preparadas em cache.");
                }
            }
        }

        private void ProcessRequest(List<Type> queryTypes)
        {
            // Reads from the earliest date with the first 500 rows per type, matching the 500-row
            // limit on candidates in LoadCache.
            DateTime fromDate = DateTime.MinValue;
            int take = 500;
            int skip = 0;

            if (!queryTypes.IsNullOrEmpty())
            {
                logger.LogInformation($"Obtendo dados de cache a partir da data {fromDate.ToFormatedTime()} com salto de {skip} registros e limite de {take}.");

                DiagnosticUtils.LogMemory(logger, "Before Find to Cache");

                IDictionary<Type, IEnumerable<object>> returnDictionary = graphQLControle.FindRecords(queryTypes, fromDate, skip, take).WaitResult();

                DiagnosticUtils.LogMemory(logger, "After Find to Cache");

                foreach (var pair in returnDictionary)
                {
                    string tableName = EntityUtils.GetTableName(pair.Key);
                    // Finds the table id through the type's table name against lowercased names;
                    // First throws if none matches.
                    var table = dcTableNames.First(t => t.TableName.ToLower().Equals(tableName));

                    DCLogstateTable logstate = null;
                    cacheLogstate.TryGetValue(table.IdTable, out logstate);

                    if (logstate == null)
                    {
                        throw new Exception($"Não foi possível obter dados da DCLogStateTable para tabela {tableName}. Eram esperados {pair.Value.Count()} registros, mas nenhum foi encontrado.");
                    }

                    var values = new List<object>(pair.Value);

                    // A result larger than the status row count aborts the load with an exception;
                    // types already stored earlier in this loop stay cached.
                    if (pair.Value.Count() > logstate.RowCount)
                    {
                        throw new Exception($"Quantidade de registros consultados para cache {values.Count} é maior do que o esperado {logstate.RowCount} para {tableName}.");
                    }

                    entityCache.AddOrUpdate(pair.Key, values, (key, oldValue) => values);
                }
            }
        }

        public bool HasCache<T>()
        {
            return entityCache.ContainsKey(typeof(T));
        }

        public IEnumerable<T> GetEntities<T>()
        {
            Type type = typeof(T);

            if (entityCache == null || !entityCache.ContainsKey(type))
            {
                return new List<T>();
            }

            // Returns a new list, so callers cannot change the cached list itself.
            return entityCache[type].Select((e) => (T)e).ToList();
        }

        public void Dispose()
        {
            // Disposing the cache also disposes the GraphQL controller it was given.
            if (graphQLControle != null)
            {
                graphQLControle.Dispose();
            }

            entityCache.Clear();
            cacheLogstate.Clear();
        }
    }
}
