/*
 * Builds GraphQL query or mutation text through per-operation builders, posts it through the
 * injected client, turns any reported server errors into an exception, then reads a named data
 * field as the result. Reads return entities, either one by id or a page of entities from a date
 * using limit and offset. Create, update and delete return an OperationResult read from the
 * "result" field. Every public call follows the same order: build, post, check errors, then read
 * data, so errors are raised before any data is touched.
 */
using CRM.Entidades.sincronizador;
using CRMSync.Client.GraphQL.MutationBuilders;
using CRMSync.Client.GraphQL.QueryBuilders;
using CRMSync.Client.Models;
using CRMSync.Common.GraphQL;
using CRMSync.Common.Models;
using CRMSync.Common.Utils;
using GraphQL.Common.Request;
using GraphQL.Common.Response;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace CRMSync.Client.GraphQL
{
    /// <summary>
    /// This handles single-entity create, update and delete, plus typed paged reads.
    /// </summary>
    public class GraphQLCrud : IGraphQLCrud
    {
        /// <summary>
        /// Shared by every request this instance makes and disposed in Dispose, so the instance
        /// owns the client's lifetime.
        /// </summary>
        private readonly CustomGraphQLClient graphQLClient;
        private readonly ILogger<GraphQLCrud> logger;

        public GraphQLCrud(CustomGraphQLClient graphQLClient, ILogger<GraphQLCrud> logger)
        {
            this.graphQLClient = graphQLClient;
            this.logger = logger;
        }

        /// <summary>
        /// Throws for any non-null errors collection, with each message on its own line after a
        /// fixed prefix. The prefix keeps Length above zero, so even an empty collection throws;
        /// only null returns normally.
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
        /// The id goes into the query text through GetOneQueryBuilder, and the entity is read from
        /// the response field named "entity".
        /// </summary>
        public async Task<T> GetOne<T>(long id) where T : SyncEntity
        {
            var queryBuilder = new GetOneQueryBuilder<T>() { Id = id };

            var request = new GraphQLRequest
            {
                Query = queryBuilder.Build()
            };

            var response = await graphQLClient.PostAsync(request);

            CheckError(response.Errors);

            return response.GetDataFieldAs<T>("entity");
        }

        /// <summary>
        /// The from, limit, offset and withDependents arguments are passed unchanged to
        /// FindQueryBuilder, which decides how they shape the query.
        /// </summary>
        public async Task<IEnumerable<T>> Find<T>(DateTime from, int limit, int offset, bool withDependents = true) where T : SyncEntity
        {
            var queryBuilder = new FindQueryBuilder<T>() { From = from, Limit = limit, Offset = offset, WithDependents = withDependents };

            var request = new GraphQLRequest
            {
                Query = queryBuilder.Build()
            };

            // Memory is logged just before and after the post, so the difference in a debug log
            // reflects the request and its deserialised response.
            DiagnosticUtils.DebugLogMemory(logger, "Before request");
            // The typed overload deserialises straight into Data.Entity. A null Data gives a null
            // return here, not an empty sequence.
            var response = await graphQLClient.PostAsync<IEnumerable<T>>(request);
            DiagnosticUtils.DebugLogMemory(logger, "After request");

            CheckError(response.Errors);

            // Stays null when Data is null, so callers must handle a null result as well as an
            // empty sequence.
            IEnumerable<T> list = null;
            if (response.Data != null)
                list = response.Data.Entity;

            return list;
        }
        
        /// <summary>
        /// Unlike the bulk sends, a refused record does not throw. Callers must check Success on
        /// the returned result themselves.
        /// </summary>
        public async Task<OperationResult> SendCreate<T>(T entity) where T : SyncEntity
        {
            var mutationBuilder = new AddMutationBuilder<T>(entity);

            var request = new GraphQLRequest
            {
                Query = mutationBuilder.Build()
            };

            var response = await graphQLClient.PostAsync(request);

            CheckError(response.Errors);

            return response.GetDataFieldAs<OperationResult>("result");
        }

        /// <summary>
        /// Same flow as SendCreate, with only the mutation builder differing.
        /// </summary>
        public async Task<OperationResult> SendUpdate<T>(T entity) where T : SyncEntity
        {
            var mutationBuilder = new UpdateMutationBuilder<T>(entity);

            var request = new GraphQLRequest
            {
                Query = mutationBuilder.Build()
            };

            var response = await graphQLClient.PostAsync(request);

            CheckError(response.Errors);

            return response.GetDataFieldAs<OperationResult>("result");
        }

        /// <summary>
        /// Only the synchronization key is sent; T selects which entity type the delete mutation
        /// targets.
        /// </summary>
        public async Task<OperationResult> SendDelete<T>(Guid synchronizationkey) where T : SyncEntity
        {
            var mutationBuilder = new DeleteMutationBuilder<T>(synchronizationkey);

            var request = new GraphQLRequest
            {
                Query = mutationBuilder.Build()
            };

            var response = await graphQLClient.PostAsync(request);

            CheckError(response.Errors);

            return response.GetDataFieldAs<OperationResult>("result");
        }

        /// <summary>
        /// Disposing this object also disposes the injected client, so it must not be used
        /// elsewhere afterwards.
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
