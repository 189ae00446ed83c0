/*
 * Supplies HttpClient instances and the API key for the weather service. Each client creation
 * reads proxy settings through ConfiguracoesBO and blocks the calling thread until the
 * asynchronous lookups finish. The base address is read from OpenWeatherUrl at creation time, so
 * changes to that property only affect clients created afterwards.
 */
using CRM.Regras.regras;
using CRM.DAO.utils;
using System;
using System.Net.Http;
using System.Net;
using System.Threading.Tasks;

namespace CRM.Integracao.OpenWeather.Utils
{
    public static class HttpClientUtil
    {
        private const string OPENWEATHER_URL = "http://api.openweathermap.org/data/2.5/";

        /// <summary>
        /// The service address: OPENWEATHER_URL in the environment, or set by the host before first
        /// use; the public service when neither is given.
        /// </summary>
        public static string OpenWeatherUrl { get; set; } = Environment.GetEnvironmentVariable("OPENWEATHER_URL") ?? OPENWEATHER_URL;

        /// <summary>
        /// Every call builds and returns a new client.
        /// </summary>
        public static HttpClient HttpClientNewInstance()
        {
            HttpClient client = new HttpClient();
            var ConfiguracoesBO = new ConfiguracoesBO();

             // A proxy is used only when server, user and password are all non-empty; the first
             // empty value returns null and skips the remaining lookups. The work runs on the
             // thread pool and Wait blocks until it ends, so an exception thrown by a lookup
             // surfaces from Wait as an AggregateException.
             var Tasker = Task.Run<HttpClientHandler>(async () =>
            {
                string PROXY_SERVIDOR = await ConfiguracoesBO.GetValorConfiguracaoAsync(DCConfiguracao.PROXY_SERVIDOR);
                if (string.IsNullOrEmpty(PROXY_SERVIDOR)) return null;

                string PROXY_USUARIO = await ConfiguracoesBO.GetValorConfiguracaoAsync(DCConfiguracao.PROXY_USUARIO);
                if (string.IsNullOrEmpty(PROXY_USUARIO)) return null;

                string PROXY_SENHA = await ConfiguracoesBO.GetValorConfiguracaoAsync(DCConfiguracao.PROXY_SENHA);
                if (string.IsNullOrEmpty(PROXY_SENHA)) return null;

            // Utilizando o proxy configurado nas configurações
            return new HttpClientHandler()
                {
                    Proxy = new WebProxy(PROXY_SERVIDOR, false),
                    Credentials = new NetworkCredential(PROXY_USUARIO, PROXY_SENHA),
                    PreAuthenticate = true,
                    UseDefaultCredentials = false,
                };
            });
            Tasker.Wait();

            // Se for encontrada uma instancia, aplica ao HTTPClient
            if (Tasker.Result != null)
                client = new HttpClient(Tasker.Result);

            // Set after the proxy decision so it applies to whichever client is returned.
            // OpenWeatherUrl needs a trailing slash so that relative request paths append after
            // "2.5/" instead of replacing its last segment.
            client.BaseAddress = new Uri(OpenWeatherUrl);

            return client;
        }

        public static string GetAppID()
        {
            var ConfiguracoesBO = new ConfiguracoesBO();

            var Tasker = Task.Run<string>(async () =>
            {
                var valor = await ConfiguracoesBO.GetValorConfiguracaoAsync(DCConfiguracao.OPENWEATHER_APPID);
                // Only null falls back to the built-in literal; an empty stored value is returned
                // as it is.
                if (valor == null)
                    valor = "YOUR_OPENWEATHER_APPID";

                return valor;
            });
            Tasker.Wait();

            return Tasker.Result;
        }
    }
}
