/*
 * Runs the client side of a synchronization session against a GraphQL server: it reads control
 * data, sends batches of inserts, updates and deletes, and confirms records the server reports
 * back. Every method follows the same path. A builder produces the query or mutation text, the
 * shared client posts it, and CheckError turns any top-level server errors into an exception. A
 * named field is then read from the response data. Batch sends also check each record's own result
 * field and gather every failure into one AggregateException.
 */
using CRM.Entidades.entidades;
using CRM.Entidades.sincronizador;
using CRMSync.Client.GraphQL.ControlQueryBuilders;
using CRMSync.Client.GraphQL.MutationBuilders;
using CRMSync.Client.GraphQL.QueryBuilders;
using CRMSync.Client.Models;
using CRMSync.Client.Services;
using CRMSync.Common.GraphQL;
using CRMSync.Common.Models;
using CRMSync.Common.Reflections;
using CRMSync.Common.Utils;
using GraphQL.Common.Request;
using GraphQL.Common.Response;
using Microsoft.Extensions.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Drarator.Commom;
using EntidadesControle = CRM.Entidades.entidades;

namespace CRMSync.Client.GraphQL
{
    public class GraphQLControle : IGraphQLControle
    {
        /// <summary>
        /// Owned by this instance once injected, since Dispose disposes it.
        /// </summary>
        private readonly CustomGraphQLClient graphQLClient;
        private readonly ILogger logger;

        public GraphQLControle(CustomGraphQLClient graphQLClient, ILogger logger)
        {
            this.graphQLClient = graphQLClient;
            this.logger = logger;
        }

        /// <summary>
        /// Throws whenever errors is non-null, even if it is empty, because the builder already
        /// holds the prefix and so its length is always above zero.
        /// </summary>
        private void CheckError(IEnumerable<GraphQLError> errors)
        {
            if (errors != null)
            {
                StringBuilder stringBuilder = new StringBuilder("Erro no servidor: ");

                foreach (var error in errors)
                {
                    stringBuilder.AppendLine(error.Message);
                }

                if (stringBuilder.Length > 0)
                {
                    throw new Exception(stringBuilder.ToString());
                }
            }
        }

        /// <summary>
        /// Reads the "logState" field for the given session; the shape of the result is decided by
        /// the server and LogStateQueryBuilder.
        /// </summary>
        public async Task<DCLogstate> GetLogState(long sessionId)
        {
            var queryBuilder = new LogStateQueryBuilder() { SessionId = sessionId };
            string nodeName = "logState";

            var request = new GraphQLRequest
            {
                Query = queryBuilder.Build()
            };

            var response = await graphQLClient.PostAsync(request);

            CheckError(response.Errors);

            return response.GetDataFieldAs<EntidadesControle.DCLogstate>(nodeName);
        }
        /// <summary>
        /// Unlike the other reads, failures here are swallowed: server errors and transport
        /// exceptions are logged and the caller gets null instead of an exception.
        /// </summary>
        public async Task<EntidadesControle.Configuracao> GetConfiguracaoByChave(string chave)
        {
            EntidadesControle.Configuracao config = null;
            try
            {
                var queryBuilder = new ConfiguracaoByChaveQueryBuilder() { Chave = chave };
                string nodeName = "configuracaobychave";

                var request = new GraphQLRequest
                {
                    Query = queryBuilder.Build()
                };

                var response = await graphQLClient.PostAsync(request);

                CheckError(response.Errors);

                config = response.GetDataFieldAs<EntidadesControle.Configuracao>(nodeName);
            }
            catch(Exception ex)
            {
                // The same message is logged twice, once at information level and once at error
                // level with the exception attached.
                logger.LogInformation("Erro ao consultar: GetConfiguracaoByChave " + ex.Message);
                logger.LogError(ex, "Erro ao consultar: GetConfiguracaoByChave " + ex.Message);
                return null;
            }

            return config;
        }

        public async Task<IEnumerable<EntidadesControle.DCTableName>> GetTableNames()
        {
            var queryBuilder = new TableNameQueryBuilder(); 
            string nodeName = "tableName";

            var request = new GraphQLRequest
            {
                Query = queryBuilder.Build()
            };

            var response = await graphQLClient.PostAsync(request);

            CheckError(response.Errors);

            return response.GetDataFieldAs<List<EntidadesControle.DCTableName>>(nodeName);
        }

        public async Task<FaixaId> GetFaixaId()
        {
            var queryBuilder = new FaixaIdQueryBuilder();
            string nodeName = "faixaid";

            var request = new GraphQLRequest
            {
                Query = queryBuilder.Build()
            };

            var response = await graphQLClient.PostAsync(request);

            CheckError(response.Errors);

            return response.GetDataFieldAs<FaixaId>(nodeName);
        }

        /// <summary>
        /// Pages through deleted records of one table from the given date, using limit and offset;
        /// the builder aliases the list as "entity".
        /// </summary>
        public async Task<IEnumerable<DeletedRecord>> GetDeletedRecords(string tableName, TipoExclusao tipoExclusao, DateTime from, int limit, int offset)
        {
            var queryBuilder = new DeletedRecordBuilder(tipoExclusao);
            queryBuilder.TableName = tableName;
            queryBuilder.From = from;
            queryBuilder.Limit = limit;
            queryBuilder.Offset = offset;

            var request = new GraphQLRequest
            {
                Query = queryBuilder.Build()
            };

            var response = await graphQLClient.PostAsync(request);

            CheckError(response.Errors);

            return response.GetDataFieldAs<List<DeletedRecord>>("entity");
        }

        /// <summary>
        /// Same paging as GetDeletedRecords but without a table filter, so the builder chooses
        /// which records to return.
        /// </summary>
        public async Task<IEnumerable<DeletedRecord>> GetDeletedRecordsComplete(TipoExclusao tipoExclusao, DateTime from, int limit, int offset)
        {
            var queryBuilder = new DeletedRecordCompleteBuilder(tipoExclusao);
            queryBuilder.From = from;
            queryBuilder.Limit = limit;
            queryBuilder.Offset = offset;

            var request = new GraphQLRequest
            {
                Query = queryBuilder.Build()
            };

            var response = await graphQLClient.PostAsync(request);

            CheckError(response.Errors);

            return response.GetDataFieldAs<List<DeletedRecord>>("entity");
        }

        public async Task<DbId> GetDbId()
        {
            var queryBuilder = new DBIdQueryBuilder();
            string nodeName = "dbid";

            var request = new GraphQLRequest
            {
                Query = queryBuilder.Build()
            };

            var response = await graphQLClient.PostAsync(request);

            CheckError(response.Errors);

            return response.GetDataFieldAs<DbId>(nodeName);
        }

        /// <summary>
        /// Inicia uma sessão no servidor
        /// </summary>
        /// <param name="dbId">DBId do cliente</param>
        /// <param name="idUsuario">Id do usuário realizando a sincronização</param>
        /// <param name="hostInfo">Informações sobre o computador</param>
        /// <param name="tipoSincronizacao">Tipo de sincronização</param>
        /// <returns>Id da sessão criada pelo servidor</returns>
        public async Task<long> IniciarSessao(long dbId, long idUsuario, HostInfo hostInfo, int tipoSincronizacao)
        {
            // Cria query Builder
            var mutationBuilder = new IniciarSessaoMutationBuilder(dbId, idUsuario, hostInfo, tipoSincronizacao);

            var request = new GraphQLRequest
            {
                Query = mutationBuilder.Build()
            };

            // Envia requisição
            var response = await graphQLClient.PostAsync(request);

            // Verifica erro de requisição
            CheckError(response.Errors);

            // Recupera identificador da sessão
            var result = response.GetDataFieldAs<OperationResult>("result");

            // A request can succeed at the GraphQL level while the operation itself fails, so the
            // Success flag is checked separately.
            if (!result.Success)
                throw new Exception(result.Message);

            // The id is turned back into a long by parsing its text, so any numeric form the
            // deserializer produced, such as 42 held as a string or an integer, ends as 42L.
            return long.Parse(result.Id.ToString());
        }

        /// <summary>
        /// Throws on either a GraphQL error or a failed OperationResult; nothing is returned on
        /// success.
        /// </summary>
        public async Task FinalizarSessao(FinalizaSessaoInfo processData)
        {
            var mutationBuilder = new FinalizarSessaoMutationBuilderWithData(processData);

            var request = new GraphQLRequest
            {
                Query = mutationBuilder.Build()
            };

            var response = await graphQLClient.PostAsync(request);

            CheckError(response.Errors);

            var result = response.GetDataFieldAs<OperationResult>("result");

            if (!result.Success)
                throw new Exception(result.Message);
        }

        /// <summary>
        /// All records go in a single mutation. Each record's result is then read from its own
        /// aliased field, so the returned list keeps the input order.
        /// </summary>
        public async Task<IEnumerable<CreateOperationResult>> EnviarInserts(IEnumerable<SyncEntity> records, Action<CallbackInfo> callbackProgress, int progressao, int total)
        {
            List<CreateOperationResult> results = new List<CreateOperationResult>();

            // Sem inserts não há o que enviar
            if (records.IsNullOrEmpty())
                return results;

            AddListMutationBuilder merger = new AddListMutationBuilder(records);

            var request = new GraphQLRequest
            {
                Query = merger.Build()
            };

            // Envia requisição
            var response = await graphQLClient.PostAsync(request);

            // Verifica erro de requisição
            CheckError(response.Errors);

            // Verifica erro nos resultados dos registros
            CheckMultOperationResult(response, records);

            foreach (var sentEntity in records)
            {
                // The same alias function used when building the mutation, so key and field always
                // match for a given entity.
                string key = ResultBuilder.GetResultFieldName(sentEntity);

                // Varre resultados
                var result = response.GetDataFieldAs<CreateOperationResult>(key);
                // Normalises the server-assigned id to a long, as in IniciarSessao.
                result.Id = long.Parse(result.Id.ToString());
                results.Add(result);

                // Reported once per record with the same progressao and total each time.
                SincronizadorManager.MostrarFeedback(callbackProgress,
                                                     TZ.TXT_PREPARANDOENVIODEDADOS(),
                                                     progressao,
                                                     total,
                                                     TZ.TXT_ENVIANDODADOS());
            }

            return results;
        }

        /// <summary>
        /// Same flow as EnviarInserts, without progress feedback, returning OperationResult per
        /// record in input order.
        /// </summary>
        public async Task<IEnumerable<OperationResult>> EnviarUpdates(IEnumerable<SyncEntity> records)
        {
            List<OperationResult> results = new List<OperationResult>();

            // Sem updates não há o que enviar
            if (records.IsNullOrEmpty())
                return results;

            var mutationBuilder = new UpdateListMutationBuilder(records);

            var request = new GraphQLRequest
            {
                Query = mutationBuilder.Build()
            };

            // Envia requisição
            var response = await graphQLClient.PostAsync(request);

            // Verifica erro de requisição
            CheckError(response.Errors);

            // Verifica erro nos resultados dos registros
            CheckMultOperationResult(response, records);

            foreach (var sentEntity in records)
            {
                // Identifica linha do resultado do registro
                string key = ResultBuilder.GetResultFieldName(sentEntity);

                // Varre resultados
                var result = response.GetDataFieldAs<OperationResult>(key);
                result.Id = long.Parse(result.Id.ToString());
                results.Add(result);
            }

            return results;
        }

        /// <summary>
        /// Only checks for errors; there is no per-record result to return.
        /// </summary>
        public async Task EnviarDeletes(IEnumerable<DeletedRecord> records)
        {
            // Sem deletes não há o que enviar
            if (records.IsNullOrEmpty())
                return;

            var mutationBuilder = new DeleteListMutationBuilder(records);

            var request = new GraphQLRequest
            {
                Query = mutationBuilder.Build()
            };

            // Envia requisição
            var response = await graphQLClient.PostAsync(request);

            // Verifica erro de requisição
            CheckError(response.Errors);

            // Verifica erro nos resultados dos registros
            CheckMultOperationResult(response, records);
        }

        /// <summary>
        /// Collects every failed record's message rather than stopping at the first, so the
        /// AggregateException lists them all.
        /// </summary>
        private void CheckMultOperationResult(GraphQLResponse graphQLResponse, IEnumerable<SyncEntity> records)
        {
            // Retorno dos status dos registros confirmados no servidor
            List<Exception> exList = new List<Exception>();

            foreach (var sentEntity in records)
            {
                // Identifica linha do resultado do registro
                string key = ResultBuilder.GetResultFieldName(sentEntity);

                // Varre resultados
                var result = graphQLResponse.GetDataFieldAs<OperationResult>(key);

                // Detecta erro e cria exception
                if (!result.Success)
                    exList.Add(new Exception(result.Message));
            }

            if (exList.IsNullOrEmpty() == false)
            {
                throw new AggregateException(TZ.TXT_HOUVERAMERROSDURANTEOENVIODASINCRONIZACAO(),
                                             exList);
            }
        }

        /// <summary>
        /// Delete results are aliased from the synchronization key instead of ResultBuilder. A key
        /// whose text is 1a-2b is read from the field result_1a_2b, since hyphens are replaced by
        /// underscores.
        /// </summary>
        private void CheckMultOperationResult(GraphQLResponse graphQLResponse, IEnumerable<DeletedRecord> records)
        {
            // Retorno dos status dos registros confirmados no servidor
            List<Exception> exList = new List<Exception>();

            foreach (var sentEntity in records)
            {
                // Identifica linha do resultado das exclusões
                string key = sentEntity.SynchronizationKey.ToString().Replace("-", "_");

                // Varre resultados de exclusao
                var result = graphQLResponse.GetDataFieldAs<OperationResult>($"result_{key}");

                // Detecta erro e cria exception
                if (!result.Success)
                    exList.Add(new Exception(result.Message));
            }

            if (exList.IsNullOrEmpty() == false)
            {
                throw new AggregateException(TZ.TXT_HOUVERAMERROSDURANTEOENVIODASINCRONIZACAOVERIFIQUE(),
                                             exList);
            }
        }

        /// <summary>
        /// Fetches one record of a runtime type by id and returns it as object; the caller must
        /// cast it to the type passed in.
        /// </summary>
        public async Task<object> FindRecord(Type type, long id)
        {
            var queryBuilder = new GetOneTypeQueryBuilder() { Type = type, Id = id };

            var request = new GraphQLRequest
            {
                Query = queryBuilder.Build()
            };

            // Memory is logged around the request because the response can be large.
            DiagnosticUtils.DebugLogMemory(logger, "Before request");
            var response = await graphQLClient.PostAsync(request);
            DiagnosticUtils.DebugLogMemory(logger, "After request");

            CheckError(response.Errors);

            return response.GetDataFieldAs("entity", type);
        }

        /// <summary>
        /// Queries several entity types in one request. Each list is read back from the alias
        /// entity_ plus the type name, which FindMultiQueryBuilder also produces.
        /// </summary>
        public async Task<IDictionary<Type, IEnumerable<object>>> FindRecords(IEnumerable<Type> types, DateTime from, int offset, int limit)
        {
            Dictionary<Type, IEnumerable<object>> result = new Dictionary<Type, IEnumerable<object>>();

            var queryBuilder = new FindMultiQueryBuilder(types) { From = from, Limit = limit, Offset = offset };

            var request = new GraphQLRequest
            {
                Query = queryBuilder.Build()
            };

            DiagnosticUtils.DebugLogMemory(logger, "Before request");
            var response = await graphQLClient.PostAsync(request);
            DiagnosticUtils.DebugLogMemory(logger, "After request");

            CheckError(response.Errors);

            foreach (var type in types)
            {
                // Builds List<type> at runtime so the field can be deserialized into the concrete
                // entity type.
                Type listType = TypeUtils.CreateType(typeof(List<>), type);
                string listFieldName = ("entity_" + type.Name);

                var list = (IList)response.GetDataFieldAs(listFieldName, listType);

                // A missing or null list becomes an empty one, so every requested type has a key.
                // A type listed twice makes Dictionary.Add throw ArgumentException.
                result.Add(type, list?.Cast<object>() ?? new List<object>());
            }

            return result;
        }

        /// <summary>
        /// Status of one table, read from the "result" field.
        /// </summary>
        public async Task<DCLogstateTable> GetStatusTabela(long idTable)
        {
            var queryBuilder = new ConsultaStatusTabelaQueryBuilder(idTable);

            var request = new GraphQLRequest
            {
                Query = queryBuilder.Build()
            };

            var response = await graphQLClient.PostAsync(request);

            CheckError(response.Errors);

            return response.GetDataFieldAs<DCLogstateTable>("result");
        }

        public async Task<IEnumerable<DCLogstateTable>> GetStatusTabelas()
        {
            var queryBuilder = new FindStatusTabelaQueryBuilder();

            var request = new GraphQLRequest
            {
                Query = queryBuilder.Build()
            };

            var response = await graphQLClient.PostAsync(request);

            CheckError(response.Errors);

            return response.GetDataFieldAs<List<DCLogstateTable>>("result");
        }

        /// <summary>
        /// Tells the server which records of a table were written locally, identified by their
        /// synchronization keys.
        /// </summary>
        public async Task ConfirmarGravacaoRegistro(long idTable, IEnumerable<SyncEntity> records)
        {
            // Value throws InvalidOperationException if a record has no synchronization key,
            // before anything is sent.
            var synchronizationKeys = records.Select(r => r.SynchronizationKey.Value).ToList();
            var queryBuilder = new ConfirmarGravacaoRegistroMutationBuilder(idTable, synchronizationKeys);

            var request = new GraphQLRequest
            {
                Query = queryBuilder.Build()
            };

            var response = await graphQLClient.PostAsync(request);

            // Only the result's Success flag is inspected here; CheckError is not called.
            var result = response.GetDataFieldAs<OperationResult>("result");

            if (!result.Success)
                throw new Exception(result.Message);
        }

        /// <summary>
        /// Counterpart of ConfirmarGravacaoRegistro for deletions; these keys are used as they are,
        /// without Value.
        /// </summary>
        public async Task ConfirmarRemocaoRegistro(long idTable, IEnumerable<DeletedRecord> records)
        {
            var synchronizationKeys = records.Select(r => r.SynchronizationKey).ToList();
            var queryBuilder = new ConfirmarRemocaoRegistroMutationBuilder(idTable, synchronizationKeys);

            var request = new GraphQLRequest
            {
                Query = queryBuilder.Build()
            };

            var response = await graphQLClient.PostAsync(request);

            var result = response.GetDataFieldAs<OperationResult>("result");

            if (!result.Success)
                throw new Exception(result.Message);
        }

        /// <summary>
        /// Disposes the injected client, so the instance must not be used afterwards.
        /// </summary>
        public void Dispose()
        {
            if (graphQLClient != null)
            {
                graphQLClient.Dispose();
            }
        }
    }
}
