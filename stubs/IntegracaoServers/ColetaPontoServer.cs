// Stand-in for the point-capture web service: AndroidLocationService (started by BootReceiver) posts
// to the string url_api_coleta_ponto_boot, CRMService to the setting PARAM_URL_WEBSERVICE_COLETAPONTO.
using System;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace IntegracaoServers
{
    /// <summary>
    /// A POST to any path with a point as JSON (an object with a latitude and a longitude, any
    /// letter case: { "IDUsuario", "Latitude", "Longitude", "Altitude", "Data" } from the location
    /// service, { "IdUsuario", "DataHora", "Latitude", "Longitude", "Altitude", "Plataforma",
    /// "Versao" } from CRMService) appends the point as one JSON line to the data file (standard
    /// output when none is given) and answers 200; anything else gets 400.
    /// </summary>
    public class ColetaPontoServer : LocalServer
    {
        private readonly string arquivo;
        private readonly object trava = new object();

        public ColetaPontoServer(string dataFile = null)
        {
            arquivo = dataFile;
        }

        protected override void Map(WebApplication app)
        {
            app.MapPost("/{**caminho}", async (HttpRequest request) =>
            {
                JsonObject ponto;
                try
                {
                    ponto = (await JsonNode.ParseAsync(request.Body)) as JsonObject;
                }
                catch (JsonException)
                {
                    return Results.StatusCode(400);
                }
                if (ponto == null || !new[] { "latitude", "longitude" }.All(c => ponto.Any(p => string.Equals(p.Key, c, StringComparison.OrdinalIgnoreCase) && p.Value != null)))
                    return Results.StatusCode(400);
                string linha = ponto.ToJsonString(new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
                lock (trava)
                {
                    if (arquivo == null)
                        Console.WriteLine(linha);
                    else
                        File.AppendAllText(arquivo, linha + Environment.NewLine);
                }
                return Results.Ok();
            });
        }
    }
}
