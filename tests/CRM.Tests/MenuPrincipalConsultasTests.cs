using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CRM.Tests
{
    /// <summary>
    /// The main menu's consultation entries (machine evaluations to planned activities), each
    /// opened from the grid in one runner session after a sync login that brought the user's
    /// branch, the entries' permissions and a record for the screens that list one.
    /// </summary>
    public class MenuPrincipalConsultasTests
    {
        // grid text -> activity opened -> text of the seeded record it lists (null: no list to
        // check) -> what the user does to get back (a screen that opens on its filter dialog
        // closes it first; the activity flow's cancel without a flow closes the screen)
        static readonly (string Item, string Tela, string Registro, string Volta)[] Entradas =
        {
            ("Avaliação de máquina usada", "avaliacaodemaquinausada.ConsultaAvaliacaoDeMaquinaUsadaActivity", null, "back"),
            ("Campo demonstrativo", "campodemonstrativo.ConsultaCampoDemonstrativoActivity", null, "back"),
            ("Escoamento de produtos", "escoamentoProduto.ConsultaEscoamentoParceiroActivity", null, "back"),
            ("Ordem de carregamento", "ordemcarregamento.ConsultaOrdemCarregamentoActivity", null, "back"),
            ("Substituição de itens", "pvpedido.ConsultaPVPedidoSubstituicaoItensActivity", null, "back"),
            ("Fluxo de atividade", "fluxodeatividadeacompanhamento.ConsultaFluxoDeAtividadeAcompanhamentoPrincipalActivity", null, "dialog negative"),
            ("Dashboard", "dashboard.ConsultaDashboardPrincipalActivity", null, "back"),
            ("Consulta de preço e estoque de produtos", "consultas.ConsultaDePrecoEEstoqueDeProdutosActivity", null, "back"),
            ("Avaliações de campo demonstrativo", "campodemonstrativo.ConsultaCampoDemonstrativoAvaliacoesActivity", null, "back"),
            ("Atendimento via chat", "atendimentoviachat.AtendimentoViaChatPrincipalActivity", "05/01/2026", "back"),
            ("Visualização de questionário", "questionariogeral.ConsultaQuestionarioGeralActivity", null, "back"),
            ("Consulta de comissão", "consultacomissao.ConsultaComissaoActivity", null, "back"),
            ("Relatório de pedidos em aberto", "RelatorioDePedidosEmAberto.PedidosEmAbertoActivity", null, "back"),
            ("Lead", "lead.LeadListagemActivity", "Lead semeado", "back"),
            ("Reembolso de despesas", "reembolsoDespesas.ReembolsoDespesasListagemActivity", null, "back"),
            ("Realizar atividades planejadas", "RealizarAtividaedsPlanejadas.RealizarAtividadesPlanejadasListagemActivity", null, "dialog negative\nback"),
            ("Mapas", "mapas.MapasActivity", null, "back"),
        };

        // the DCPermissao codes of the entries (CadastroParceiro_Visualizar is 204)
        static readonly long[] Permissoes = { 627, 204, 631, 636, 637, 660, 668, 9781, 670, 695, 733, 20039, 811, 9826, 9810, 9822, 875, 881, 899, 903 };

        [Fact]
        public async Task CadaEntradaDeConsultaAbreSuaTelaListaORegistroSemeadoEVoltaAoMenu()
        {
            // the records the screens list, and the dashboard's widget for the user's profile
            var registros = @"{
                ""ConfiguradorDeWidgets"": [ { ""IDConfiguradorDeWidgets"": 1, ""IDPerfilAcessoWEB"": 1 } ],
                ""ConfiguradorDeWidgetsKPI"": [ { ""IDConfiguradorDeWidgetsKPI"": 1, ""IDConfiguradorDeWidgets"": 1 } ],
                ""KPI"": [ { ""IDKPIPK"": 1, ""IDKPI"": 0, ""IDConfiguradorDeWidgetsKPI"": 1 } ],
                ""AtendimentoViaChatConversa"": [ { ""IDAtendimentoViaChatConversa"": 1, ""IDUsuario"": 7, ""Canal"": ""c1"", ""DataUltimaMensagemRecebida"": ""2026-01-05T10:00:00"" } ],
                ""EtapaLead"": [ { ""IDEtapaLead"": 1, ""Descricao"": ""Prospecção"", ""Ativo"": true } ],
                ""Lead"": [ { ""IDLead"": 1, ""IDEtapaLead"": 1, ""IDGrupoEmpresarial"": 1, ""IDUsuario"": 7, ""Ativo"": true, ""Nome"": ""Lead semeado"" } ],
            }";
            // the base seed's branch and profile, with this group's menu permissions only (a
            // mobile profile, which the dashboard's widgets are set for)
            var semente = JObject.Parse(StartTests.Semente(registros));
            semente["registros"]["ItemMenuWEB"] = new JArray(Permissoes.Select(p => new JObject { ["IDItemMenuWeb"] = p, ["Descricao"] = p.ToString() }));
            semente["registros"]["PermissaoWEB"] = new JArray(Permissoes.Select(p => new JObject { ["IDPermissaoWEB"] = p, ["IDItemMenuWeb"] = p, ["IDPerfilAcessoWEB"] = 1 }));
            semente["registros"]["PerfilAcessoWEB"][0]["Ambiente"] = "M";
            var dados = StartTests.NovaPasta();
            var comandos = StartTests.LoginSincronizacao(StartTests.Usuario, StartTests.Senha).Append("screen").ToList();
            var saida = await StartTests.ExecutarComServidor(semente.ToString(), dados, comandos.ToArray());
            var menu = Regex.Matches(saida, @"^\s+(\d+) (.+)$", RegexOptions.Multiline).ToDictionary(m => m.Groups[2].Value.Trim(), m => m.Groups[1].Value);

            // one session: each entry, its screen, back to the menu
            comandos = new List<string> { "screen" };
            foreach (var entrada in Entradas)
            {
                Assert.True(menu.ContainsKey(entrada.Item), entrada.Item + " not in the menu:\n" + saida);
                comandos.AddRange(new[] { "pick ovGV_ItemMenu " + menu[entrada.Item], "screen" }.Concat(entrada.Volta.Split('\n')).Append("screen"));
            }
            saida = StartTests.Executar(dados, comandos.ToArray());

            var telas = saida.Split("activity: ").Skip(1).ToList();
            Assert.True(telas.Count >= 1 + 2 * Entradas.Length, saida);
            for (int i = 0; i < Entradas.Length; i++)
            {
                var tela = telas[1 + 2 * i];
                Assert.StartsWith("com.pelnedex.crm.", tela);
                Assert.True(tela.Split('\n')[0].Contains(Entradas[i].Tela + " "), tela);
                Assert.False(tela.Contains("Não foi possivel concluir a operação"), tela);
                if (Entradas[i].Registro != null)
                    Assert.True(tela.Contains(Entradas[i].Registro), tela);
                Assert.StartsWith("com.pelnedex.crm.activities.menuprincipal.MenuPrincipalActivity", telas[2 + 2 * i]);
            }

            Directory.Delete(dados, true);
        }
    }
}
