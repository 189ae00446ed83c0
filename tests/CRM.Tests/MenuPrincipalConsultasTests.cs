using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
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
        // grid text -> activity opened -> text of the seeded record it lists (null: lists none,
        // see the README) -> what the user does to get back (a screen that opens on its filter
        // dialog closes it first; the activity flow's cancel without a flow closes the screen)
        static readonly (string Item, string Tela, string Registro, string Volta)[] Entradas =
        {
            ("Avaliação de máquina usada", "avaliacaodemaquinausada.ConsultaAvaliacaoDeMaquinaUsadaActivity", "Trator semeado", "back"),
            ("Campo demonstrativo", "campodemonstrativo.ConsultaCampoDemonstrativoActivity", "CD-77 | Rascunho", "back"),
            ("Escoamento de produtos", "escoamentoProduto.ConsultaEscoamentoParceiroActivity", "ESC-41", "back"),
            ("Ordem de carregamento", "ordemcarregamento.ConsultaOrdemCarregamentoActivity", "5521 |", "back"),
            ("Substituição de itens", "pvpedido.ConsultaPVPedidoSubstituicaoItensActivity", "PV-3301 | Produtor semeado", "back"),
            ("Fluxo de atividade", "fluxodeatividadeacompanhamento.ConsultaFluxoDeAtividadeAcompanhamentoPrincipalActivity", "Safra semeada", "back"),
            ("Dashboard", "dashboard.ConsultaDashboardPrincipalActivity", "\"Oportunidades\"", "back"),
            ("Consulta de preço e estoque de produtos", "consultas.ConsultaDePrecoEEstoqueDeProdutosActivity", "Trator semeado", "back\nback"),
            ("Avaliações de campo demonstrativo", "campodemonstrativo.ConsultaCampoDemonstrativoAvaliacoesActivity", "CD-77 - Questionário semeado", "back"),
            ("Atendimento via chat", "atendimentoviachat.AtendimentoViaChatPrincipalActivity", "05/01/2026", "back"),
            ("Visualização de questionário", "questionariogeral.ConsultaQuestionarioGeralActivity", "Questionário semeado |", "back"),
            ("Consulta de comissão", "consultacomissao.ConsultaComissaoActivity", " 123.45 |", "back"),
            ("Relatório de pedidos em aberto", "RelatorioDePedidosEmAberto.PedidosEmAbertoActivity", "PedidosEmAberto.pdf typ=application/pdf", "back"),
            ("Lead", "lead.LeadListagemActivity", "Lead semeado", "back"),
            ("Reembolso de despesas", "reembolsoDespesas.ReembolsoDespesasListagemActivity", "Palestra reembolsável", "back"),
            ("Realizar atividades planejadas", "RealizarAtividaedsPlanejadas.RealizarAtividadesPlanejadasListagemActivity", "Produtor semeado | Palestra reembolsável | 0/2", "back"),
            ("Mapas", "mapas.MapasActivity", "SOLICITAÇÃO 4417 | Talhão monitorado | solicitado em 05/01/2026", "back\nback"),
        };

        // what the user does on a screen that lists only after a choice or a search; the record
        // is looked for on the screen this leaves
        static readonly Dictionary<string, string> Acoes = new Dictionary<string, string>
        {
            ["Fluxo de atividade"] = "tap ovTXT_Fluxo\npick LV_Itens 0\ndialog positive",
            ["Consulta de preço e estoque de produtos"] = "tap consultaprecoestoque_BTN_Consultar",
            ["Visualização de questionário"] = "tap ovBTN_Buscar",
            ["Relatório de pedidos em aberto"] = "tap fPedidoEmAberto_BTN_GerarRelatorio",
            ["Realizar atividades planejadas"] = "tap ovTXT_Planejamento\ntap ovTXT_Mes\npick LV_Itens 0\ndialog positive",
            // the map requests: the filters open first, partner, season, property and field in turn
            ["Mapas"] = "tap ovBTN_MapasSolicitacoes\ntap ovTXT_Parceiro\npick LV_Itens 0\ntap ovTXT_Safra\npick LV_Itens 0\ntap ovTXT_Propriedade\npick LV_Itens 0\ntap ovTXT_TalhaoFisico\npick LV_Itens 0\ndialog positive",
        };

        // the DCPermissao codes of the entries (CadastroParceiro_Visualizar is 204)
        static readonly long[] Permissoes = { 627, 204, 631, 636, 637, 660, 668, 9781, 670, 695, 733, 20039, 811, 9826, 9810, 9822, 875, 899, 903 };

        [Fact]
        public async Task CadaEntradaDeConsultaAbreSuaTelaListaORegistroSemeadoEVoltaAoMenu()
        {
            // the records the screens list: a producer with a farm in the branch's portfolio, its
            // machine evaluation, demonstration field and its evaluation, product outflow, loading
            // order and the sales order whose item waits for substitution (reason 3, the status
            // a new PVPedidoSubstituicao holds), activity flow follow-up, reimbursable visit
            // planned in a marketing plan, a
            // price table item with stock, a questionnaire, the dashboard's widget for the
            // user's profile, and a map request of a field under the producer's monitoring
            // contract (season, owned farm with its city and unit, field)
            var registros = @"{
                ""ConfiguradorDeWidgets"": [ { ""IDConfiguradorDeWidgets"": 1, ""IDPerfilAcessoWEB"": 1 } ],
                ""ConfiguradorDeWidgetsKPI"": [ { ""IDConfiguradorDeWidgetsKPI"": 1, ""IDConfiguradorDeWidgets"": 1 } ],
                ""KPI"": [ { ""IDKPIPK"": 1, ""IDKPI"": 0, ""IDConfiguradorDeWidgetsKPI"": 1 } ],
                ""AtendimentoViaChatConversa"": [ { ""IDAtendimentoViaChatConversa"": 1, ""IDUsuario"": 7, ""Canal"": ""c1"", ""DataUltimaMensagemRecebida"": ""2026-01-05T10:00:00"" } ],
                ""EtapaLead"": [ { ""IDEtapaLead"": 1, ""Descricao"": ""Prospecção"", ""Ativo"": true } ],
                ""Lead"": [ { ""IDLead"": 1, ""IDEtapaLead"": 1, ""IDGrupoEmpresarial"": 1, ""IDUsuario"": 7, ""Ativo"": true, ""Nome"": ""Lead semeado"" } ],
                ""Parceiro"": [ { ""IDParceiro"": 2, ""nome"": ""Produtor semeado"", ""ativo"": 1, ""Eliminado"": false, ""IDGrupoEmpresarial"": 1, ""Codigo"": 33 } ],
                ""Local"": [ { ""IDLocal"": 2, ""IDParceiro"": 2, ""IDFilial"": 1, ""Descricao"": ""Sede do produtor"", ""Ativo"": true, ""Eliminado"": false, ""Codigo"": 22 } ],
                ""Propriedade"": [ { ""IDPropriedade"": 1, ""descricao"": ""Fazenda semeada"" }, { ""IDPropriedade"": 3, ""descricao"": ""Fazenda monitorada"", ""idunidadedemedida"": 1, ""IDCidade"": 1 } ],
                ""Vinculoimobiliario"": [ { ""IDVinculoImobiliario"": 1, ""idpropriedade"": 1, ""idlocal"": 2 }, { ""IDVinculoImobiliario"": 3, ""idpropriedade"": 3, ""idlocal"": 2 } ],
                ""Safra"": [ { ""IDSafra"": 1, ""Descricao"": ""Safra semeada"" }, { ""IDSafra"": 3, ""Descricao"": ""Safra monitorada"", ""IDCultura"": 1, ""Ativo"": true, ""IDGrupoEmpresarial"": 1 } ],
                ""Produto"": [ { ""IDProduto"": 1, ""Descricao"": ""Trator semeado"", ""Ativo"": true } ],
                ""Maquina"": [ { ""IDMaquina"": 1, ""IDProduto"": 1, ""IDParceiro"": 2 } ],
                ""ParceiroMaquina"": [ { ""IDParceiroMaquina"": 1, ""IDMaquina"": 1, ""IDParceiro"": 2 } ],
                ""ConfiguradorAvaliacao"": [ { ""IDConfiguradorAvaliacao"": 1, ""Descricao"": ""Avaliação padrão"", ""Ativo"": true, ""DataHoraCadastro"": ""2026-01-05T10:00:00"" } ],
                ""AvaliacaoMaquinaAplicada"": [ { ""IDAvaliacaoMaquinaAplicada"": 1, ""Codigo"": 1, ""IDConfiguradorAvaliacao"": 1, ""IDEtapa"": 1, ""IDFilial"": 1, ""IDMaquina"": 1, ""IDParceiro"": 2, ""IDUsuarioCadastro"": 7, ""Situacao"": 1, ""DataHoraCadastro"": ""2026-01-05T10:00:00"", ""DataHoraUltimaAlteracao"": ""2026-01-05T10:00:00"" } ],
                ""ConfiguradorCampoDemonstrativo"": [ { ""IDConfiguradorCampoDemonstrativo"": 1 } ],
                ""ConfiguradorCampoDemonstrativoStatus"": [ { ""IDConfiguradorCampoDemonstrativoStatus"": 1, ""IDConfiguradorCampoDemonstrativo"": 1, ""Status"": 1, ""DescricaoStatus"": ""Rascunho"" } ],
                ""CampoDemonstrativo"": [ { ""IDCampoDemonstrativo"": 1, ""Codigo"": ""CD-77"", ""IDParceiro"": 2, ""IDPropriedade"": 1, ""IDUsuarioCadastro"": 7, ""IDFilial"": 1, ""Situacao"": 1, ""DataHoraCadastro"": ""2026-01-05T10:00:00"", ""AreaCampoDemonstrativo"": 10 } ],
                ""QuestionarioGeral"": [ { ""IDQuestionarioGeral"": 1, ""Descricao"": ""Questionário semeado"" } ],
                ""QuestionarioGeralAplicado"": [ { ""IDQuestionarioGeralAplicado"": 1, ""IDQuestionarioGeral"": 1, ""IDCampoDemonstrativo"": 1, ""Situacao"": 1, ""IDUsuarioCadastro"": 7, ""DataHoraCadastro"": ""2026-01-05T10:00:00"", ""DataHoraAtualizacao"": ""2026-01-05T10:00:00"" } ],
                ""EscoamentoParceiro"": [ { ""IDEscoamentoParceiro"": 1, ""Codigo"": ""ESC-41"", ""IDParceiro"": 2, ""IDPropriedade"": 1, ""Status"": 1, ""DataHoraCadastro"": ""2026-01-05T10:00:00"" } ],
                ""OrdemCarregamento"": [ { ""IDOrdemCarregamento"": 1, ""Codigo"": 5521, ""Status"": 1, ""IDParceiro"": 2, ""IDUsuarioCadastro"": 7, ""DataHoraCadastro"": ""2026-01-05T10:00:00"" } ],
                ""OrdemCarregamentoPedido"": [ { ""IDOrdemCarregamentoPedido"": 1, ""IDOrdemCarregamento"": 1, ""IDParceiro"": 2, ""IDPVPedido"": 1 } ],
                ""FluxoDeAtividade"": [ { ""IDFluxoDeAtividade"": 1, ""Descricao"": ""Fluxo semeado"", ""DataInicioVigencia"": ""2020-01-01T00:00:00"" } ],
                ""FluxoDeAtividadeFilial"": [ { ""IDFluxoDeAtividadeFilial"": 1, ""IDFluxoDeAtividade"": 1, ""IDFilial"": 1, ""DataInicioVigencia"": ""2020-01-01T00:00:00"" } ],
                ""FluxoDeAtividadePerfilAcessoMovel"": [ { ""IDFluxoDeAtividadePerfilAcessoMovel"": 1, ""IDFluxoDeAtividade"": 1, ""IDPerfilAcessoWEB"": 1, ""DataInicioVigencia"": ""2020-01-01T00:00:00"" } ],
                ""FluxoDeAtividadeAcompanhamento"": [ { ""IDFluxoDeAtividadeAcompanhamento"": 1, ""IDFluxoDeAtividade"": 1, ""IDSafra"": 1, ""IDParceiro"": 2, ""IDPropriedade"": 1, ""IDUsuarioCadastro"": 7, ""Situacao"": 1 } ],
                ""Servico"": [ { ""idservico"": 1, ""Descricao"": ""Palestra reembolsável"", ""Marketingreembolsavel"": ""1"", ""Ativo"": true } ],
                ""Atendimento"": [ { ""IDAtendimento"": 1, ""IDFilial"": 1, ""idUsuario"": 7, ""IDParceiro"": 2, ""DataInicio"": ""2026-01-05T10:00:00"" } ],
                ""Servicoatendimento"": [ { ""idservicoatendimento"": 1, ""IDAtendimento"": 1, ""idservico"": 1 } ],
                ""PVMoeda"": [ { ""IDPVMoeda"": 1, ""Simbolo"": ""R$"", ""Codigo"": 1, ""Descricao"": ""Real"", ""SimboloDecimal"": "","", ""SimboloAgrupamento"": ""."", ""Ativo"": true } ],
                ""PVConfiguradorTipoNegociacao"": [ { ""IDPVConfiguradorTipoNegociacao"": 1, ""IDPVMoeda"": 1 } ],
                ""PVPedido"": [ { ""IDPVPedido"": 1, ""Codigo"": ""PV-3301"", ""IDParceiro"": 2, ""ValorTotalLiquido"": 150, ""DataMovimento"": ""2026-01-05T10:00:00"", ""Situacao"": 1, ""IDPVConfiguradorTipoNegociacao"": 1, ""IDUsuarioCadastro"": 7 } ],
                ""PVPedidoItem"": [ { ""IDPVPedidoItem"": 1, ""IDPVPedido"": 1, ""IDProduto"": 1, ""SituacaoERP"": 0, ""IDPVPedidoItemMotivoSubstituicao"": 3 } ],
                ""ConfiguradorGeralDePedido"": [ { ""IDConfiguradorGeralDePedido"": 1, ""IDGrupoEmpresarial"": 1 } ],
                ""CondicaoDePagamento"": [ { ""IDCondicaoDePagamento"": 1, ""Descricao"": ""À vista"" } ],
                ""TabelaDePreco"": [ { ""IDTabelaDePreco"": 1, ""Descricao"": ""Tabela semeada"", ""DataInicioVigencia"": ""2020-01-01T00:00:00"", ""IDGrupoEmpresarial"": 1 } ],
                ""CondicaoTabelaPreco"": [ { ""IDcondicaotabelapreco"": 1, ""IDTabelaDePreco"": 1, ""IDCondicaoDePagamento"": 1, ""DataInicioVigencia"": ""2020-01-01T00:00:00"" } ],
                ""Condicaotabelaprecofilial"": [ { ""IDCondicaotabelaprecofilial"": 1, ""IDcondicaotabelapreco"": 1, ""IDFilial"": 1, ""DataInicioVigencia"": ""2020-01-01T00:00:00"" } ],
                ""ItemTabelaDePreco"": [ { ""IDItemTabelaDePreco"": 1, ""IDTabelaDePreco"": 1, ""IDProduto"": 1, ""Preco"": 99.5, ""DataInicioVigencia"": ""2020-01-01T00:00:00"" } ],
                ""POMarketingVersao"": [ { ""IDPOMarketingVersao"": 1, ""IDPOMarketing"": 1 } ],
                ""POMarketingGeral"": [ { ""IDPOMarketingGeral"": 1, ""IDPOMarketingVersao"": 1 } ],
                ""ConfiguradorMarketing"": [ { ""IDConfiguradorMarketing"": 1, ""IDGrupoEmpresarial"": 1 } ],
                ""POMarketingPlanejamentoDeAtividade"": [ { ""IDPOMarketingPlanejamentoDeAtividade"": 1, ""IDPOMarketingGeral"": 1, ""IDParceiro"": 2, ""IDAtividadeMes1"": 1, ""QuantidadeMes1"": 2 } ],
                ""Estoque"": [ { ""IDEstoque"": 1, ""IDProduto"": 1, ""IDFilial"": 1, ""Quantidade"": 12, ""IDCondicaoDePagamento"": 1, ""DataHoraAtualizacao"": ""2026-01-05T10:00:00"" } ],
                ""UnidadeDeMedida"": [ { ""IDUnidadeDeMedida"": 1, ""Sigla"": ""ha"", ""Descricao"": ""Hectare"" } ],
                ""UnidadeFederativa"": [ { ""idUnidadeFederativa"": 1, ""Sigla"": ""PR"", ""descricao"": ""Paraná"" } ],
                ""Cidade"": [ { ""IDCidade"": 1, ""Descricao"": ""Cascavel"", ""IDUnidadeFederativa"": 1 } ],
                ""Cultura"": [ { ""IDCultura"": 1, ""Descricao"": ""Soja"", ""Ativo"": true } ],
                ""Posse"": [ { ""IDPosse"": 3 } ],
                ""Talhaofisico"": [ { ""idtalhaofisico"": 1, ""Nome"": ""Talhão monitorado"", ""IDUnidadeDeMedida"": 1 } ],
                ""ContratoMonitoramento"": [ { ""IDContratoMonitoramento"": 1, ""IDParceiro"": 2, ""IDSafra"": 3, ""IDPropriedade"": 3, ""DataHoraInicioVigencia"": ""2020-01-01T00:00:00"", ""MonitoramentoProcessamentoImagens"": 1 } ],
                ""ContratoMonitoramentoTalhaoFisico"": [ { ""IDContratoMonitoramentoTalhaoFisico"": 1, ""IDContratoMonitoramento"": 1, ""IDTalhaoFisico"": 1, ""DataHoraInicioVigencia"": ""2020-01-01T00:00:00"" } ],
                ""MapaSolicitacao"": [ { ""IDMapaSolicitacao"": 4417, ""IDContratoMonitoramentoTalhaoFisico"": 1, ""DataAvaliacao"": ""2026-01-05T10:00:00"" } ]
            }";
            // the base seed's branch and profile, with this group's menu permissions only (a
            // mobile profile, which the dashboard's widgets are set for); the user is a technician
            // and seller in force (portfolio, price conditions) and the branch sends its users'
            // locations to the portfolio
            var semente = JObject.Parse(StartTests.Semente(registros));
            semente["registros"]["ItemMenuWEB"] = new JArray(Permissoes.Select(p => new JObject { ["IDItemMenuWeb"] = p, ["Descricao"] = p.ToString() }));
            semente["registros"]["PermissaoWEB"] = new JArray(Permissoes.Select(p => new JObject { ["IDPermissaoWEB"] = p, ["IDItemMenuWeb"] = p, ["IDPerfilAcessoWEB"] = 1 }));
            semente["registros"]["PerfilAcessoWEB"][0]["Ambiente"] = "M";
            semente["registros"]["Usuario"][0]["Datainiciovigenciatecnico"] = "2020-01-01T00:00:00";
            semente["registros"]["Usuario"][0]["Datainiciovigenciavendedor"] = "2020-01-01T00:00:00";
            semente["registros"]["UsuarioFilial"][0]["Enviausuarios"] = "1";
            // the user's marketing plan of this year (the planned activities' screen picks it)
            semente["registros"]["POMarketing"] = new JArray(new JObject { ["IDPOMarketing"] = 1, ["IDUsuario"] = 7, ["Ano"] = DateTime.Today.Year.ToString(), ["Situacao"] = 1, ["Codigo"] = "PO-1" });
            ((JArray)semente["tabelas"]).Add("POMarketing");
            var dados = StartTests.NovaPasta();
            var comandos = StartTests.LoginSincronizacao(StartTests.Usuario, StartTests.Senha).Append("screen").ToList();
            var saida = await StartTests.ExecutarComServidor(semente.ToString(), dados, comandos.ToArray());
            var menu = Regex.Matches(saida, @"^\s+(\d+) (.+)$", RegexOptions.Multiline).ToDictionary(m => m.Groups[2].Value.Trim(), m => m.Groups[1].Value);

            // this month's commission of the user in the branch: the entity the sync delivers
            // does not carry the branch, user and date the screen filters on
            StartTests.Gravar(dados, @"INSERT INTO COMISSAO (IDCOMISSAO, IDFILIAL, IDUSUARIO, DATAMOVIMENTO, RAZAOSOCIAL, VALORCOMISSAO, VALORPREVISTOCOMISSAO,
                                      VALORDEVOLUCAO, VALORNOTAFISCAL, VALORRECEBIMENTO, DIASATRASOVENCIMENTOPARCELA) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10)",
                1, 1, 7, DateTime.Today.ToString("yyyy-MM-dd"), "Produtor semeado", 123.45, 200, 0, 1000, 0, 0);

            // an order line of the producer still to deliver, as the ERP leaves it for the open
            // orders report (no entity: the sync does not deliver it)
            StartTests.Gravar(dados, @"INSERT INTO PVPEDIDOSFATURAMENTOEMABERTO (CODIGOEMPRESA, CODIGOPARCEIRO, PARCEIRO, CODIGOPRODUTO, PRODUTO, ENTREGUE, SALDO, VALORLIQUIDO, DOCUMENTO)
                                      SELECT L.CODIGO, P.CODIGO, P.NOME, @p0, @p1, @p2, @p3, @p4, @p5 FROM LOCAL L, PARCEIRO P WHERE L.IDLOCAL = @p6 AND P.IDPARCEIRO = @p7",
                "T-1", "Trator semeado", 1, 3, 99.5, "NF-77", 2, 2);

            // the monitored field on the farm's real-estate link (no entity: the sync does not
            // deliver it)
            StartTests.Gravar(dados, "INSERT INTO VINCULOIMOBILIARIOTALHAOFISICO (IDVINCULOIMOBILIARIOTALHAOFISICO, IDVINCULOIMOBILIARIO, IDTALHAOFISICO, IDPROPRIEDADE) VALUES (@p0, @p1, @p2, @p3)",
                1, 3, 1, 3);

            // one session: each entry, its screen, what the user does to list, back to the menu
            comandos = new List<string> { "screen" };
            var telaDaLista = new List<int>();
            int telas = 1;
            foreach (var entrada in Entradas)
            {
                Assert.True(menu.ContainsKey(entrada.Item), entrada.Item + " not in the menu:\n" + saida);
                comandos.AddRange(new[] { "pick ovGV_ItemMenu " + menu[entrada.Item], "screen" });
                telas++;
                if (Acoes.TryGetValue(entrada.Item, out var acoes))
                {
                    comandos.AddRange(acoes.Split('\n').Append("screen"));
                    telas++;
                }
                telaDaLista.Add(telas - 1);
                comandos.AddRange(entrada.Volta.Split('\n').Append("screen"));
                telas++;
            }
            saida = StartTests.Executar(dados, comandos.ToArray());

            var impressas = saida.Split("activity: ").Skip(1).ToList();
            Assert.True(impressas.Count >= telas, saida);
            for (int i = 0; i < Entradas.Length; i++)
            {
                var tela = impressas[telaDaLista[i] - (Acoes.ContainsKey(Entradas[i].Item) ? 1 : 0)];
                Assert.StartsWith("com.pelnedex.crm.", tela);
                Assert.True(tela.Split('\n')[0].Contains(Entradas[i].Tela + " "), tela);
                var lista = impressas[telaDaLista[i]];
                Assert.False(tela.Contains("Não foi possivel concluir a operação") || lista.Contains("Não foi possivel concluir a operação"), lista);
                if (Entradas[i].Registro != null)
                    Assert.True(lista.Contains(Entradas[i].Registro), Entradas[i].Item + ":\n" + lista);
                Assert.StartsWith("com.pelnedex.crm.activities.menuprincipal.MenuPrincipalActivity", impressas[telaDaLista[i] + 1]);
            }

            // the open orders report the screen handed to the PDF viewer lists the order line
            Assert.Contains("T-1 - Trator semeado", TextoDoPdf(Path.Combine(dados, "files", "CRM_Arquivos", "PedidosEmAberto.pdf")));

            Directory.Delete(dados, true);
        }

        // the text drawn in a PDF: its streams one after another, deflated ones inflated
        internal static string TextoDoPdf(string arquivo)
        {
            var bytes = File.ReadAllBytes(arquivo);
            var pdf = Encoding.Latin1.GetString(bytes);
            var texto = new StringBuilder();
            foreach (Match inicio in Regex.Matches(pdf, "(?<!end)stream\r?\n"))
            {
                int de = inicio.Index + inicio.Length, ate = pdf.IndexOf("endstream", de, StringComparison.Ordinal);
                try
                {
                    using var leitor = new StreamReader(new ZLibStream(new MemoryStream(bytes, de, ate - de), CompressionMode.Decompress), Encoding.Latin1);
                    texto.Append(leitor.ReadToEnd());
                }
                catch (InvalidDataException) { texto.Append(pdf, de, ate - de); }
            }
            return texto.ToString();
        }
    }
}
