using CRM.Entidades.container;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;

namespace CRM.Integracao.SentinelHub.Clients
{
    // Utils here means the shared CRM.Integracao.Utils (Point, DouglasPeucker), not SentinelHub.Utils.
    using Utils = CRM.Integracao.Utils;

    /// <summary>
    /// Client for the WMS GetMap endpoint; the HttpClient passed in, or the one BaseClient creates
    /// when null, must already point at the service base address.
    /// </summary>
    public class MapClient : BaseClient
    {
        /// <summary>
        /// Solicitação de imagem que será solicitada ao Satellite Hub
        /// </summary>
        /// <param name="client"></param>
        public MapClient(HttpClient client = null) : base(client)
        {
        }

        /// <summary>
        /// WMS Request GetMap
        /// Tamanho máximo permitido pelo Satellite Hub
        /// </summary>
        private const string REQUEST = "GetMap";
        /// <summary>
        /// Upper bound in pixels for the longer image side; larger requests are scaled down before
        /// the query is built.
        /// </summary>
        private const double MAX_SIZE = 2500;

        /// <summary>
        /// Busca imagem do Satellite Hub
        /// </summary>
        /// <param name="parametros"></param>
        /// <returns></returns>
        public async Task<byte[]> GetImagem(ContainerMapaSolicitacaoImagemNDVI parametros)
        {
            // Se largura e altura da imagem for maior que a raz máxima, ajusta proporcionalmente para encaixar no máximo
            if (parametros.Width > MAX_SIZE || parametros.Height > MAX_SIZE)
            {
                // One factor for both sides keeps the aspect ratio, e.g. 5000x3000 gives 0.5 and
                // becomes 2500x1500.
                var Proporcao = MAX_SIZE / Math.Max(parametros.Width, parametros.Height);
                // The int casts truncate, so a scaled side can come out a pixel under the exact
                // proportion.
                parametros.Width = (int)(parametros.Width * Proporcao);
                parametros.Height = (int)(parametros.Height * Proporcao);
            }

            // The first query uses the full geometry; simplification only starts if this string
            // passes the length limit.
            var queryString = "?REQUEST=GetMap";
            queryString += "&SERVICE=WMS";
            queryString += "&LAYERS=CLOVER-CRM";
            queryString += "&CRS=epsg:4326";
            queryString += $"&BBOX={parametros.BBOX}";
            queryString += $"&WIDTH={parametros.Width}";
            queryString += $"&HEIGHT={parametros.Height}";
            queryString += $"&FORMAT={parametros.Format}";
            queryString += $"&TIME={parametros.Time}";
            queryString += $"&GEOMETRY={parametros.Geometry}";
            queryString += "&UPSAMPLING=BICUBIC";
            queryString += "&DOWNSAMPLING=BICUBIC";

            // O algoritmo a seguir tenta reduzir a resolução do polígono gerado para caber na QueryString (Suporta até 8000 chars)
            var Epsilon = 0.00001;
            // Each pass simplifies the original polygon again with a larger tolerance instead of
            // the previous result, so the point count falls as Epsilon grows and the loop ends
            // once the string fits.
            while (queryString.Length > 8000)
            {
                // Faço a cópia do polígono original para jogar no algoritmo e manter inalterado o polígono original. Caso não caiba no max de caracteres vou tentar simplificar
                var coordinates = parametros.Geometry.Replace("POLYGON((", "").Replace("))", "").Split(',');
                var pontos = new List<Utils.Point>();
                foreach (var coordinate in coordinates)
                {
                    var xy = coordinate.Split(' ');
                    // Invariant culture keeps the dot as the decimal separator whatever the server
                    // locale is.
                    var x = double.Parse(xy[0], CultureInfo.InvariantCulture);
                    var y = double.Parse(xy[1], CultureInfo.InvariantCulture);

                    pontos.Add(new Utils.Point(x, y));
                }

                var pointsResult = Utils.DouglasPeucker.Simplify(pontos, Epsilon);
                // The simplified points are joined with their own ToString, so its output has to
                // stay "x y" for the WKT to stay valid.
                var GeometriaEscala = $"POLYGON(({String.Join(",", pointsResult)}))";

                queryString = "?REQUEST=GetMap";
                queryString += "&SERVICE=WMS";
                queryString += "&LAYERS=CLOVER-CRM";
                queryString += "&CRS=epsg:4326";
                queryString += $"&BBOX={parametros.BBOX}";
                queryString += $"&WIDTH={parametros.Width}";
                queryString += $"&HEIGHT={parametros.Height}";
                queryString += $"&FORMAT={parametros.Format}";
                queryString += $"&TIME={parametros.Time}";
                // Only the geometry differs from the first query; the other parameters must stay
                // in step with the block above.
                queryString += $"&GEOMETRY={GeometriaEscala}";
                queryString += "&UPSAMPLING=BICUBIC";
                queryString += "&DOWNSAMPLING=BICUBIC";

                // Tolerance grows in steps of 0.00001 degrees per pass, so a very detailed polygon
                // can take many passes.
                Epsilon += 0.00001;
            }

            var objResult = await Client.GetAsync(queryString);
            // A status that VerifyStatus rejects gives null, not an exception, so callers have to
            // check for null.
            if (VerifyStatus(objResult.StatusCode))
            {
                return await objResult.Content.ReadAsByteArrayAsync();
            }

            return null;
        }
    }
}
