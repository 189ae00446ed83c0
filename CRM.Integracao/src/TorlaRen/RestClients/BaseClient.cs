using CRM.Integracao.Exceptions;
using CRM.Integracao.TorlaRen.Utils;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;

namespace CRM.Integracao.TorlaRen.RestClients
{
    /// <summary>
    /// Shared part of the TorlaRen clients: the HTTP client, the status check and the JSON
    /// conversion of the client's model T.
    /// </summary>
    public class BaseClient<T>
    {
        private HttpClient _client;
        public HttpClient Client
        {
            get
            {
                // Built on first use when none was passed to the constructor.
                if (_client == null)
                    _client = HttpClientUtil.HttpClientNewInstance();

                return _client;
            }
            set
            {
                _client = value;
            }
        }

        public BaseClient(HttpClient client = null)
        {
            Client = client;
        }

        /// <summary>
        /// OK, Accepted and Created are a success; the request errors throw ClientException; any
        /// other status gives false.
        /// </summary>
        public bool VerifyStatus(HttpStatusCode statusCode)
        {
            switch (statusCode)
            {
                case HttpStatusCode.OK:
                case HttpStatusCode.Accepted:
                case HttpStatusCode.Created:
                    return true;

                case HttpStatusCode.Unauthorized:
                    throw new ClientException("Não autorizado, token inválido");

                case HttpStatusCode.InternalServerError:
                    throw new ClientException("Falha no servidor");

                case HttpStatusCode.Forbidden:
                    throw new ClientException("Proibido, Sem acesso a este recruso");

                case HttpStatusCode.BadRequest:
                    throw new ClientException("BadRequest, Erro na mensagem de requisição");
            }
            return false;
        }

        protected T Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        protected List<T> DeserializeList(string json)
        {
            return JsonConvert.DeserializeObject<List<T>>(json);
        }

        /// <summary>
        /// The object as a JSON request body.
        /// </summary>
        protected HttpContent GetContent(T obj)
        {
            return new StringContent(JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json");
        }
    }
}
