using System;
using System.Net.Http;

namespace CRM.Integracao.TorlaRen.Utils
{
    /// <summary>
    /// Builds the TorlaRen REST client. The service runs on a server of its own, so its address is a
    /// setting: TORLAREN_URL in the environment, or TorlaRenUrl set by the host before first use.
    /// </summary>
    public static class HttpClientUtil
    {
        private const string TORLAREN_URL = "http://127.0.0.1:8080/";

        public static string TorlaRenUrl { get; set; } = Environment.GetEnvironmentVariable("TORLAREN_URL") ?? TORLAREN_URL;

        public static HttpClient HttpClientNewInstance()
        {
            return new HttpClient { BaseAddress = new Uri(TorlaRenUrl) };
        }
    }
}
