using CRM.Integracao.Exceptions;
using CRM.Integracao.SentinelHub.Utils;
using System.Net;
using System.Net.Http;

namespace CRM.Integracao.SentinelHub.Clients
{
    public class BaseClient
    {

        private HttpClient _client;
        public HttpClient Client
        {
            get
            {
                // The client is created lazily. Passing null through the constructor means the
                // first access builds a configured client.
                if (_client == null)
                    _client = HttpClientUtil.HttpClientNewInstance();

                return _client;
            }
            set
            {
                _client = value;
            }
        }

        protected string Format = "image/png";

        /// <summary>
        /// A versão do client
        /// </summary>
        protected const string VERSION = "1.1.1";

        /// <summary>
        /// Número máximo de nuvens aceitas
        /// </summary>
        protected const string MAXCC = "20";

        /// <summary>
        /// O tipo de prioridade
        /// </summary>
        protected const string PRIORITY = "mostRecent";

        /// <summary>
        /// A qualidade da imagem
        /// </summary>
        protected const string QUALITY = "90";

        /// <summary>
        /// O serviço que sera utilizado
        /// </summary>
        protected const string SERVICE = "WMS";

        /// <summary>
        /// O mapa que sera utilizado
        /// </summary>
        protected const string LAYERS = "CLOVER-CRM";

        /// <summary>
        /// O estilo da camada
        /// </summary>
        protected const string STYLES = "COLOR_MAP";

        /// <summary>
        /// O crs do Client
        /// </summary>
        protected const string CRS = "epsg:4326";

        /// <summary>
        /// O srs do Client
        /// </summary>
        protected const string SRS = "epsg:4326";

        /// <summary>
        /// Se eh para mostrar logo
        /// </summary>
        protected const string SHOWLOGO = "false";

        /// <summary>
        /// Se o mapa eh transparente
        /// </summary>
        protected string Transparent
        {
            // The value is "true" for PNG. Any other format gets SHOWLOGO's value, which is
            // "false".
            get { return this.Format == "image/png" ? "true" : SHOWLOGO; }
        }

        /// <summary>
        /// Cria o client base
        /// </summary>
        /// <param name="client">O client http que sera utilizado pela classe concreta de MapClient</param>
        public BaseClient(HttpClient client = null)
        {
            Client = client;
        }

        /// <summary>
        /// Verifica se o codigo http de retorno esta ok
        /// </summary>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public bool VerifyStatus(HttpStatusCode statusCode)
        {
            // OK, Accepted and Created return true. PaymentRequired returns false. The listed
            // error codes throw ClientException. Any other status returns false.
            switch (statusCode)
            {
                case HttpStatusCode.OK:
                case HttpStatusCode.Accepted:
                case HttpStatusCode.Created:
                    return true;

                case HttpStatusCode.PaymentRequired:
                    return false;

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
    }
}
