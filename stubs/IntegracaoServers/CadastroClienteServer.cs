// Stand-in for the customer-registration web service the partner registration search calls
// (ConsultaCadastroParceiroActivity, the setting URL_WEBSERVICE_CADASTROCLIENTE).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace IntegracaoServers
{
    /// <summary>
    /// GET /parceiros/{tipoPessoa}/{idGrupoEmpresarial}/{nome}/{cpfCnpj}/{inicio}/{maximo} (basic
    /// authentication) answers the partners of the data file (partner records as the app reads them:
    /// [{ "idParceiro", "codigo", "nome", "tipoPessoa", "idGrupoEmpresarial", "pessoaFisica": { "cpf" },
    /// "pessoaJuridica": { "cgc" }, "localpadrao": {...} }], none when no file is given) of that person
    /// type and business group whose name holds the name and whose document is the given digits (" "
    /// for either: any), from the start row, at most maximo of them. No authentication gets 401.
    /// </summary>
    public class CadastroClienteServer : LocalServer
    {
        private readonly List<JsonObject> parceiros = new List<JsonObject>();

        public CadastroClienteServer(string dataFile = null)
        {
            if (dataFile != null)
                parceiros = JsonNode.Parse(File.ReadAllText(dataFile)).AsArray().Select(o => o.DeepClone().AsObject()).ToList();
        }

        protected override void Map(WebApplication app)
        {
            app.MapGet("/parceiros/{tipoPessoa:int}/{idGrupoEmpresarial:long}/{nome}/{cpfCnpj}/{inicio:int}/{maximo:int}",
                (HttpRequest request, int tipoPessoa, long idGrupoEmpresarial, string nome, string cpfCnpj, int inicio, int maximo) =>
                {
                    if (!request.Headers.Authorization.ToString().StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                        return Results.StatusCode(401);
                    nome = nome.Trim();
                    cpfCnpj = cpfCnpj.Trim();
                    var resposta = new JsonArray();
                    foreach (var p in parceiros
                        .Where(p => (int?)p["tipoPessoa"] == tipoPessoa && (long?)p["idGrupoEmpresarial"] == idGrupoEmpresarial)
                        .Where(p => nome.Length == 0 || (p["nome"]?.ToString() ?? "").Contains(nome, StringComparison.OrdinalIgnoreCase))
                        .Where(p => cpfCnpj.Length == 0 || Digitos(tipoPessoa == 0 ? p["pessoaJuridica"]?["cgc"] : p["pessoaFisica"]?["cpf"]) == cpfCnpj)
                        .Skip(inicio).Take(maximo))
                        resposta.Add(p.DeepClone());
                    return Json(resposta);
                });
        }

        private static string Digitos(JsonNode valor)
        {
            return new string((valor?.ToString() ?? "").Where(char.IsDigit).ToArray());
        }
    }
}
