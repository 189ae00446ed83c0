/*
 * Asks the map service whether an image exists for a request's area, size and period, and when to
 * date it, by sending a GetFeatureInfo query and reading the date and time from the JSON reply.
 * The query string is relative and is resolved against the base address of the shared client from
 * BaseClient.
 */
using CRM.Entidades.container;
using CRM.Integracao.SentinelHub.Utils;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace CRM.Integracao.SentinelHub.Clients
{
    public class FeatureInfoClient : BaseClient
    {
        private const string REQUEST = "GetFeatureInfo";

        public FeatureInfoClient(HttpClient client = null) : base(client)
        {
            
        }

        /// <summary>
        /// Busca a data da imagem disponível para os parâmetros da solicitação
        /// </summary>
        /// <param name="parametros">Área, tamanho e período da imagem a ser buscada</param>
        /// <returns>A data da imagem encontrada, ou null se não houver</returns>
        public async Task<DateTime?> GetDataImagem(ContainerMapaSolicitacaoImagemNDVI parametros)
        {
            var format = "application/json";

            var uri = "?REQUEST=" + REQUEST;
            uri += "&SERVICE=" + SERVICE;
            uri += "&query_layers=" + LAYERS;
            uri += "&CRS=" + CRS;
            uri += "&BBOX=" + parametros.BBOX;
            uri += string.Format("&WIDTH={0}", parametros.Width);
            uri += string.Format("&HEIGHT={0}", parametros.Height);
            uri += "&INFO_FORMAT=" + format;
            uri += "&TIME=" + parametros.Time;
            // The queried pixel is the top-left one (i=0, j=0), and only the first feature of the
            // reply is read.
            uri += "&i=0";
            uri += "&j=0";

            HttpResponseMessage response = await Client.GetAsync(uri);
            // VerifyStatus runs outside the try, so its ClientException for 400, 401, 403 or 500
            // reaches the caller, while other non-success codes return null.
            if (VerifyStatus(response.StatusCode))
            {
                try
                {
                    var jsonConvertido = JsonConvert.DeserializeObject<dynamic>(await response.Content.ReadAsStringAsync());
                    // The first feature's date and time are joined with a space before parsing; a
                    // reply with no features, or a value that cannot be parsed, throws inside the
                    // try and yields null.
                    var dataString = string.Format("{0} {1}", jsonConvertido.features[0].properties.date, jsonConvertido.features[0].properties.time);
                    return DateTime.Parse(dataString);
                }
                catch
                {
                    return null;
                }
            }

            return null;
        }
    }
}
