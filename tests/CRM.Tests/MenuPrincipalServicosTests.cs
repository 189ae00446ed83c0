using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using IntegracaoServers;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CRM.Tests
{
    /// <summary>
    /// The main menu's service entries (event management, service execution, weather), each
    /// opened from the grid after a sync login that brought the user's branch, the entries'
    /// permissions and the records they list; the weather screen reads the device's position and
    /// the OpenWeather stand-in (OPENWEATHER_URL).
    /// </summary>
    public class MenuPrincipalServicosTests
    {
        // grid text -> activity opened -> what the user does on it -> text of the record it shows
        static readonly (string Item, string Tela, string Acoes, string Registro)[] Entradas =
        {
            ("Gestão de eventos", "gestaodeeventos.GestaoDeEventosListagemActivity", "", "Dia de campo semeado | Aberto"),
            // opens on its filter, which needs a service-call type; the filter's close button searches
            ("Execução de serviços", "execucaodeservicos.ConsultaExecucaoDeServicosActivity",
                "tap ovTXT_TipodeAtendimento_Dialog\npick LV_Itens 0\ndialog negative", "4711 | N/D | Produtor Semente | Revisão semeada"),
            ("Clima", "clima.ClimaActivity", "", "#Clima_SemPropriedade_Cidade \"Londrina\""),
        };

        // the DCPermissao codes of the entries
        static readonly long[] Permissoes = { 881, 670, 9822 };

        [Fact]
        public async Task CadaEntradaDeServicosAbreSuaTelaMostraORegistroSemeadoEVoltaAoMenu()
        {
            // the service call's agenda entry spans the day the screen opens on
            var hoje = DateTime.Today;
            var registros = @"{
                ""Evento"": [ { ""IDEvento"": 1, ""IDGrupoEmpresarial"": 1, ""Descricao"": ""Dia de campo semeado"", ""StatusDescricao"": ""Aberto"", ""LocalEvento"": ""Sede"", ""DataHoraInicio"": ""2026-01-10T08:00:00"", ""DataHoraFim"": ""2026-01-10T18:00:00"" } ],
                ""Parceiro"": [ { ""IDParceiro"": 100, ""nome"": ""Produtor Semente"", ""ativo"": 1, ""Eliminado"": false, ""IDGrupoEmpresarial"": 1 } ],
                ""TipoDeAtendimento"": [ { ""IDTipoDeAtendimento"": 1, ""Descricao"": ""Assistência técnica"", ""Ativo"": true, ""IDGrupoEmpresarial"": 1 } ],
                ""TiposDeSolicitacaoDeServico"": [ { ""IDTiposDeSolicitacaoDeServico"": 1, ""Descricao"": ""Revisão semeada"", ""Ativo"": true, ""IDTipoDeAtendimento"": 1, ""IDGrupoEmpresarial"": 1 } ],
                ""SSSolicitacao"": [ { ""IDSSSolicitacao"": 1, ""Codigo"": ""4711"", ""IDParceiro"": 100, ""IDTipoDeAtendimento"": 1, ""IDTiposDeSolicitacaoDeServico"": 1, ""IDFilial"": 1, ""IDGrupoEmpresarial"": 1, ""Situacao"": 1 } ],
                ""Agenda"": [ { ""idagenda"": 1, ""Descricao"": ""Serviço semeado"", ""IDSSSolicitacao"": 1, ""IDParceiro"": 100, ""IDFilial"": 1, ""IDUsuario"": 7, ""Idusuarioagendador"": 7,
                                ""DataHoraInicio"": """ + hoje.AddDays(-1).ToString("yyyy-MM-dd") + @"T00:00:00"", ""DataHoraFim"": """ + hoje.AddDays(1).ToString("yyyy-MM-dd") + @"T23:59:00"", ""Realizada"": false, ""Cancelada"": false } ]
            }";
            // the base seed's branch and profile, with this group's menu permissions only
            var semente = JObject.Parse(StartTests.Semente(registros));
            semente["registros"]["ItemMenuWEB"] = new JArray(Permissoes.Select(p => new JObject { ["IDItemMenuWeb"] = p, ["Descricao"] = p.ToString() }));
            semente["registros"]["PermissaoWEB"] = new JArray(Permissoes.Select(p => new JObject { ["IDPermissaoWEB"] = p, ["IDItemMenuWeb"] = p, ["IDPerfilAcessoWEB"] = 1 }));
            var dados = StartTests.NovaPasta();
            var saida = await StartTests.ExecutarComServidor(semente.ToString(), dados, StartTests.LoginSincronizacao(StartTests.Usuario, StartTests.Senha).Append("screen").ToArray());
            var menu = Regex.Matches(saida, @"^\s+(\d+) (.+)$", RegexOptions.Multiline).ToDictionary(m => m.Groups[2].Value.Trim(), m => m.Groups[1].Value);

            // the weather's stand-in: a place near the device's position
            var lugares = Path.Combine(Path.GetTempPath(), "crm-openweather-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(lugares, @"{ ""places"": [ { ""id"": 3458449, ""name"": ""Londrina"", ""state"": ""Paraná"", ""country"": ""BR"", ""lat"": -23.31, ""lon"": -51.16,
                ""temp"": 24, ""amplitude"": 10, ""humidity"": 65, ""pressure"": 1015, ""wind_speed"": 5, ""wind_deg"": 90, ""rain"": [ 5 ] } ] }");
            await using var openWeather = new OpenWeatherServer(lugares);
            await openWeather.StartAsync();

            // a second start (straight to the menu) with the device's position: each entry, its
            // screen, back to the menu
            var comandos = new List<string> { "screen" };
            foreach (var entrada in Entradas)
            {
                Assert.True(menu.ContainsKey(entrada.Item), entrada.Item + " not in the menu:\n" + saida);
                comandos.Add("pick ovGV_ItemMenu " + menu[entrada.Item]);
                comandos.AddRange(entrada.Acoes.Split('\n', StringSplitOptions.RemoveEmptyEntries));
                comandos.AddRange(new[] { "screen", "back", "screen" });
            }
            var url = Environment.GetEnvironmentVariable("OPENWEATHER_URL");
            Environment.SetEnvironmentVariable("OPENWEATHER_URL", openWeather.Url + "data/2.5/");
            try
            {
                saida = await Task.Run(() => StartTests.ExecutarComOpcoes(dados, new[] { "--location", "-23.3,-51.1" }, comandos.ToArray()));
            }
            finally
            {
                Environment.SetEnvironmentVariable("OPENWEATHER_URL", url);
                File.Delete(lugares);
            }

            var telas = saida.Split("activity: ").Skip(1).ToList();
            Assert.True(telas.Count >= 1 + 2 * Entradas.Length, saida);
            for (int i = 0; i < Entradas.Length; i++)
            {
                var tela = telas[1 + 2 * i];
                Assert.True(tela.Split('\n')[0].StartsWith("com.pelnedex.crm.activities." + Entradas[i].Tela + " "), tela);
                Assert.False(tela.Contains("Não foi possivel concluir a operação") || tela.Contains("the adapter failed"), tela);
                Assert.True(tela.Contains(Entradas[i].Registro), tela);
                Assert.StartsWith("com.pelnedex.crm.activities.menuprincipal.MenuPrincipalActivity", telas[2 + 2 * i]);
            }

            Directory.Delete(dados, true);
        }

        [Fact]
        public async Task ExecucaoDeServicosComMaquinaParadaNaoObrigatoriaFiltraSemEla()
        {
            // the group's service-request configurator leaves machine down not required (Negado)
            var hoje = DateTime.Today;
            var registros = @"{
                ""ConfiguradorSolicitacaoServico"": [ { ""IDConfiguradorSolicitacaoServico"": 1, ""IDGrupoEmpresarial"": 1, ""MaquinaParada"": 1 } ],
                ""Parceiro"": [ { ""IDParceiro"": 100, ""nome"": ""Produtor Semente"", ""ativo"": 1, ""Eliminado"": false, ""IDGrupoEmpresarial"": 1 } ],
                ""TipoDeAtendimento"": [ { ""IDTipoDeAtendimento"": 1, ""Descricao"": ""Assistência técnica"", ""Ativo"": true, ""IDGrupoEmpresarial"": 1 } ],
                ""TiposDeSolicitacaoDeServico"": [ { ""IDTiposDeSolicitacaoDeServico"": 1, ""Descricao"": ""Revisão semeada"", ""Ativo"": true, ""IDTipoDeAtendimento"": 1, ""IDGrupoEmpresarial"": 1 } ],
                ""SSSolicitacao"": [ { ""IDSSSolicitacao"": 1, ""Codigo"": ""4711"", ""IDParceiro"": 100, ""IDTipoDeAtendimento"": 1, ""IDTiposDeSolicitacaoDeServico"": 1, ""IDFilial"": 1, ""IDGrupoEmpresarial"": 1, ""Situacao"": 1 } ],
                ""Agenda"": [ { ""idagenda"": 1, ""Descricao"": ""Serviço semeado"", ""IDSSSolicitacao"": 1, ""IDParceiro"": 100, ""IDFilial"": 1, ""IDUsuario"": 7, ""Idusuarioagendador"": 7,
                                ""DataHoraInicio"": """ + hoje.AddDays(-1).ToString("yyyy-MM-dd") + @"T00:00:00"", ""DataHoraFim"": """ + hoje.AddDays(1).ToString("yyyy-MM-dd") + @"T23:59:00"", ""Realizada"": false, ""Cancelada"": false } ]
            }";
            var semente = JObject.Parse(StartTests.Semente(registros));
            semente["registros"]["ItemMenuWEB"] = new JArray(new JObject { ["IDItemMenuWeb"] = 670, ["Descricao"] = "670" });
            semente["registros"]["PermissaoWEB"] = new JArray(new JObject { ["IDPermissaoWEB"] = 670, ["IDItemMenuWeb"] = 670, ["IDPerfilAcessoWEB"] = 1 });
            var dados = StartTests.NovaPasta();
            var saida = await StartTests.ExecutarComServidor(semente.ToString(), dados, StartTests.LoginSincronizacao(StartTests.Usuario, StartTests.Senha).Append("screen").ToArray());
            var menu = Regex.Matches(saida, @"^\s+(\d+) (.+)$", RegexOptions.Multiline).ToDictionary(m => m.Groups[2].Value.Trim(), m => m.Groups[1].Value);

            // the filter with its service type only; its close button searches
            saida = StartTests.Executar(dados, "pick ovGV_ItemMenu " + menu["Execução de serviços"], "tap ovTXT_TipodeAtendimento_Dialog", "pick LV_Itens 0", "dialog negative", "screen");

            var tela = saida.Split("activity: ").Last();
            Assert.StartsWith("com.pelnedex.crm.activities.execucaodeservicos.ConsultaExecucaoDeServicosActivity", tela);
            Assert.Contains("4711 | N/D | Produtor Semente | Revisão semeada", tela);

            Directory.Delete(dados, true);
        }
    }
}
