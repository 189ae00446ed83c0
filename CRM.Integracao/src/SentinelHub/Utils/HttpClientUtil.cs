/*
 * Builds the HttpClient used by the map clients. It reads proxy settings and an instance
 * identifier from the configuration store, blocking until those asynchronous reads finish, and
 * sets the base address to the service address followed by the instance. A proxy handler is used
 * only when server, user and password are all present.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using CRM.DAO.utils;
using CRM.Regras.regras;

namespace CRM.Integracao.SentinelHub.Utils
{
    public static class HttpClientUtil
    {
        private const string SENTINELHUB_URL = "http://services.sentinel-hub.com/v1/wms/";

        /// <summary>
        /// The service address: SENTINELHUB_URL in the environment, or set by the host before first
        /// use; the public service when neither is given.
        /// </summary>
        public static string SentinelHubUrl { get; set; } = Environment.GetEnvironmentVariable("SENTINELHUB_URL") ?? SENTINELHUB_URL;

        public static HttpClient HttpClientNewInstance()
        {
            HttpClient httpClient = new HttpClient();

            ConfiguracoesBO ConfiguracoesBO = new ConfiguracoesBO();

            // The configuration reads run on the thread pool and are waited on, so this factory
            // stays synchronous for the BaseClient.Client getter that calls it.
            Task<HttpClientHandler> taskProxy = Task.Run(async () => {
                var PROXY_SERVIDOR = await ConfiguracoesBO.GetValorConfiguracaoAsync(DCConfiguracao.PROXY_SERVIDOR);
                // Any missing or empty setting returns no handler, and requests go out without a
                // proxy.
                if (string.IsNullOrEmpty(PROXY_SERVIDOR))
                    return null;

                var PROXY_USUARIO = await ConfiguracoesBO.GetValorConfiguracaoAsync(DCConfiguracao.PROXY_USUARIO);
                if (string.IsNullOrEmpty(PROXY_USUARIO))
                    return null;

                var PROXY_SENHA = await ConfiguracoesBO.GetValorConfiguracaoAsync(DCConfiguracao.PROXY_SENHA);
                if (string.IsNullOrEmpty(PROXY_SENHA))
                    return null;

                return new HttpClientHandler
                {
                    Proxy = new WebProxy(PROXY_SERVIDOR, false),
                    Credentials = new NetworkCredential(PROXY_USUARIO, PROXY_SENHA),
                    PreAuthenticate = true,
                    UseDefaultCredentials = false
                };

            });

            taskProxy.Wait();
            
            // With no handler, the plain client created above is kept.
            if (taskProxy.Result != null)
                httpClient = new HttpClient(taskProxy.Result);
            
            // The instance is appended with no separator, so the service address must end with a
            // slash, as the default one does.
            httpClient.BaseAddress = new Uri(SentinelHubUrl + GetInstance(ConfiguracoesBO));

            return httpClient;
        }

        private static string GetInstance(ConfiguracoesBO ConfiguracoesBO)
        {
            // The fallback applies only when the setting is null; an empty string is used as it
            // is.
            Task<string> taskUrl = Task.Run(async () => (await ConfiguracoesBO.GetValorConfiguracaoAsync(DCConfiguracao.SENTINELHUB_INSTANCE) ?? "00000000-0000-0000-0000-000000000000"));
            taskUrl.Wait();
            return taskUrl.Result;
        }
    }
}
