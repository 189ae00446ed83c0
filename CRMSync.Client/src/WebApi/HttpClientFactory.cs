using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using CRMSync.Client.GraphQL;
using CRMSync.Client.Models;
using GraphQL.Common.Request;
using Microsoft.Extensions.Logging.Abstractions;

namespace CRMSync.Client.WebApi
{
    /// <summary>
    /// HttpClients of the sync server: based on the GraphQL endpoint (so "api/streaming" and the
    /// other relative paths resolve beside it), with the request timeout and, once logged in, the
    /// access token.
    /// </summary>
    public static class HttpClientFactory
    {
        public static HttpClient Create(string url, TimeSpan timeout, string accessToken = null)
        {
            var httpClient = new HttpClient
            {
                BaseAddress = new Uri(url),
                Timeout = timeout
            };

            if (!string.IsNullOrWhiteSpace(accessToken))
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            return httpClient;
        }

        /// <summary>
        /// A GraphQL client for the calls made before a sync session (login, settings).
        /// </summary>
        public static CustomGraphQLClient CreateGraphQLClient(string url, TimeSpan timeout)
        {
            return new CustomGraphQLClient(Create(url, timeout), new SessionInfoHolder(), NullLogger.Instance);
        }

        /// <summary>
        /// True when the url answers a GraphQL query (the type name of its query root).
        /// </summary>
        public static async Task<bool> IsValidSyncApi(string url)
        {
            try
            {
                using (var httpClient = Create(url, TimeSpan.FromSeconds(10)))
                {
                    var client = new CustomGraphQLClient(httpClient, new SessionInfoHolder(), NullLogger.Instance);
                    var response = await client.PostAsync(new GraphQLRequest { Query = "query { __typename }" });
                    return response != null && response.Errors == null && response.Data != null;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
