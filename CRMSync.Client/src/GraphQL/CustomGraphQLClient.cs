/*
 * Sends GraphQL requests over the HttpClient it is given and turns the JSON replies into response
 * objects. Both PostAsync overloads take the same path: they check the request, log the query if
 * asked, serialize the whole request with the options' serializer settings, post it to the
 * options' endpoint under a retry policy, pass the reply to CheckSucess, and then deserialize the
 * body. The generic overload binds the result to a typed Entity wrapper. The other returns a
 * response whose data is read field by field later. SessionInfoHolder.LogMessages decides whether
 * successful traffic is logged, but a body that fails to parse is always logged.
 */
using GraphQL.Common.Request;
using GraphQL.Common.Response;
using GraphQL.Client;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using CRMSync.Client.Models;
using Microsoft.Extensions.Logging;
using CRMSync.Common.Extensions;
using CRM.Entidades.entidades;
using CRMSync.Common.Database;
using CRMSync.Client.WebApi;

namespace CRMSync.Client.GraphQL
{
    public class CustomGraphQLClient : IDisposable
    {
        private readonly HttpClient httpClient;
        private readonly GraphQLClientOptions options;
        private readonly SessionInfoHolder sessionInfoHolder;
        private readonly ILogger logger;

        public CustomGraphQLClient(HttpClient httpClient, SessionInfoHolder sessionInfoHolder, ILogger logger)
        {
            this.httpClient = httpClient;
            // A fresh options object for each client supplies the endpoint, media type and
            // serializer settings used by every post and parse below.
            this.options = new GraphQLClientOptions();
            this.sessionInfoHolder = sessionInfoHolder;
            this.logger = logger;
        }

        public void Dispose()
        {

        }

        /// <summary>
        /// Retorna o HTTP Client para comunicação com o servidor GraphQL
        /// </summary>
        /// <returns></returns>
        public HttpClient GetHttpClient() => httpClient;

        /// <summary>
        /// Faz a consulta ao servidor GraphQL e retorna o objeto de resposta de acordo com os dados enviados
        /// via variáveis (objeto object)
        /// </summary>
        /// <param name="request">Parâmetros da consulta a serem enviados para o gateway do GraphQL</param>
        /// <param name="cancellationToken">Token de cancelamento da consulta</param>
        /// <returns>Resposta da consulta realizada</returns>
        public async Task<CustomGraphQLResponse2> PostAsync(GraphQLRequest request, CancellationToken cancellationToken = default)
        {
            // Both checks run before any logging or network work, so a bad request fails at once
            // and is never retried.
            if (request is null)
            {
                throw new ArgumentNullException(nameof(request), "Request vazia.");
            }
            if (string.IsNullOrWhiteSpace(request.Query))
            {
                throw new ArgumentNullException(nameof(request.Query), "Query da request vazia.");
            }


            if (sessionInfoHolder.LogMessages)
                logger.LogInformation($"Envio ao servidor: {request.Query}");

            // The whole request is serialized, not just Query, so its other members, such as
            // variables, travel in the same JSON body.
            string graphQLString = JsonConvert.SerializeObject(request, options.JsonSerializerSettings);

            if (string.IsNullOrWhiteSpace(graphQLString))
            {
                throw new ArgumentException("Consulta GraphQL vazia para query " + request.Query + ".");
            }

            // A new policy is built on each call, and every attempt it makes resends the same
            // serialized string.
            var retryPolicy = SyncRetryPolice.AllPolicies(logger);

            HttpResponseMessage response = await retryPolicy.ExecuteAsync(async () =>
            {
                // The content is built inside the delegate and disposed when each attempt ends. A
                // retry therefore posts a new StringContent rather than a disposed one, and the
                // media type has to be set on each copy.
                using var httpContent = new StringContent(graphQLString);
                httpContent.Headers.ContentType = options.MediaType;
                return await GetHttpClient()
                    .PostAsync(options.EndPoint, httpContent, cancellationToken)
                    .ConfigureAwait(false);
            }).ConfigureAwait(false);
            // CheckSucess gets the reply with the same serializer settings, and the body is parsed
            // only after that call completes without throwing.
            await response.CheckSucess(options.JsonSerializerSettings);

            return await ReadHttpResponseMessageAsync(response);
        }

        /// <summary>
        /// Faz a consulta ao servidor GraphQL e retorna o objeto de resposta de acordo com o tipo do objeto
        /// definido na query (utiliza GraphQLQuery pra gerar a query)
        /// </summary>
        /// <typeparam name="T">Tipo do objeto de retorno após a consulta</typeparam>
        /// <param name="request">Parâmetros da consulta a serem enviados para o gateway do GraphQL</param>
        /// <param name="cancellationToken">Token de cancelamento da consulta</param>
        /// <returns>Resposta da consulta realizada de acordo com o tipo definido</returns>
        public async Task<CustomGraphQLResponse<T>> PostAsync<T>(GraphQLRequest request, CancellationToken cancellationToken = default)
        {
            if (request is null)
            {
                throw new ArgumentNullException(nameof(request), "Request vazia.");
            }
            if (string.IsNullOrWhiteSpace(request.Query))
            {
                throw new ArgumentNullException(nameof(request.Query), "Query da request vazia.");
            }

            if (sessionInfoHolder.LogMessages)
                logger.LogInformation($"Envio ao servidor: {request.Query}");

            string graphQLString = JsonConvert.SerializeObject(request, options.JsonSerializerSettings);

            if (string.IsNullOrWhiteSpace(graphQLString))
            {
                throw new ArgumentException("Consulta GraphQL vazia para query " + request.Query + ".");
            }

            var retryPolicy = SyncRetryPolice.AllPolicies(logger);

            HttpResponseMessage response = await retryPolicy.ExecuteAsync(async () =>
            {
                using var httpContent = new StringContent(graphQLString);
                httpContent.Headers.ContentType = options.MediaType;
                return await GetHttpClient()
                    .PostAsync(options.EndPoint, httpContent, cancellationToken)
                    .ConfigureAwait(false);
            }).ConfigureAwait(false);
            await response.CheckSucess(options.JsonSerializerSettings);

            // Everything up to here matches the other overload; only the deserialization target
            // differs.
            return await ReadHttpResponseMessageAsync<T>(response);
        }

        /// <summary>
        /// Because the body is deserialized as CustomGraphQLResponse&lt;T&gt;, T is bound from the
        /// data object's Entity member, so the query's result must arrive under that name.
        /// </summary>
        private async Task<CustomGraphQLResponse<T>> ReadHttpResponseMessageAsync<T>(HttpResponseMessage httpResponseMessage)
        {
            // The StreamReader and the JsonTextReader both sit on this one stream, and the
            // JsonTextReader has read nothing yet, so rewinding puts both at the first byte.
            using var stream = await httpResponseMessage.Content.ReadAsStreamAsync();
            using var streamReader = new StreamReader(stream);
            using var jsonTextReader = new JsonTextReader(streamReader);

            var jsonSerializer = JsonSerializer.CreateDefault(options.JsonSerializerSettings);
            try
            {
                ResetReader(streamReader);
                if (sessionInfoHolder.LogMessages)
                {
                    // Reading the body into a string moves the reader to the end. The rewind that
                    // follows is what lets the deserializer see the full JSON; without it,
                    // Deserialize would get no input.
                    var responseString = await streamReader.ReadToEndAsync();
                    ResetReader(streamReader);
                    logger.LogInformation($"Retorno do servidor: {responseString}");
                }
                return jsonSerializer.Deserialize<CustomGraphQLResponse<T>>(jsonTextReader);
            }
            catch
            {
                // The body is logged here whatever LogMessages says, read from wherever the reader
                // stopped. The bare throw keeps the original exception and its stack trace.
                var responseString = await streamReader.ReadToEndAsync();
                ResetReader(streamReader);
                logger.LogInformation($"Retorno do servidor: {responseString}");
                throw;
            }
        }

        private async Task<CustomGraphQLResponse2> ReadHttpResponseMessageAsync(HttpResponseMessage httpResponseMessage)
        {
            using var stream = await httpResponseMessage.Content.ReadAsStreamAsync();
            using var streamReader = new StreamReader(stream);
            using var jsonTextReader = new JsonTextReader(streamReader);

            var jsonSerializer = JsonSerializer.CreateDefault(options.JsonSerializerSettings);
            try
            {
                ResetReader(streamReader);
                if (sessionInfoHolder.LogMessages)
                {
                    var responseString = await streamReader.ReadToEndAsync();
                    ResetReader(streamReader);
                    logger.LogInformation($"Retorno do servidor: {responseString}");
                }
                return jsonSerializer.Deserialize<CustomGraphQLResponse2>(jsonTextReader);
            }
            catch
            {
                var responseString = await streamReader.ReadToEndAsync();
                ResetReader(streamReader);
                logger.LogInformation($"Retorno do servidor: {responseString}");
                throw;
            }
        }

        /// <summary>
        /// Clears the StreamReader's buffer and seeks the underlying stream back to offset 0. Both
        /// steps are needed, because seeking alone would leave stale buffered text to be read
        /// first. The stream must support seeking.
        /// </summary>
        private static void ResetReader(StreamReader reader)
        {
            reader.DiscardBufferedData();
            reader.BaseStream.Seek(0, SeekOrigin.Begin);
        }
    }
}
