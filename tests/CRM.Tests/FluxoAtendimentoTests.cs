using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using IntegracaoServers;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CRM.Tests
{
    /// <summary>
    /// The visit: one sync login (FluxoAtendimentoTests.Login) brings two producers with
    /// their farms, services, a season with a cultivar, a planned activity and a chat conversation;
    /// each test starts the runner on a copy of that folder and does one step from the main menu.
    /// </summary>
    public class FluxoAtendimentoTests : IClassFixture<FluxoAtendimentoTests.Login>, IDisposable
    {
        private readonly Login login;
        private readonly List<string> copias = new List<string>();

        public FluxoAtendimentoTests(Login login) { this.login = login; }

        public void Dispose() => copias.ForEach(c => Directory.Delete(c, true));

        // partner, farm, a service on the farm in the season, saved (the screen closes on the list)
        static readonly string[] NovaVisita =
        {
            "tap \"Consultas\"", "menu adicionarAtendimento", "tap ovTXT_Produtor", "pick LV_Itens 0", "tap ovTXT_Local", "pick LV_Itens 0",
            "menu menu_item_servico", "menu menu_addNew", "pick ovLV_Propriedade 1", "tap ovTXT_Propriedade", "pick LV_Itens 0",
            "tap ovTXT_Safra", "pick LV_Itens 0", "menu menu_save", "back"
        };

        [Fact]
        public void VisitaSalvaEFinalizadaListaNasConsultasEAtividadePlanejadaTrazSeuServico()
        {
            var hoje = DateTime.Today.ToShortDateString();
            // saved first with no partner
            var (dados, saida) = Executar(NovaVisita.Take(2).Concat(new[] { "menu menu_salvar", "screen" }).Concat(NovaVisita.Skip(2)).Concat(new[]
                {
                    "menu menu_salvar", "screen", "pick LV_Atendimento 0", "type ovTXT_DataTermino " + hoje, "type ovTXT_HoraTermino 23:59", "menu menu_salvar", "back",
                    "tap \"Realizar atividades planejadas\"", "tap ovTXT_Planejamento", "tap ovTXT_Mes", "pick LV_Itens 0", "dialog positive",
                    "pick ovLV_Listagem 0", "menu menu_salvar", "wait 2000",
                    // the partner's history: "Consultas" narrowed to a partner picked from the field's list
                    "back", "tap \"Consultas\"", "type TXT_Produtor Alf", "wait 2000", "pick TXT_Produtor 0", "wait 1000", "screen"
                }).ToArray());

            Assert.Contains("#ovTXT_Produtor error=\"Selecione parceiro: Produtor\"", saida);
            Assert.Matches(@"ListView #LV_Atendimento \(1 rows\)\n\s+0 " + System.Text.RegularExpressions.Regex.Escape(hoje) + @" \| Produtor Alfa \| \d\d:\d\d \| Serviço\n", saida);
            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM ATENDIMENTO A JOIN SERVICOATENDIMENTO SA USING (IDATENDIMENTO) WHERE A.IDPARCEIRO = 100 AND A.IDLOCAL = 100 AND A.HORAFIM = '23:59' AND A.DATAFIM IS NOT NULL AND SA.IDSERVICO = 100 AND SA.IDVINCULOIMOBILIARIO = 100 AND SA.IDSAFRA = 100"));
            // the planned activity's visit: Produtor Beta with the planned service
            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM ATENDIMENTO A JOIN SERVICOATENDIMENTO SA USING (IDATENDIMENTO) WHERE A.IDPARCEIRO = 101 AND SA.IDSERVICO = 101"));
            var historico = saida.Substring(saida.LastIndexOf("activity:"));
            Assert.Matches(@"ListView #LV_Atendimento \(1 rows\)\n\s+0 " + System.Text.RegularExpressions.Regex.Escape(hoje) + @" \| Produtor Alfa \|", historico);
        }

        [Fact]
        public void MenuDaVisitaAbreSuasTelasAssinaturaEPlantioSaoSalvosECreditoMostraOLimite()
        {
            // each item the visit's menu handles, on a saved visit reopened from the list
            var telas = new (string Item, string Tela)[]
            {
                ("menu_prePlantio", "preplantio.ConsultaPrePlantioActivity"), ("menu_rebanholeiteiro", "rebanholeiteiro.ConsultaVistoriaRebanhoLeiteiroActivity"),
                ("menu_controlesanitario", "controlesanitario.ConsultaControleSanitarioActivity"), ("menu_analiseLeite", "leite.ConsultaAnaliseLeiteActivity"),
                ("menu_planoinsumos", "planoinsumos.ConsultaPlanoInsumosActivity"), ("menu_locais_parceiro", "local.ConsultaLocalActivity"),
                ("menu_pedido", "pedido.ConsultaPedidoActivity"), ("menu_pedido_multiselecao", "pedidomultiselecao.ConsultaMultiSelecaoSalvoActivity"),
                ("menu_questionarios", "questionario.ConsultaQuestionarioActivity"), ("menu_flag_ocorrencia", "ocorrenciaidentificada.ConsultaOcorrenciaIdentificadaActivity"),
                ("menu_justificativa", "pedido.ConsultaJustificativaActivity"),
            };
            var comandos = NovaVisita.Concat(new[] { "menu menu_salvar", "pick LV_Atendimento 0" }).ToList();
            foreach (var (item, _) in telas)
                comandos.AddRange(new[] { "menu " + item, "wait 1000", "screen", "back" });
            comandos.AddRange(new[]
            {
                // the sales order: its own screen, a new one offers the visit's partner's farm for billing
                "menu menu_pedido_pv", "wait 1000", "menu pedidoVenda_produto_menu_adicionar", "wait 1000", "tap ovTXT_PedidoVendaLocalFaturamento", "wait 1000", "screen", "back", "back", "back",
                // the questionnaire answered and saved
                "menu menu_questionarios", "wait 1000", "pick ovLV_Questionarios 0", "wait 1000", "tap ovTXT_OpcaoItemQuestionario", "wait 500", "pick LV_Itens 1",
                "menu Atualizar", "wait 1000", "back",
                // the input plan's report: the open plans, a long tap, "Sim"
                "menu menu_planoinsumos", "wait 1000", "tap ovCB_EmAberto", "longtap ovLV_PlanoDeInsumo 0", "dialog positive", "wait 1000", "back",
                // a dairy herd inspection on the property with one herd row (breed, category, animals), saved
                "menu menu_rebanholeiteiro", "wait 1000", "menu consultaRebanhoLeiteiro_menu_novo", "wait 1000", "tap ovTXT_Propriedade", "wait 500", "pick LV_Itens 0",
                "tap ovTXT_TipoAnimal", "wait 500", "pick LV_Itens 0", "type ovTXT_PesoPorUnidadeAnimal 450", "tap btn_AdcionarPlantel", "wait 1000",
                "tap ovTXT_Raca", "wait 500", "pick LV_Itens 0", "tap ovTXT_CategoriaAnimal", "wait 500", "pick LV_Itens 0", "type ovTXT_NumeroAnimais 40",
                "menu btn_salvar", "wait 1000", "menu action_save", "wait 1000", "back",
                // an order: billing farm, negotiation type, payment condition, one item priced from the table, saved
                "menu menu_pedido", "wait 1000", "menu reinPedido", "wait 1000", "tap ovTXT_LocalDeFaturamento", "wait 500", "pick LV_Itens 0",
                "tap ovTXT_TipoDeNegociacao", "wait 500", "pick LV_Itens 0", "tap ovTXT_CondicaoDePagamento", "wait 500", "pick LV_Itens 0",
                "menu menu_inserir_Item", "wait 1000", "menu action_new", "wait 1000", "tap PedidoItens_ovTXT_Produto", "wait 1000", "pick ovConsulta 0", "wait 1000",
                "type PedidoItens_ovTXT_Quantidade 5", "tap PedidoItens_ovTXT_TabelaDePrecos", "wait 1000", "pick LV_Itens 0", "menu action_salvar_item_pedido", "wait 1000",
                "back", "menu menu_salvar", "wait 1000", "screen", "back",
                // signed on the pad (a touch) and saved into the visit
                "menu menu_assinatura_documento", "wait 1000", "tap assinaturaatendimento_SP_Assinatura", "tap assinaturaatendimento_BTN_Salvar", "wait 1000",
                "menu menu_plantio", "wait 1000", "menu menu_btn_incluir_novo", "wait 1000", "tap ovTXT_Safra", "wait 500", "pick LV_Itens 0",
                "tap ovTXT_Propriedade", "wait 1000", "pick LV_Itens 0", "tap ovTXT_Cultivar", "wait 500", "pick LV_Itens 0", "type ovTXT_AreaPlantio 20",
                "menu action_salvar", "wait 1000", "back",
                // an occurrence flagged on the property, saved and listed with it
                "menu menu_flag_ocorrencia", "wait 1000", "menu menu_add_registro", "wait 1000", "screen", "tap ovTXT_OcorrenciaSafra", "wait 300", "pick LV_Itens 0",
                "tap ovTXT_OcorrenciaPropriedade", "wait 300", "pick LV_Itens 0", "tap ovTXT_OcorrenciaTipo", "wait 300", "pick LV_Itens 0",
                "tap ovTXT_OcorrenciaDegenerativa", "wait 300", "pick LV_Itens 0", "type ovTXT_OcorrenciaPerda 10", "tap ovBTN_OcorrenciaSalvar", "wait 1000", "screen"
            });
            var (dados, saida) = Executar(comandos.ToArray());

            // a second start: the branch parameter CREDITO_URL names the credit service's stand-in
            // (written here, not seeded: once the branch has a parameter, a parameter the sync did
            // not bring is a missing one, and the planting screen reads AREA), the visit's credit
            StartTests.Gravar(dados, "INSERT INTO GRUPOPARAMETRO (IDGRUPOPARAMETRO, DESCRICAO) VALUES (@p0, @p1)", 100, "Integracoes");
            StartTests.Gravar(dados, "INSERT INTO PARAMETRO (IDPARAMETRO, IDGRUPOPARAMETRO, NOME) VALUES (@p0, @p0, @p1)", 100, "CREDITO_URL");
            StartTests.Gravar(dados, "INSERT INTO PARAMETROFILIAL (IDPARAMETROFILIAL, IDPARAMETRO, IDFILIAL, VALOR) VALUES (@p0, @p0, @p1, @p2)", 100, 1, login.UrlCredito);
            saida += StartTests.Executar(dados, "tap \"Consultas\"", "pick LV_Atendimento 0", "menu menu_credito", "wait 2000", "screen").Replace("\r", "");

            foreach (var (item, tela) in telas)
                Assert.Contains("activity: com.pelnedex.crm.activities." + tela, saida);
            Assert.Contains("activity: com.pelnedex.crm.activities.pedidovenda.PedidoVendaNegociacaoActivity", saida);
            Assert.Matches(@"ListView #LV_Itens \(1 rows\)\n\s+0 Fazenda Alfa - Londrina - PR\n", saida);
            // up to the order: picking its billing farm toasts it on a branch with no parameters
            // (the first commit reads LOCAL_ENTREGA_IGUAL_LOCAL_FATURAMENTO as present), see README
            Assert.DoesNotContain("Não foi possivel concluir a operação", saida.Substring(0, saida.IndexOf("ListView #ovLV_Pedido (1 rows)")));
            // the credit service's record of the partner (CREDITO_URL, the fixture's stand-in)
            Assert.Contains("#ovTXT_Credito \"Limite: 50,000.00\\nUtilizado: 12,000.00\\nDisponível: 38,000.00\\nSituação: Liberado\\n", saida);
            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM ITEMQUESTIONARIOAPLICADO IA JOIN QUESTIONARIOAPLICADO QA USING (IDQUESTIONARIOAPLICADO) JOIN ATENDIMENTO A USING (IDATENDIMENTO) WHERE A.IDPARCEIRO = 100 AND QA.IDQUESTIONARIO = 100 AND IA.IDOPCAOITEMQUESTIONARIO = 101"));
            var plano = MenuPrincipalConsultasTests.TextoDoPdf(Path.Combine(dados, "files", "CRM_Arquivos", "PlanoDeInsumo_900.pdf"));
            foreach (var texto in new[] { "(Produtor Alfa)", "(Pacote Soja)", "(PI-900)", "(Soja BRS 100)", "(1,500.00)" })
                Assert.Contains(texto, plano);
            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM ATENDIMENTO WHERE IDPARCEIRO = 100 AND HEX(SUBSTR(ASSINATURA, 2, 3)) = '504E47'"));
            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM VISTORIAREBANHOLEITEIRO V JOIN REBANHOLEITEIRO R USING (IDVISTORIAREBANHOLEITEIRO) JOIN ATENDIMENTO A USING (IDATENDIMENTO) WHERE A.IDPARCEIRO = 100 AND V.IDVINCULOIMOBILIARIO = 100 AND V.IDTIPOANIMAL = 100 AND R.IDRACA = 100 AND R.IDCATEGORIAANIMAL = 100 AND R.NUMEROANIMAIS = 40"));
            Assert.Matches(@"ListView #ovLV_Pedido \(1 rows\)\n\s+0 .*Produtor Alfa \| Status: APROVADO \|.*Valor monetario\(R\$\): 50,000", saida);
            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM PEDIDO P JOIN ITEMPEDIDO I USING (IDPEDIDO) JOIN ATENDIMENTO A USING (IDATENDIMENTO) WHERE A.IDPARCEIRO = 100 AND P.IDLOCALFATURAMENTO = 100 AND P.IDTIPONEGOCIACAO = 200 AND P.IDCONDICAODEPAGAMENTO = 200 AND I.IDPRODUTO = 200 AND CAST(I.QUANTIDADE AS REAL) = 5 AND I.IDITEMTABELADEPRECO = 200"));
            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM PLANTIOCOLHEITA PC JOIN ATENDIMENTO A USING (IDATENDIMENTO) WHERE A.IDPARCEIRO = 100 AND PC.IDVARIEDADE = 200 AND PC.IDSAFRA = 100 AND CAST(PC.AREA AS REAL) = 20"));
            // the occurrence's form holds the fields its class uses, not the other version's spinners
            var ocorrencia = saida.Substring(saida.IndexOf("activity: com.pelnedex.crm.activities.ocorrenciaidentificada.OcorrenciaIdentificadaActivity"));
            Assert.DoesNotContain("Spinner", ocorrencia.Substring(0, ocorrencia.IndexOf("activity:", 1)));
            Assert.Matches(@"ListView #ovLV_OcorrenciaIdentificada \(1 rows\)\n\s+0 .*\| Propriedade: Sitio Alfa - Fazenda Alfa \| Ocorrência degenerativa: Lagarta \|", saida);
            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM OCORRENCIAIDENTIFICADA WHERE IDVINCULOIMOBILIARIO = 100 AND IDOCORRENCIADEGENERATIVA = 100"));
        }

        [Fact]
        public void ColheitaDoPlantioDaPropriedadeEhSalvaELista()
        {
            // a planting of the property on the earlier visit, written into this copy only (the
            // menu test plants the same property and season, which a second planting may not)
            var (dados, saida) = Executar(d => StartTests.Gravar(d, "INSERT INTO PLANTIOCOLHEITA (IDPLANTIOCOLHEITA, TIPO, IDATENDIMENTO, IDSAFRA, IDVINCULOIMOBILIARIO, IDPROPRIEDADE, IDVARIEDADE, AREA) VALUES (@p0, 1, @p0, 100, 100, 100, 200, 30)", 900),
                NovaVisita.Concat(new[]
            {
                "menu menu_salvar", "pick LV_Atendimento 0", "menu menu_colheita", "wait 1000", "menu mnu_colheita_nova", "wait 1500", "tap ovTXT_Safra", "wait 500", "pick LV_Itens 0",
                "tap ovTXT_Propriedade", "wait 1000", "pick LV_Itens 0", "tap ovTXT_Variedade", "wait 500", "pick LV_Itens 0", "type ovTXT_Producao 1500",
                "menu menuItem_salvar", "wait 1500", "screen"
            }).ToArray());

            Assert.Matches(@"ListView #ovLV_ConsultaColheita \(1 rows\)\n\s+0 Safra 26/27 \| 30 \| Sitio Alfa - Fazenda Alfa \|", saida);
            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM PLANTIOCOLHEITA WHERE TIPO = 0 AND IDSAFRA = 100 AND IDVINCULOIMOBILIARIO = 100 AND IDVARIEDADE = 200 AND CAST(PRODUCAO AS REAL) = 1500"));
        }

        [Fact]
        public void VariedadeDeCulturaPereneSemPropriedadePedeAPropriedade()
        {
            // the season's crop perennial, in this copy only: its varieties come from the property's inspections
            var (_, saida) = Executar(d => StartTests.Gravar(d, "UPDATE CULTURA SET PERENE = 1 WHERE IDCULTURA = @p0", 100), NovaVisita.Concat(new[]
            {
                "menu menu_salvar", "pick LV_Atendimento 0", "menu menu_colheita", "wait 1000", "menu mnu_colheita_nova", "wait 1500", "tap ovTXT_Safra", "wait 500", "pick LV_Itens 0",
                "tap ovTXT_Variedade", "wait 1000", "screen"
            }).ToArray());

            Assert.Contains("Selecione o campo: Propriedade.", saida);
            Assert.DoesNotContain("error:", saida);
            Assert.StartsWith("activity: com.pelnedex.crm.activities.colheita.ColheitaActivity", saida.Substring(saida.LastIndexOf("activity:")));
        }

        [Fact]
        public void PlanoSafraDaVisitaEhSalvoELista()
        {
            // the plan's list keeps the visit's plans in memory: the new one lists once the visit is opened again
            var (dados, saida) = Executar(NovaVisita.Concat(new[]
            {
                "menu menu_salvar", "pick LV_Atendimento 0", "menu atendimento_btn_planoSafraTel", "wait 1000", "menu incluirPlanoSafra", "wait 1500",
                "tap ovTXT_Safra", "wait 500", "pick LV_Itens 0", "tap ovTXT_Propriedade", "wait 500", "pick LV_Itens 0", "type ovTXT_Area 20",
                "tap ovTXT_NivelTecnologico", "wait 500", "pick LV_Itens 0", "type ovTXT_PotencialCompra 1000", "type ovTXT_ProdutividadePrevista 60",
                "menu menu_salvar", "wait 1500", "back", "menu menu_salvar", "wait 1000", "pick LV_Atendimento 0", "menu atendimento_btn_planoSafraTel", "wait 1000", "screen"
            }).ToArray());

            Assert.Matches(@"ListView #LV_PlanoSafra \(1 rows\)\n\s+0 Safra 26/27 \| 20.00 ", saida);
            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM PLANODEINSUMO WHERE IDSAFRA = 100 AND IDVINCULOIMOBILIARIO = 100 AND IDNIVELTECNOLOGICO = 100 AND CAST(AREA AS REAL) = 20"));
        }

        [Fact]
        public void PlanoSafraSalvoSemSafraPedeOsCampos()
        {
            // no season picked (none preset): the save asks for the fields instead of failing
            var (_, saida) = Executar(NovaVisita.Concat(new[]
            {
                "menu menu_salvar", "pick LV_Atendimento 0", "menu atendimento_btn_planoSafraTel", "wait 1000", "menu incluirPlanoSafra", "wait 1500",
                "type ovTXT_Area 20", "type ovTXT_PotencialCompra 1000", "type ovTXT_ProdutividadePrevista 60", "menu menu_salvar", "wait 1000", "screen"
            }).ToArray());

            Assert.Contains("toast: \"Selecione o campo Nivel tecnológico.\"", saida);
            Assert.StartsWith("activity: com.pelnedex.crm.activities.planosafra.PlanoSafraActivity", saida.Substring(saida.LastIndexOf("activity:")));
        }

        // on the reopened visit: a planting of the season, property and cultivar, the key a
        // recommendation's and an inspection's save look for
        static readonly string[] PlantioNaVisita =
        {
            "menu menu_salvar", "pick LV_Atendimento 0", "wait 1000", "menu menu_plantio", "wait 1000", "menu menu_btn_incluir_novo", "wait 1000",
            "tap ovTXT_Safra", "wait 500", "pick LV_Itens 0", "tap ovTXT_Propriedade", "wait 1000", "screen", "pick LV_Itens 0", "tap ovTXT_Cultivar", "wait 500",
            "pick LV_Itens 0", "type ovTXT_AreaPlantio 20", "menu action_salvar", "wait 1000", "back"
        };

        [Fact]
        public void PlantioSemCultivarEhSalvo()
        {
            // the season, the property and the area, no cultivar (the duplicate check needs one)
            var (dados, saida) = Executar(NovaVisita.Concat(new[]
            {
                "menu menu_salvar", "pick LV_Atendimento 0", "wait 1000", "menu menu_plantio", "wait 1000", "menu menu_btn_incluir_novo", "wait 1000",
                "tap ovTXT_Safra", "wait 500", "pick LV_Itens 0", "tap ovTXT_Propriedade", "wait 1000", "pick LV_Itens 0", "type ovTXT_AreaPlantio 20",
                "menu action_salvar", "wait 1000", "screen"
            }).ToArray());

            Assert.DoesNotContain("Não foi possivel concluir a operação", saida);
            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM PLANTIOCOLHEITA PC JOIN ATENDIMENTO A USING (IDATENDIMENTO) WHERE A.IDPARCEIRO = 100 AND PC.IDVARIEDADE IS NULL AND PC.IDSAFRA = 100 AND PC.IDVINCULOIMOBILIARIO = 100 AND CAST(PC.AREA AS REAL) = 20"));
        }

        [Fact]
        public void SeletoresDaVisitaMostramCulturaTipoDeJustificativaEPropriedade()
        {
            var (_, saida) = Executar(NovaVisita.Concat(new[]
            {
                "menu menu_salvar", "pick LV_Atendimento 0", "wait 1000",
                "menu menu_prePlantio", "wait 1000", "menu menu_add_registro", "wait 1000", "tap ovTXT_CulturaAnterior", "wait 500", "screen", "back", "back", "back",
                "menu menu_justificativa", "wait 1000", "menu action_new", "wait 1000", "tap ovXPECIFICOJUSTIFICATIVATXT_TipoDeJustificativa", "wait 500", "screen", "back", "back", "back",
                "menu menu_insumo_aplicado", "wait 1000", "tap ovTXT_Propriedade", "wait 500", "screen", "pick LV_Itens 0", "screen", "back",
                "menu atendimento_btn_planoSafraTel", "wait 1000", "menu incluirPlanoSafra", "wait 1000", "tap ovTXT_Propriedade", "wait 500", "screen"
            }).ToArray());

            // pre-planting's previous crop, the justification's type, the applied input's and season plan's property
            foreach (var linha in new[] { "0 Soja", "0 Chuva forte", "0 Sitio Alfa", "0 Sitio Alfa - Fazenda Alfa" })
                Assert.Matches(@"ListView #LV_Itens \(1 rows\)\n\s+" + System.Text.RegularExpressions.Regex.Escape(linha) + "\n", saida);
            // the applied input's list filtered by the property picked (a property link)
            Assert.Contains("EditText #ovTXT_Propriedade \"Sitio Alfa\"", saida);
            Assert.DoesNotContain("error: Object reference", saida);
        }

        [Fact]
        public void LocaisDaVisitaSaoDoProdutorEscolhidoPorUltimo()
        {
            var (_, saida) = Executar("tap \"Consultas\"", "menu adicionarAtendimento", "tap ovTXT_Produtor", "pick LV_Itens 0", "tap ovTXT_Local", "pick LV_Itens 0",
                "tap ovTXT_Produtor", "pick LV_Itens 1", "tap ovTXT_Local", "wait 500", "screen");

            Assert.Matches(@"ListView #LV_Itens \(1 rows\)\n\s+0 Fazenda Beta", saida.Substring(saida.LastIndexOf("ListView #LV_Itens")));
            Assert.DoesNotContain("#ovTXT_Local \"Fazenda Alfa", saida.Substring(saida.LastIndexOf("activity:")));
        }

        [Fact]
        public void RecomendacaoComProdutoEhSalvaELista()
        {
            var (dados, saida) = Executar(NovaVisita.Concat(PlantioNaVisita).Concat(new[]
            {
                // saved empty first: the recommendation, then its product
                "menu menu_recomendacao", "wait 1000", "menu activity_menu_plantio_plus", "wait 1000", "menu menu_salvar", "screen",
                "tap ovTXT_Safra", "wait 500", "pick LV_Itens 0",
                "tap ovTXT_Propriedade", "wait 500", "pick LV_Itens 0", "tap ovTXT_Variedade", "wait 500", "pick LV_Itens 0", "menu menu_avancar", "wait 1500",
                "menu IdHeader_consultaRecomendacao_incluirProduto", "wait 2000", "menu action_recomendacaoProduto_confirmar", "screen",
                "tap txt_recomendacaoProduto_classeProduto", "wait 500", "pick LV_Itens 0", "tap txt_recomendacaoProduto_produto", "wait 500", "screen", "pick LV_Itens 0",
                "type txt_recomendacaoProduto_dosagem 2", "type txt_recomendacaoProduto_area 10", "screen", "menu action_recomendacaoProduto_confirmar", "wait 1500", "screen",
                "back", "wait 1000", "menu menu_salvar", "wait 1500", "screen"
            }).ToArray());

            Assert.Contains("#ovTXT_Safra error=\"Campo obrigatório\"", saida);
            Assert.Contains("#txt_recomendacaoProduto_produto error=\"Campo obrigatório\"", saida);
            Assert.Matches(@"ListView #LV_Itens \(1 rows\)\n\s+0 Sitio Alfa\n", saida);
            // the class picked (the user's) lists its product, whose unit the dose shows
            Assert.Matches(@"ListView #LV_Itens \(1 rows\)\n\s+0 Soja BRS 100\n", saida);
            Assert.Contains("#label_recomendacaoProduto_dosagem \"Dosagem (ha/ha) *\"", saida);
            Assert.Matches(@"ListView #ListView_activity_recomendacao_manuten_recomendacao \(1 rows\)\n\s+0 .* \| Soja BRS 100 \|", saida);
            Assert.Matches(@"ListView #activity_consulta_recomendacoes_list \(1 rows\)\n\s+0 Safra 26/27 \| Produtor: Produtor Alfa \| .*: Sitio Alfa \|", saida);
            Assert.DoesNotContain("toast:", saida);
            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM RECOMENDACAO R JOIN ATENDIMENTO A USING (IDATENDIMENTO) WHERE A.IDPARCEIRO = 100 AND R.IDPRODUTO = 200 AND R.IDSAFRA = 100 AND R.IDVINCULOIMOBILIARIO = 100 AND CAST(R.QUANTIDADE AS REAL) = 2 AND CAST(R.AREA AS REAL) = 10 AND R.IDUNIDADEDEMEDIDA = 100 AND R.IDUNIDADEMEDIDAQTDEST = 100"));
        }

        [Fact]
        public void RecomendacaoComOutraPropriedadeAposVoltarDosProdutosSalvaOVinculoDessa()
        {
            // a second farm of Produtor Alfa with its planting, in this copy only; the first advance on Sitio Alfa, back unsaved, then Sitio Gama
            var (dados, _) = Executar(d =>
                {
                    StartTests.Gravar(d, "INSERT INTO PROPRIEDADE (IDPROPRIEDADE, DESCRICAO, IDCIDADE, IDUNIDADEDEMEDIDA, AREATOTAL) VALUES (@p0, @p1, 100, 100, 30)", 102, "Sitio Gama");
                    StartTests.Gravar(d, "INSERT INTO VINCULOIMOBILIARIO (IDVINCULOIMOBILIARIO, IDPROPRIEDADE, IDLOCAL, IDPARCEIRO) VALUES (@p0, @p0, 100, 100)", 102);
                    StartTests.Gravar(d, "INSERT INTO POSSE (IDPOSSE) VALUES (@p0)", 102);
                    StartTests.Gravar(d, "INSERT INTO PLANTIOCOLHEITA (IDPLANTIOCOLHEITA, TIPO, IDATENDIMENTO, IDSAFRA, IDVINCULOIMOBILIARIO, IDPROPRIEDADE, IDVARIEDADE, AREA) VALUES (@p0, 1, 900, 100, @p0, @p0, 200, 30)", 102);
                },
                NovaVisita.Concat(PlantioNaVisita).Concat(new[]
            {
                "menu menu_recomendacao", "wait 1000", "menu activity_menu_plantio_plus", "wait 1000", "tap ovTXT_Safra", "wait 500", "pick LV_Itens 0",
                "tap ovTXT_Propriedade", "wait 500", "pick LV_Itens 0", "tap ovTXT_Variedade", "wait 500", "pick LV_Itens 0", "menu menu_avancar", "wait 1500", "back", "wait 1000",
                "tap ovTXT_Propriedade", "wait 500", "pick LV_Itens 1", "tap ovTXT_Variedade", "wait 500", "pick LV_Itens 0", "menu menu_avancar", "wait 1500",
                "menu IdHeader_consultaRecomendacao_incluirProduto", "wait 2000", "tap txt_recomendacaoProduto_classeProduto", "wait 500", "pick LV_Itens 0",
                "tap txt_recomendacaoProduto_produto", "wait 500", "pick LV_Itens 0", "type txt_recomendacaoProduto_dosagem 2", "type txt_recomendacaoProduto_area 10",
                "menu action_recomendacaoProduto_confirmar", "wait 1500"
            }).ToArray());

            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM RECOMENDACAO WHERE IDPROPRIEDADE = 102 AND IDVINCULOIMOBILIARIO = 102"));
        }

        // an open visit of today with a saved recommendation (season, property, cultivar, product), and its opening from the visit's list
        static void RecomendacaoSalva(string d)
        {
            var hoje = DateTime.Today.ToString("yyyy-MM-dd") + " 00:00:00";
            StartTests.Gravar(d, "INSERT INTO ATENDIMENTO (IDATENDIMENTO, DATAINICIO, DATACADASTRO, HORAINICIO, IDFILIAL, IDPARCEIRO, IDUSUARIO, IDLOCAL) VALUES (@p0, @p1, @p1, '08:00', 1, 100, 7, 100)", 901, hoje);
            StartTests.Gravar(d, "INSERT INTO RECOMENDACAO (IDRECOMENDACAO, IDATENDIMENTO, DATARECOMENDACAO, IDSAFRA, IDPROPRIEDADE, IDVINCULOIMOBILIARIO, IDVARIEDADE, IDPRODUTO, QUANTIDADE, AREA, IDUNIDADEDEMEDIDA, IDFLUXODEATIVIDADEACOMPANHAMENTO) VALUES (@p0, @p0, @p1, 100, 100, 100, 200, 200, 2, 10, 100, -1)", 901, hoje);
        }
        static readonly string[] AbreRecomendacaoSalva = { "tap \"Consultas\"", "pick LV_Atendimento 0", "wait 1000", "menu menu_recomendacao", "wait 1000", "pick activity_consulta_recomendacoes_list 0", "wait 2000" };

        [Fact]
        public void RecomendacaoSalvaAbreComSeusCampos()
        {
            var (_, saida) = Executar(RecomendacaoSalva, AbreRecomendacaoSalva.Append("screen").ToArray());

            Assert.Contains("#ovTXT_Safra \"Safra 26/27\"", saida);
            Assert.Contains("#ovTXT_Variedade \"Soja BRS 100\"", saida);
            Assert.DoesNotContain("toast:", saida);
        }

        [Fact]
        public void RecomendacaoSalvaDeCulturaPereneSemVistoriaPedeAVistoria()
        {
            // the season's crop perennial, in this copy only
            var (_, saida) = Executar(d => { RecomendacaoSalva(d); StartTests.Gravar(d, "UPDATE CULTURA SET PERENE = 1 WHERE IDCULTURA = @p0", 100); },
                AbreRecomendacaoSalva.Concat(new[] { "menu menu_salvar", "wait 1500", "screen" }).ToArray());

            Assert.Contains("A vistoria é necessária para cultura perene.", saida);
            Assert.StartsWith("activity: com.pelnedex.crm.activities.recomendacao.RecomendacaoActivity", saida.Substring(saida.LastIndexOf("activity:")));
        }

        [Fact]
        public void VistoriaEhSalvaELista()
        {
            var (dados, saida) = Executar(NovaVisita.Concat(PlantioNaVisita).Concat(new[]
            {
                "menu menu_vistoria", "wait 1000", "menu ovMenuConsultaNovo", "wait 1500", "menu m_Salvar", "wait 1500", "screen",
                "tap TXT_Safra", "wait 500", "pick LV_Itens 0", "tap TXT_Propriedade", "wait 500",
                "pick LV_Itens 0", "tap TXT_Variedade", "wait 500", "pick LV_Itens 0", "type TXT_Observacao Lavoura uniforme", "menu m_Salvar", "wait 1500", "screen"
            }).ToArray());

            // saved empty first
            Assert.Contains("#TXT_Safra error=\"Campo obrigatório\"", saida);
            Assert.Matches(@"ListView #ovLV_Vistoria \(1 rows\)\n\s+0 Safra 26/27 \| 20.00 \| Sitio Alfa \|", saida);
            Assert.DoesNotContain("toast:", saida);
            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM VISTORIA V JOIN ATENDIMENTO A USING (IDATENDIMENTO) WHERE A.IDPARCEIRO = 100 AND V.IDSAFRA = 100 AND V.IDVINCULOIMOBILIARIO = 100 AND V.IDVARIEDADE = 200 AND V.OBSERVACAO = 'Lavoura uniforme'"));
        }

        [Fact]
        public void ControleDeReceituariosAbreODetalheDoProdutorESuasPropriedades()
        {
            var (_, saida) = Executar("tap \"Controle de receituários e insumos\"", "pick ovLV_AtendimentoProdutor 0", "screen", "tap item_produtor_row_cultivavel@0", "screen");

            Assert.Contains("0 Produtor Alfa | Área cultivável | 0 | Serviços | 0 |", saida);
            Assert.Contains("activity: com.pelnedex.crm.activities.propriedade.ConsultaPropriedadeActivity", saida);
            Assert.Matches(@"ListView #ovLV_Propriedade \(1 rows\)\n\s+0 Sitio Alfa \| Londrina - PR \| Produtor Alfa \|", saida);
        }

        [Fact]
        public void MensagemEnviadaNaConversaEhGravadaComOParceiroELista()
        {
            var (dados, saida) = Executar("tap \"Atendimento via chat\"", "screen", "pick ovLV_ConversasAtendimentoViaChat 0",
                "type ovTXT_MensagemAtendimentoViaChat Bom dia, produtor", "tap ovBTN_EnviarAtendimentoViaChat", "screen");

            Assert.Contains("0 Produtor Alfa | alfa@exemplo.com |", saida);
            Assert.Matches(@"ListView #ovLV_MensagensAtendimentoViaChat \(1 rows\)\n\s+0 Hoje \| ana@exemplo.com \| Bom dia, produtor \|", saida);
            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM ATENDIMENTOVIACHATMENSAGEM WHERE IDPARCEIRO = 100 AND IDATENDIMENTOVIACHATCONVERSA = 100 AND MENSAGEM = 'Bom dia, produtor' AND IDATENDIMENTOVIACHATMENSAGEM > 0"));
        }

        [Fact]
        public void InsumoAplicadoSemProdutoEhPedidoEComDoseEhSalvoNaVisita()
        {
            var (dados, saida) = Executar(NovaVisita.Concat(new[]
            {
                "menu menu_salvar", "pick LV_Atendimento 0", "menu menu_insumo_aplicado", "wait 1000", "menu action_add", "wait 1000",
                "type txt_area 10", "type txt_dosagem 2", "menu item_confirmar", "screen", "tap txt_safra", "wait 500", "pick LV_Itens 0",
                "tap txt_classeproduto", "pick LV_Itens 0", "tap txt_produto", "pick LV_Itens 0", "type txt_area 10", "type txt_dosagem 2", "tap txt_observacao",
                "menu item_confirmar", "wait 1000", "screen", "back", "menu menu_salvar", "wait 1000"
            }).ToArray());

            Assert.Contains("#txt_produto error=\"Campo obrigatório\"", saida);
            // the product's pick and the area typed set the quantities' decimals (their views cast as CustomFormEditText)
            Assert.DoesNotContain("error:", saida);
            Assert.Matches(@"ListView #ovLV_InsumoAplicado \(1 rows\)\n\s+0 Safra 26/27 \| 10,00 \| 2,00 \|.*\| Soja BRS 100 \|", saida);
            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM INSUMOAPLICADO I JOIN ATENDIMENTO A USING (IDATENDIMENTO) WHERE A.IDPARCEIRO = 100 AND I.IDPRODUTO = 200 AND I.IDSAFRA = 100 AND CAST(I.QUANTIDADE AS REAL) = 2 AND CAST(I.QUANTIDADETOTAL AS REAL) = 20"));
        }

        [Fact]
        public void InsumoAplicadoComAQuantidadeBloqueadaNaoDeixaDigitarOTotal()
        {
            var (_, saida) = Executar(dados => StartTests.Gravar(dados, "INSERT INTO CONFIGURACOES (CHAVE, VALOR) VALUES (@p0, '1')", "INSUMOAPLICADO_BLOQUEIA_EDICAO_CAMPO_QTD"),
                NovaVisita.Concat(new[] { "menu menu_salvar", "pick LV_Atendimento 0", "menu menu_insumo_aplicado", "wait 1000", "menu action_add", "wait 1000", "type txt_total 50" }).ToArray());

            Assert.Contains("#txt_total is disabled)", saida);
        }

        [Fact]
        public void PlanoDeCultivoSemProdutividadeEhPedidoEComElaEhSalvoELista()
        {
            var (dados, saida) = Executar(NovaVisita.Concat(new[]
            {
                "menu menu_salvar", "pick LV_Atendimento 0", "menu menu_planos_cultivo", "wait 1000", "menu menu_novo_atendimento", "wait 1000",
                "tap txt_Safra", "wait 500", "pick LV_Itens 0", "tap txt_Propriedade", "wait 500", "pick LV_Itens 0", "menu action_save", "screen",
                "tap txt_Area", "wait 500", "pick LV_Itens 0", "menu action_save", "screen", "type txt_ProdutividadePrevista 60", "menu action_save", "wait 1000", "screen"
            }).ToArray());

            Assert.Contains("#txt_Area error=\"Campo obrigatório\"", saida);
            Assert.Contains("#txt_ProdutividadePrevista error=\"Campo obrigatório\"", saida);
            Assert.Matches(@"ListView #ovLV_planocultivo \(1 rows\)\n\s+0 Safra 26/27 \| 20.00 \| Sitio Alfa \|", saida);
            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM TALHAO T JOIN ATENDIMENTO A USING (IDATENDIMENTO) WHERE A.IDPARCEIRO = 100 AND T.IDTALHAOFISICO = 300 AND T.IDSAFRA = 100 AND CAST(T.AREA AS REAL) = 20 AND CAST(T.PRODUTIVIDADEPREVISTA AS REAL) = 60"));
        }

        // a saved visit's dairy herd inspection on the property with one herd row (breed, category, 40 animals), the herd row saved
        static readonly string[] VistoriaComPlantel = NovaVisita.Concat(new[]
        {
            "menu menu_salvar", "pick LV_Atendimento 0", "menu menu_rebanholeiteiro", "wait 1000", "menu consultaRebanhoLeiteiro_menu_novo", "wait 1000",
            "tap ovTXT_Propriedade", "wait 500", "pick LV_Itens 0", "tap ovTXT_TipoAnimal", "wait 500", "pick LV_Itens 0", "type ovTXT_PesoPorUnidadeAnimal 450",
            "tap btn_AdcionarPlantel", "wait 1000", "tap ovTXT_Raca", "wait 500", "pick LV_Itens 0", "tap ovTXT_CategoriaAnimal", "wait 500", "pick LV_Itens 0",
            "type ovTXT_NumeroAnimais 40", "menu btn_salvar", "wait 1000"
        }).ToArray();

        [Fact]
        public void PlantelComNumeroDeAnimaisApagadoPedeOCampo()
        {
            var (_, saida) = Executar(VistoriaComPlantel.Concat(new[] { "pick ovLV_Plantel 0", "wait 1000", "type ovTXT_NumeroAnimais", "menu btn_salvar", "wait 1000", "screen" }).ToArray());

            Assert.Contains("#ovTXT_NumeroAnimais error=\"Campo obrigatório\"", saida);
            Assert.DoesNotContain("toast:", saida);
        }

        [Fact]
        public void ResumoDaPastagemComOAnoApagadoSegueAberto()
        {
            var (_, saida) = Executar(VistoriaComPlantel.Concat(new[] { "tap btn_Resumo", "wait 2000", "type ovTXT_Ano", "type ovTXT_Ano 2025", "wait 1000", "screen" }).ToArray());

            Assert.Contains("EditText #ovTXT_Ano \"2025\"", saida);
            Assert.DoesNotContain("error:", saida);
        }

        [Fact]
        public void ResumoDaPastagemEmJulhoAbreADietaDeJulho()
        {
            var (_, saida) = Executar(VistoriaComPlantel.Concat(new[] { "tap btn_Resumo", "wait 2000", "menu ovMI_Julho", "wait 2000", "screen" }).ToArray());

            Assert.Contains("ResumoDietaMesActivity \"Resumo da dieta: Julho\"", saida);
        }

        [Fact]
        public void GraficoDaPastagemComOAnoApagadoVoltaUmAnoNoMenos()
        {
            // RebanhoPastagemGraficoActivity.cs: minus with the year field cleared threw FormatException
            var (_, saida) = Executar(VistoriaComPlantel.Concat(new[] { "tap btn_PlanoDePastagem_Grafico", "wait 2000", "type ovTXT_Ano", "tap ovBT_Menos", "wait 1000", "screen" }).ToArray());

            Assert.Contains("EditText #ovTXT_Ano \"" + (DateTime.Now.Year - 1) + "\"", saida);
            Assert.DoesNotContain("error:", saida);
        }

        [Fact]
        public void EstoqueDeFenoSemProdutoPedeOProduto()
        {
            // FenoEstoqueActivity.cs: saving a hay stock entry with no product threw a null reference in async void Salvar
            var (dados, saida) = Executar(VistoriaComPlantel.Take(VistoriaComPlantel.Length - 2).Concat(new[]
            {
                "tap btn_AdcionarDieta", "wait 1000", "menu menu_visualizacao_estoque", "wait 1000", "tap btn_AdcionarEstoqueFeno", "wait 1000",
                "type ovTXT_Estoque 10", "menu ovMNI_ok", "wait 1000", "screen"
            }).ToArray());

            Assert.Contains("Informe o produto de feno.", saida);
            Assert.DoesNotContain("Não foi possivel concluir a operação", saida);
            Assert.Equal(0L, Escalar(dados, "SELECT COUNT(*) FROM VISTORIAFENOESTOQUE"));
        }

        [Fact]
        public void DetalhamentoDoRebanhoSomaOPotencialDeCadaGrupo()
        {
            // ConsultaRebanhoDetalhamentoActivity.cs: the picked animal type's total was the product of the sums, not the sum of the products
            var (dados, _) = Executar(VistoriaComPlantel.Append("menu action_save").ToArray());
            // a second group (10 animals) of the same survey; potentials 2 for the 40 animals and 3 for the 10: 2 x 40 + 3 x 10 = 110
            StartTests.Gravar(dados, "INSERT INTO REBANHOLEITEIRO (IDREBANHOLEITEIRO, DATALEVANTAMENTO, IDCATEGORIAANIMAL, IDRACA, IDVISTORIAREBANHOLEITEIRO, NUMEROANIMAIS) SELECT @p0, DATALEVANTAMENTO, IDCATEGORIAANIMAL, IDRACA, IDVISTORIAREBANHOLEITEIRO, 10 FROM REBANHOLEITEIRO", "9001");
            StartTests.Gravar(dados, "INSERT INTO REBANHOLEITEIROPOTENCIAL (IDREBANHOLEITEIROPOTENCIAL, IDREBANHOLEITEIRO, POTENCIAL, POTENCIALTOTAL) SELECT NUMEROANIMAIS, IDREBANHOLEITEIRO, CASE NUMEROANIMAIS WHEN 10 THEN 3 ELSE 2 END, 0 FROM REBANHOLEITEIRO");
            var saida = StartTests.Executar(dados, "tap \"Consultas\"", "pick LV_Atendimento 0", "menu menu_rebanholeiteiro", "wait 1000", "pick consultaVistoriaRebanhoLeiteiro_ovLV 0", "wait 1000",
                "menu action_ConsultarEstoque", "wait 1000", "tap ovTXT_TipoAnimalSeletor", "wait 500", "pick LV_Itens 0", "wait 500", "screen").Replace("\r", "");

            Assert.Matches(@"#ovTXT_Rebanho_ValorPotencialTotal ""[^""]*110[.,]00""", saida);
        }

        [Fact]
        public void VistoriaExcluidaLevaSeuEstoqueDeSilagem()
        {
            // the inspection saved, then (a second start) its silage stock written and the inspection deleted from the list
            var (dados, _) = Executar(VistoriaComPlantel.Append("menu action_save").ToArray());
            StartTests.Gravar(dados, "INSERT INTO VISTORIASILAGEMESTOQUE (IDVISTORIAREBANHOLEITEIRO, IDPRODUTOSILAGEM, DATAESTOQUE, ESTOQUE) SELECT MAX(IDVISTORIAREBANHOLEITEIRO), 200, @p0, 10 FROM VISTORIAREBANHOLEITEIRO", DateTime.Today.ToString("yyyy-MM-dd"));
            StartTests.Executar(dados, "tap \"Consultas\"", "pick LV_Atendimento 0", "menu menu_rebanholeiteiro", "wait 1000", "pick consultaVistoriaRebanhoLeiteiro_ovLV 0", "wait 1000",
                "menu action_confirm", "dialog positive", "wait 2000");

            Assert.Equal(0L, Escalar(dados, "SELECT COUNT(*) FROM VISTORIAREBANHOLEITEIRO"));
            Assert.Equal(0L, Escalar(dados, "SELECT COUNT(*) FROM VISTORIASILAGEMESTOQUE"));
        }

        [Fact]
        public void PlanoDeCultivoNovoNaoLevaOArrendamentoDoPlanoAbertoAntes()
        {
            // a plan of the earlier visit with a lease (5 of the field's 20), opened and left, then a new plan saved
            var (dados, _) = Executar(d => StartTests.Gravar(d, "INSERT INTO TALHAO (IDTALHAO, IDATENDIMENTO, AREA, IDTALHAOFISICO, IDSAFRA, NOME, IDUNIDADEDEMEDIDAAREA, IDUNIDADEDEMEDIDAPRODUTIVIDADE, PRODUTIVIDADEPREVISTA, IDPARCEIROARRENDATARIO, PERCENTUALPRODUCAO, VALORARRENDAMENTO, QUANTIDADEDAPRODUCAO) VALUES (@p0, 900, 5, 300, 100, @p1, 100, 100, 50, 101, 10, 500, 30)", 901, "Lavoura sul"),
                NovaVisita.Concat(new[]
            {
                "menu menu_salvar", "pick LV_Atendimento 0", "menu menu_planos_cultivo", "wait 1000", "pick ovLV_planocultivo 0", "wait 1500", "back", "wait 500",
                "menu menu_novo_atendimento", "wait 1000", "tap txt_Safra", "wait 500", "pick LV_Itens 0", "tap txt_Propriedade", "wait 500", "pick LV_Itens 0",
                "tap txt_Area", "wait 500", "pick LV_Itens 0", "type txt_ProdutividadePrevista 60", "menu action_save", "wait 1000"
            }).ToArray());

            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM TALHAO WHERE IDTALHAO <> 901 AND IDTALHAOFISICO = 300 AND IDPARCEIROARRENDATARIO IS NULL AND PERCENTUALPRODUCAO IS NULL AND VALORARRENDAMENTO IS NULL AND QUANTIDADEDAPRODUCAO IS NULL"));
        }

        // ---- shared ----

        /// <summary>The runner on a copy of the logged-in folder with the commands; the copy and the output.</summary>
        private (string dados, string saida) Executar(params string[] comandos)
        {
            var dados = StartTests.CopiaDe(login.Dados);
            copias.Add(dados);
            return (dados, StartTests.Executar(dados, comandos).Replace("\r", ""));
        }

        /// <summary>As Executar, with what is written into the copy first.</summary>
        private (string dados, string saida) Executar(Action<string> antes, params string[] comandos)
        {
            var dados = StartTests.CopiaDe(login.Dados);
            copias.Add(dados);
            antes(dados);
            return (dados, StartTests.Executar(dados, comandos).Replace("\r", ""));
        }

        private static long Escalar(string dados, string sql) => Convert.ToInt64(StartTests.Valor(dados, sql));

        /// <summary>
        /// The sync login on a folder with the visit's seed, and the credit service's stand-in
        /// (its address the branch parameter CREDITO_URL of the seed) for the tests' lifetime.
        /// </summary>
        public class Login : IAsyncLifetime
        {
            public string Dados { get; } = StartTests.NovaPasta();
            private readonly string creditos = Path.Combine(Path.GetTempPath(), "crm-creditos-" + Guid.NewGuid().ToString("N") + ".json");
            private CreditoServer credito;

            public async Task InitializeAsync()
            {
                File.WriteAllText(creditos, @"[ { ""idParceiro"": 100, ""limite"": 50000, ""utilizado"": 12000, ""situacao"": ""Liberado"", ""vencimento"": ""2027-06-30"" } ]");
                credito = new CreditoServer(creditos);
                await credito.StartAsync();
                var saida = await StartTests.ExecutarComServidor(Semente(), Dados, StartTests.LoginSincronizacao(StartTests.Usuario, StartTests.Senha).Append("screen").ToArray());
                Assert.Contains("MenuPrincipalActivity", saida);
                // a questionnaire in force for every user and partner, one question with two
                // options (its item tables are the device's own: written after the login)
                StartTests.Gravar(Dados, "INSERT INTO QUESTIONARIO (IDQUESTIONARIO, DESCRICAO, DATAINICIOVIGENCIA) VALUES (@p0, @p1, @p2)", 100, "Pesquisa de safra", "2000-01-01");
                StartTests.Gravar(Dados, "INSERT INTO ITEMQUESTIONARIO (IDITEMQUESTIONARIO, IDQUESTIONARIO, DESCRICAO, OBRIGATORIO, ORDEM, VALORNUMERICO) VALUES (@p0, @p0, @p1, 1, 1, 0)", 100, "Como esta a lavoura?");
                // an input plan of Produtor Alfa (device tables) made on an earlier, finished visit
                StartTests.Gravar(Dados, "INSERT INTO ATENDIMENTO (IDATENDIMENTO, DATAINICIO, DATACADASTRO, DATAFIM, HORAINICIO, HORAFIM, IDFILIAL, IDPARCEIRO, IDUSUARIO, IDLOCAL) VALUES (@p0, @p1, @p1, @p1, '08:00', '09:00', 1, 100, 7, 100)", 900, "2026-01-10 00:00:00");
                StartTests.Gravar(Dados, "INSERT INTO LISTADEPRECO (IDLISTADEPRECO, DESCRICAO, DATAINICIOVIGENCIA, ATIVO) VALUES (@p0, @p1, '2000-01-01', 1)", 900, "Lista 26/27");
                StartTests.Gravar(Dados, "INSERT INTO PACOTEPLANODEINSUMO (IDPACOTEPLANODEINSUMO, DESCRICAO, IDCULTURA, IDSAFRA, IDEMPRESA, ATIVO, DATAINICIOVIGENCIA) VALUES (@p0, @p1, 100, 100, 1, 1, '2000-01-01')", 900, "Pacote Soja");
                StartTests.Gravar(Dados, "INSERT INTO LISTAPRECOPACOTEDEINSUMO (IDLISTADEPRECO, IDPACOTEPLANODEINSUMO) VALUES (@p0, @p0)", 900);
                StartTests.Gravar(Dados, "INSERT INTO PLANODEINSUMOPARCEIRO (IDPLANODEINSUMOPARCEIRO, IDATENDIMENTO, IDEMPRESA, IDLOCAL, IDCULTURA, IDSAFRA, IDFILIALPREVFATURAMENTO, IDPACOTEPLANODEINSUMO, IDPARCEIRO, IDUSUARIO, DATAHORACADASTRO, SITUACAO, VALORTOTALLIQUIDO, IDENTIFICACAO, SEQUENCIA) VALUES (@p0, @p0, 1, 100, 100, 100, 1, @p0, 100, 7, @p1, @p2, 1500, @p3, 1)", 900, "2026-01-10 00:00:00", "EM ABERTO", "PI-900");
                StartTests.Gravar(Dados, "INSERT INTO ITEMPLANODEINSUMOPARCEIRO (IDITEMPLANODEINSUMOPARCEIRO, IDPLANODEINSUMOPARCEIRO, TIPO, IDPRODUTO, IDLISTADEPRECO, QUANTIDADE, VALORUNITARIOLIQUIDO, VALORTOTALLIQUIDO, SITUACAO) VALUES (@p0, @p0, @p1, 200, @p0, 150, 10, 1500, @p2)", 900, "Semente", "EM ABERTO");
                // a breed and an animal category of the seed's animal type (device tables)
                StartTests.Gravar(Dados, "INSERT INTO RACA (IDRACA, CODIGO, DESCRICAO, IDTIPOANIMAL) VALUES (@p0, 1, @p1, @p0)", 100, "Holandesa");
                StartTests.Gravar(Dados, "INSERT INTO CATEGORIAANIMAL (IDCATEGORIAANIMAL, CODIGO, DESCRICAO, IDTIPOANIMAL, IDRACA) VALUES (@p0, 1, @p1, @p0, @p0)", 100, "Vacas em lactacao");
                // a field of the first property for the crop plan (its area is no column the sync carries)
                StartTests.Gravar(Dados, "INSERT INTO TALHAOFISICO (IDTALHAOFISICO, NOME, AREA, IDUNIDADEDEMEDIDA, CULTIVAVEL) VALUES (@p0, @p1, 20, 100, 1)", 300, "Talhao Norte");
                StartTests.Gravar(Dados, "INSERT INTO VINCULOIMOBILIARIOTALHAOFISICO (IDVINCULOIMOBILIARIOTALHAOFISICO, IDVINCULOIMOBILIARIO, IDTALHAOFISICO, IDPROPRIEDADE) VALUES (@p0, 100, @p0, 100)", 300);
                StartTests.Gravar(Dados, "INSERT INTO OPCAOITEMQUESTIONARIO (IDOPCAOITEMQUESTIONARIO, IDITEMQUESTIONARIO, VALOR, PESO) VALUES (@p0, 100, @p1, 1), (@p2, 100, @p3, 0)", 100, "Boa", 101, "Ruim");
            }

            public async Task DisposeAsync()
            {
                await credito.DisposeAsync();
                File.Delete(creditos);
                Directory.Delete(Dados, true);
            }

            public string UrlCredito => credito.Url;

            private static string Semente()
            {
                var mes = DateTime.Today.Month;
                var registros = JObject.Parse((@"{
                'Parceiro': [{'IDParceiro': 100, 'nome': 'Produtor Alfa', 'ativo': 1, 'IDGrupoEmpresarial': 1, 'idLocalPadrao': 100, 'Eliminado': false, 'Anonimizado': 0, 'Codigo': 100},
                             {'IDParceiro': 101, 'nome': 'Produtor Beta', 'ativo': 1, 'IDGrupoEmpresarial': 1, 'idLocalPadrao': 101, 'Eliminado': false, 'Anonimizado': 0, 'Codigo': 101}],
                'Local': [{'IDLocal': 100, 'Descricao': 'Fazenda Alfa', 'Ativo': true, 'Eliminado': false, 'IDParceiro': 100, 'IDFilial': 1, 'FaturamentoEntrega': false, 'IDCidade': 100},
                          {'IDLocal': 101, 'Descricao': 'Fazenda Beta', 'Ativo': true, 'Eliminado': false, 'IDParceiro': 101, 'IDFilial': 1, 'FaturamentoEntrega': false, 'IDCidade': 100}],
                'Usuarioparceiro': [{'IDUsuarioparceiro': 100, 'IDUsuario': 7, 'IDParceiro': 100, 'DataInicioVigencia': '2000-01-01T00:00:00'},
                                    {'IDUsuarioparceiro': 101, 'IDUsuario': 7, 'IDParceiro': 101, 'DataInicioVigencia': '2000-01-01T00:00:00'}],
                'Propriedade': [{'IDPropriedade': 100, 'descricao': 'Sitio Alfa', 'IDLocal': 100, 'IDCidade': 100, 'idunidadedemedida': 100, 'AreaTotal': 50, 'AreaFormatada': '50,00 ha'}],
                'Vinculoimobiliario': [{'IDVinculoImobiliario': 100, 'idpropriedade': 100, 'idlocal': 100, 'IDParceiro': 100, 'Descricao': 'Sitio Alfa'}],
                'Posse': [{'IDPosse': 100}],
                'UnidadeFederativa': [{'idUnidadeFederativa': 100, 'Sigla': 'PR', 'descricao': 'Parana'}],
                'Cidade': [{'IDCidade': 100, 'Descricao': 'Londrina', 'IDUnidadeFederativa': 100}],
                'UnidadeDeMedida': [{'IDUnidadeDeMedida': 100, 'Sigla': 'ha', 'Descricao': 'Hectare'}],
                'Cultura': [{'IDCultura': 100, 'Descricao': 'Soja', 'Ativo': true}],
                'Safra': [{'IDSafra': 100, 'Descricao': 'Safra 26/27', 'IDCultura': 100, 'Ativo': true, 'IDGrupoEmpresarial': 1, 'DataInicio': '2026-09-01T00:00:00', 'DataFim': '2027-02-28T00:00:00'}],
                'Produto': [{'IDProduto': 200, 'Descricao': 'Soja BRS 100', 'Codigo': 'SJ-100', 'Ativo': true, 'IDGrupoEmpresarial': 1, 'IDUnidadeDeMedida': 100, 'IDUnidadeDeMedidaVenda': 100}],
                'ClasseDeProduto': [{'IDClasseDeProduto': 200, 'Descricao': 'Sementes', 'Ativo': true, 'IDGrupoEmpresarial': 1}],
                'ProdutoClasse': [{'IDProdutoClasse': 200, 'IDProduto': 200, 'IDClasseDeProduto': 200}],
                'UsuarioProduto': [{'IDUsuarioProduto': 200, 'IDUsuario': 7, 'IDProduto': 200, 'IDClasseDeProduto': 200, 'IDFilial': 1, 'DataInicioVigencia': '2000-01-01T00:00:00'}],
                'Usuarioempresa': [{'IDUsuarioempresa': 100, 'IDParceiro': 1, 'IDUsuario': 7}],
                'TipoAnimal': [{'IDTipoAnimal': 100, 'Codigo': 1, 'Descricao': 'Bovino leiteiro'}],
                'TipoNegociacao': [{'IDTipoNegociacao': 200, 'Descricao': 'Venda direta', 'Ativo': true, 'IDGrupoEmpresarial': 1}],
                'CondicaoDePagamento': [{'IDCondicaoDePagamento': 200, 'Descricao': 'A vista', 'Ativo': true, 'IDGrupoEmpresarial': 1, 'DataInicioVigencia': '2000-01-01T00:00:00'}],
                'PrazoCondicaoDePagamento': [{'IDPrazoCondicaoDePagamento': 200, 'IDCondicaoDePagamento': 200, 'DiasDeVencimento': 30}],
                'TabelaDePreco': [{'IDTabelaDePreco': 200, 'Descricao': 'Tabela Soja', 'DataInicioVigencia': '2000-01-01T00:00:00', 'IDGrupoEmpresarial': 1}],
                'ItemTabelaDePreco': [{'IDItemTabelaDePreco': 200, 'IDTabelaDePreco': 200, 'IDProduto': 200, 'Preco': 10, 'PrecoMinimo': 5, 'PrecoMaximo': 50, 'DataInicioVigencia': '2000-01-01T00:00:00'}],
                'CondicaoTabelaPreco': [{'IDcondicaotabelapreco': 200, 'IDCondicaoDePagamento': 200, 'IDTabelaDePreco': 200, 'DataInicioVigencia': '2000-01-01T00:00:00'}],
                'Condicaotabelaprecofilial': [{'IDCondicaotabelaprecofilial': 200, 'IDcondicaotabelapreco': 200, 'IDFilial': 1, 'DataInicioVigencia': '2000-01-01T00:00:00'}],
                'Variedade': [{'IDVariedade': 200, 'IDProduto': 200, 'IDCultura': 100, 'Ativo': 1, 'Ciclo': 120}],
                'PVMoeda': [{'IDPVMoeda': 1, 'Simbolo': 'R$ ', 'Codigo': 1, 'Descricao': 'Real', 'SimboloDecimal': ',', 'SimboloAgrupamento': '.', 'Ativo': true}],
                'Configuracao': [{'IDConfiguracao': 100, 'Chave': 'AREA', 'Valor': '100'}],
                'Tipodejustificativa': [{'IDTipoDeJustificativa': 100, 'Codigo': 'J1', 'Descricao': 'Chuva forte', 'IDGrupoEmpresarial': 1}],
                'Servico': [{'idservico': 100, 'Descricao': 'Visita tecnica', 'Ativo': true, 'IDGrupoEmpresarial': 1}, {'idservico': 101, 'Descricao': 'Assistencia', 'Ativo': true, 'IDGrupoEmpresarial': 1}],
                'AtendimentoViaChatConversa': [{'IDAtendimentoViaChatConversa': 100, 'IDUsuario': 7, 'IDParceiro': 100, 'ParceiroNome': 'Produtor Alfa', 'Email': 'alfa@exemplo.com', 'Canal': 'c100', 'DataUltimaMensagemRecebida': '2026-01-05T10:00:00'}],
                'POMarketing': [{'IDPOMarketing': 100, 'IDUsuario': 7, 'Ano': 'ANO', 'Situacao': 1, 'Codigo': 'PO-1'}],
                'POMarketingVersao': [{'IDPOMarketingVersao': 100, 'IDPOMarketing': 100}],
                'POMarketingGeral': [{'IDPOMarketingGeral': 100, 'IDPOMarketingVersao': 100}],
                'ConfiguradorMarketing': [{'IDConfiguradorMarketing': 100, 'IDGrupoEmpresarial': 1}],
                'POMarketingPlanejamentoDeAtividade': [{'IDPOMarketingPlanejamentoDeAtividade': 100, 'IDPOMarketingGeral': 100, 'IDParceiro': 101, 'IDAtividadeMesMES': 101, 'QuantidadeMesMES': 1}],
                'Niveltecnologico': [{'IDNivelTecnologico': 100, 'Codigo': '1', 'Descricao': 'Alto', 'Ativo': true, 'IDGrupoEmpresarial': 1}],
                'Tipodeocorrencia': [{'IDTipoDeOcorrencia': 100, 'Codigo': '1', 'Descricao': 'Praga', 'IDGrupoEmpresarial': 1}],
                'Ocorrenciadegenerativa': [{'IDOcorrenciaDegenerativa': 100, 'Codigo': '1', 'Descricao': 'Lagarta', 'IDGrupoEmpresarial': 1, 'IDTipoDeOcorrencia': 100}]
                }").Replace("ANO", DateTime.Today.Year.ToString()).Replace("MES'", mes + "'"));

                // the user a technician and seller in force (portfolio), with the e-mail the chat's
                // messages show, its branch sending its places to the portfolio
                var semente = JObject.Parse(StartTests.Semente(registros.ToString()));
                semente["registros"]["Usuario"][0]["Datainiciovigenciatecnico"] = "2000-01-01";
                semente["registros"]["Usuario"][0]["Datainiciovigenciavendedor"] = "2000-01-01";
                semente["registros"]["Usuario"][0]["Email"] = "ana@exemplo.com";
                // Produtor Alfa a natural person (the applied inputs' add asks for one)
                semente["registros"]["Parceiro"][1]["TipoPessoa"] = 1;
                semente["registros"]["UsuarioFilial"][0]["Enviausuarios"] = "1";
                // the company's address heads the input plan's report
                semente["registros"]["Parceiro"][0]["idLocalPadrao"] = 1;
                // the dairy herd's herd section (ATENDIMENTO_CADASTRO_REBANHO_LEITEIRO_PLANTEL)
                ((JArray)semente["registros"]["ItemMenuWEB"]).Add(new JObject { ["IDItemMenuWeb"] = 425, ["Descricao"] = "ATENDIMENTO_CADASTRO_REBANHO_LEITEIRO_PLANTEL" });
                ((JArray)semente["registros"]["PermissaoWEB"]).Add(new JObject { ["IDPermissaoWEB"] = 425, ["IDItemMenuWeb"] = 425, ["IDPerfilAcessoWEB"] = 1 });
                return semente.ToString();
            }
        }
    }
}
