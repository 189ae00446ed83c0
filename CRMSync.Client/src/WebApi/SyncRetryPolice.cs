using System;
using System.Net;
using System.Net.Http;
using Microsoft.Extensions.Logging;
using Polly;
using Polly.Wrap;

namespace CRMSync.Client.WebApi
{
    /// <summary>
    /// Retry rules of the calls to the sync server: a request that fails to reach the server, or
    /// that the server answers with 408, 429 or a 5xx status, is tried again up to 3 times, after
    /// 1, 2 and 4 seconds.
    /// </summary>
    public static class SyncRetryPolice
    {
        private const int Retries = 3;

        public static AsyncPolicyWrap<HttpResponseMessage> AllPolicies(ILogger logger)
        {
            var retry = Policy<HttpResponseMessage>
                .Handle<HttpRequestException>()
                .OrResult(IsTransient)
                .WaitAndRetryAsync(Retries,
                    attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt - 1)),
                    (outcome, wait, attempt, context) =>
                    {
                        var reason = outcome.Exception?.Message ?? $"status {(int)outcome.Result.StatusCode}";
                        logger?.LogWarning($"Falha na requisição ao servidor ({reason}). Tentativa {attempt} de {Retries} em {wait.TotalSeconds}s.");
                    });

            return Policy.WrapAsync(retry, Policy.NoOpAsync<HttpResponseMessage>());
        }

        private static bool IsTransient(HttpResponseMessage response)
        {
            var status = (int)response.StatusCode;
            return status >= 500 || response.StatusCode == HttpStatusCode.RequestTimeout || status == 429;
        }
    }
}
