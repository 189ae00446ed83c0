using CRM.Integracao.Exceptions;
using CRM.Integracao.OpenWeather.Utils;
using Newtonsoft.Json;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace CRM.Integracao.OpenWeather.Clients
{
    /// <summary>
    /// Shared part of the OpenWeather clients: the HTTP client, the API key and the status check.
    /// Every request asks for metric units and Portuguese descriptions.
    /// </summary>
    public class BaseClient
    {
        private HttpClient _client;
        public HttpClient Client
        {
            get
            {
                if (_client == null)
                    _client = HttpClientUtil.HttpClientNewInstance();

                return _client;
            }
            set
            {
                _client = value;
            }
        }

        private string _appID;
        /// <summary>
        /// The API key, read from the configuration on first use.
        /// </summary>
        protected string AppID
        {
            get
            {
                if (_appID == null)
                    _appID = HttpClientUtil.GetAppID();

                return _appID;
            }
        }

        protected const string UNITS = "metric";

        protected const string LANG = "pt_br";

        public BaseClient(HttpClient client = null, string appID = null)
        {
            Client = client;
            _appID = appID;
        }

        public bool VerifyStatus(HttpStatusCode statusCode)
        {
            switch (statusCode)
            {
                case HttpStatusCode.OK:
                    return true;

                case HttpStatusCode.Unauthorized:
                    throw new ClientException("Não autorizado, chave de acesso inválida");

                case HttpStatusCode.InternalServerError:
                    throw new ClientException("Falha no servidor");

                case HttpStatusCode.BadRequest:
                    throw new ClientException("BadRequest, Erro na mensagem de requisição");
            }
            return false;
        }

        /// <summary>
        /// Sends the query with the key, units and language added, and reads the answer as T; null
        /// when the status is neither a success nor an error that throws.
        /// </summary>
        protected async Task<T> GetAsync<T>(string url) where T : class
        {
            url += (url.Contains("?") ? "&" : "?") + $"units={UNITS}&lang={LANG}&appid={AppID}";

            var response = await Client.GetAsync(url);
            if (VerifyStatus(response.StatusCode))
                return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());

            return null;
        }
    }
}
