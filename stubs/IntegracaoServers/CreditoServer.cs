// Stand-in for the credit service the visit screen's credit menu calls (CreditoActivity, CREDITO_URL).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace IntegracaoServers
{
    /// <summary>
    /// GET /token (basic authentication: the user's login and password) answers { "Token": ... }
    /// and remembers the token; GET /credito?idParceiro=&amp;token= answers that partner's credit
    /// from the records of the data file ([{ "idParceiro", "limite", "utilizado", "situacao",
    /// "vencimento" }], none when no file is given), the available value being the limit less the
    /// used one. An unknown token gets 401, an unknown partner 404.
    /// </summary>
    public class CreditoServer : LocalServer
    {
        private readonly List<JsonObject> creditos = new List<JsonObject>();
        private readonly HashSet<string> tokens = new HashSet<string>();

        public CreditoServer(string dataFile = null)
        {
            if (dataFile != null)
                creditos = JsonNode.Parse(File.ReadAllText(dataFile)).AsArray().Select(o => o.DeepClone().AsObject()).ToList();
        }

        protected override void Map(WebApplication app)
        {
            app.MapGet("/token", (HttpRequest request) =>
            {
                string autorizacao = request.Headers.Authorization.ToString();
                if (!autorizacao.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                    return Results.StatusCode(401);
                string usuario = Encoding.UTF8.GetString(Convert.FromBase64String(autorizacao.Substring(6).Trim())).Split(':')[0];
                if (string.IsNullOrEmpty(usuario))
                    return Results.StatusCode(401);
                string token = Guid.NewGuid().ToString("N");
                lock (tokens)
                    tokens.Add(token);
                return Json(new JsonObject { ["Token"] = token });
            });

            app.MapGet("/credito", (long idParceiro, string token) =>
            {
                lock (tokens)
                    if (token == null || !tokens.Contains(token))
                        return Results.StatusCode(401);
                var credito = creditos.FirstOrDefault(c => (long?)c["idParceiro"] == idParceiro);
                if (credito == null)
                    return Results.StatusCode(404);
                decimal limite = (decimal?)credito["limite"] ?? 0;
                decimal utilizado = (decimal?)credito["utilizado"] ?? 0;
                return Json(new JsonObject
                {
                    ["Limite"] = limite,
                    ["Utilizado"] = utilizado,
                    ["Disponivel"] = limite - utilizado,
                    ["Situacao"] = credito["situacao"]?.ToString(),
                    ["Vencimento"] = credito["vencimento"]?.ToString()
                });
            });
        }
    }
}
