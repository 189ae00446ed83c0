using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CRM.Tests
{
    /// <summary>
    /// One sync login (FluxosCadastroTests.Login) brings the records of the travel, reimbursement,
    /// outflow, works, requests, activity flow, formulator, report, map, notification and mail
    /// screens; each test starts the runner on a copy of that folder and does, from the main menu,
    /// what a user does on one of them.
    /// </summary>
    public class FluxosCadastroTests : IClassFixture<FluxosCadastroTests.Login>, IDisposable
    {
        private readonly Login login;
        private readonly List<string> copias = new List<string>();

        public FluxosCadastroTests(Login login) { this.login = login; }

        public void Dispose() => copias.ForEach(c => Directory.Delete(c, true));

        [Fact]
        public void ViagensSalvasListamEDespesaSalvaListaNaViagem()
        {
            var (dados, saida) = Executar(
                "tap \"Relatório de viagem\"", "menu acao_acao", "tap ovCMB_Veiculo", "screen", "pick LV_Itens 0", "tap ovCMB_TipoViagem", "pick LV_Itens 0",
                "type ovTXT_Origem Londrina", "type ovTXT_Destino Maringa", "type ovTXT_KmSaida 1000", "menu mnu_aba_grade",
                // the vehicle of the last trip comes back with its open trip: a new one, on the other vehicle
                "menu acao_acao", "dialog Não", "tap ovCMB_Veiculo", "pick LV_Itens 2", "tap ovCMB_TipoViagem", "pick LV_Itens 0",
                "type ovTXT_Origem Maringa", "type ovTXT_Destino Curitiba", "type ovTXT_KmSaida 5000", "menu mnu_aba_grade", "screen",
                "pick LV_Viagem 1", "menu mnu_aba_despesa", "menu ovMNU_Viagem_Adicionar", "tap Despesaviagem_TXT_Despesa", "pick LV_Itens 0",
                "type Despesaviagem_TXT_Data " + DateTime.Today.ToShortDateString(), "type DespesaViagem_TXT_Valor 35", "menu itemSalvarDespesa", "screen");

            Assert.Contains("ListView #LV_Itens (3 rows)\n      0 ABC1234\n", saida);
            Assert.Contains("ListView #LV_Viagem (2 rows)", saida);
            Assert.Contains("| XYZ9876 | Maringa - Curitiba |", saida);
            Assert.Contains("| ABC1234 | Londrina - Maringa |", saida);
            Assert.Matches(@"ListView #ovLV_DespesaViagem \(1 rows\)\n\s+0 Alimentacao \|", saida);
            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM DESPESAVIAGEM WHERE IDDESPESA = 101"));
        }

        [Fact]
        public void ViagemSincronizadaSemVeiculoAbre()
        {
            var dados = StartTests.CopiaDe(login.Dados);
            copias.Add(dados);
            StartTests.Gravar(dados, "INSERT INTO VIAGEM (IDVIAGEM, ORIGEM, DESTINO, DATASAIDA, IDFILIAL, IDUSUARIO, IDUSUARIOVIAGEM) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p5)",
                900, "Filial", "Sem veiculo", DateTime.Today.ToString("yyyy-MM-dd") + " 08:00:00", 1, 7);
            var saida = StartTests.Executar(dados, "tap \"Relatório de viagem\"", "tap \"Filial - Sem veiculo\"", "screen").Replace("\r", "");

            Assert.DoesNotContain("unhandled exception", saida);
            Assert.Contains("activity: com.pelnedex.crm.activities.viagem.ViagemActivity", saida);
            Assert.Contains("#ovTXT_Destino \"Sem veiculo\"", saida);
        }

        [Fact]
        public void DespesaComRateiosAlteradosEhSalvaComEles()
        {
            var dados = StartTests.CopiaDe(login.Dados);
            copias.Add(dados);
            var hoje = DateTime.Today.ToString("yyyy-MM-dd");
            StartTests.Gravar(dados, "INSERT INTO VIAGEM (IDVIAGEM, ORIGEM, DESTINO, DATASAIDA, HORASAIDA, IDFILIAL, IDUSUARIO, IDUSUARIOVIAGEM, IDTIPODEVIAGEM, IDVEICULO, KMSAIDA) VALUES (@p0, @p1, @p2, @p3, '08:00', 1, 7, 7, 100, 100, 1000)",
                900, "Filial", "Campo", hoje + " 08:00:00");
            StartTests.Gravar(dados, "INSERT INTO DESPESAVIAGEM (IDDESPESAVIAGEM, IDVIAGEM, IDDESPESA, DATA, QUANTIDADE, VALOR, RATEIOMANUAL) VALUES (@p0, @p0, 101, @p1, 1, 100, 1)", 900, hoje + " 00:00:00");
            // shared 60/40 between the two users
            StartTests.Gravar(dados, "INSERT INTO RATEIODESPESAVIAGEM (IDRATEIODESPESAVIAGEM, IDDESPESAVIAGEM, IDUSUARIO, IDAREADENEGOCIO, PERCENTUALRATEIO, VALORRATEIO) VALUES (900, 900, 7, 100, 60, 60), (901, 900, 8, 100, 40, 40)");
            StartTests.Gravar(dados, "INSERT INTO CONFIGURACOES (IDCONFIGURACAO, CHAVE, VALOR) VALUES (@p0, @p1, '1')", 900, "DESPESAVIAGEM_PERMITEINFORMARRATEIO");
            var saida = StartTests.Executar(dados, "tap \"Relatório de viagem\"", "tap \"Filial - Campo\"", "menu mnu_aba_despesa", "pick ovLV_DespesaViagem 0", "menu itemRateioDespesa",
                "pick lvRateios 0", "type ov_TXT_ValorRateio 50", "tap ov_TXT_PercentualRateio", "menu menu_save", "wait 1000",
                "pick lvRateios 1", "type ov_TXT_ValorRateio 50", "tap ov_TXT_PercentualRateio", "menu menu_save", "wait 1000", "back", "wait 1000",
                "menu itemSalvarDespesa", "wait 1500", "screen").Replace("\r", "");

            Assert.StartsWith("activity: com.pelnedex.crm.activities.viagem.ConsultaDespesaViagemActivity", saida.Substring(saida.LastIndexOf("activity:")));
            Assert.Equal(2L, Escalar(dados, "SELECT COUNT(*) FROM RATEIODESPESAVIAGEM WHERE IDDESPESAVIAGEM = 900 AND CAST(VALORRATEIO AS REAL) = 50 AND CAST(PERCENTUALRATEIO AS REAL) = 50"));
        }

        [Fact]
        public void DespesaAdicionadaAoReembolsoEhSalva()
        {
            var (dados, saida) = Executar(
                "tap \"Reembolso de despesas\"", "pick listagem_reembolso_todos_lst 0", "menu menu_reembolso_despesas", "menu menu_add_registro",
                "tap reembolsoDespesa_TXT_Despesa", "pick LV_Itens 0", "type reembolsoDespesa_TXT_Quantidade 2", "type reembolsoDespesa_TXT_ValorUnitario 150",
                "menu menu_salvar", "screen", "back", "menu menu_save");

            Assert.Matches(@"ListView #ovLV_Listagem \(1 rows\)\n\s+0 Aluguel de sala \|", saida);
            Assert.Equal(101L, Escalar(dados, "SELECT IDDESPESAMARKETING FROM SOLICITACAOREEMBOLSODESPESAS WHERE IDSOLICITACAOREEMBOLSO = 100"));
        }

        [Fact]
        public void ReembolsoComSolicitacaoMostraALinhaDeResultados()
        {
            var (_, saida) = Executar("tap \"Reembolso de despesas\"", "screen");

            Assert.Contains("TableRow #listagem_reembolso_todos_trn_sem_resultados [gone]\n", saida);
            Assert.Contains("TableRow #listagem_reembolso_todos_trn_com_resultados\n", saida);
        }

        [Fact]
        public void DoisEscoamentosCriadosListam()
        {
            var escoamento = new[]
            {
                "menu OVMI_ConsultaEscoamentoProduto_Novo", "tap ovTXT_Parceiro", "tap \"Produtor Fluxos\"", "tap ovTXT_Propriedade", "pick LV_Itens 0",
                "menu action_produtos", "menu menAdicionarEscoamentoProduto", "tap escoamentoproduto_TXT_Produto", "pick LV_Itens 0",
                "type ovTXT_Quantidade@0 10", "type escoamentoproduto_TXT_Preco 5", "menu menu_salvar", "back", "menu action_Salvar"
            };
            var (dados, saida) = Executar(new[] { "tap \"Escoamento de produtos\"" }.Concat(escoamento).Concat(escoamento).Append("screen").ToArray());

            Assert.Matches(@"ListView #OV_LV_Listagem \(2 rows\)\n\s+0 Safra 25/26 \| Produtor Fluxos \| Sitio Fluxos \| 2\n\s+1 Safra 25/26 \| Produtor Fluxos \| Sitio Fluxos \| 1", saida);
            // the price typed last before the save is applied: 10 units at 5 in each outflow
            Assert.Equal("20|100", StartTests.Valor(dados, "SELECT CAST(SUM(QUANTIDADE) AS INTEGER) || '|' || CAST(SUM(VALOR) AS INTEGER) FROM ESCOAMENTOPRODUTOPERIODO"));
        }

        [Fact]
        public void ObraVaziaPedeOsObrigatoriosETipoMostraSuaDescricao()
        {
            var (_, saida) = Executar("tap \"Diagnóstico\"", "menu action_adicionar", "menu menu_OK", "screen", "tap obra_TXT_TipoDeObra", "screen");

            Assert.Contains("#obra_TXT_Parceiro error=\"Campo obrigatório\"", saida);
            Assert.Contains("ListView #LV_Itens (1 rows)\n      0 Reforma\n", saida);
            Assert.DoesNotContain("toast:", saida);
        }

        [Fact]
        public void NovaSolicitacaoListaNasSolicitacoesDoUsuario()
        {
            var (dados, saida) = Executar("tap \"Solicitações\"", "menu action_add", "tap ovTXT_AreaDeNegocio", "pick LV_Itens 0", "tap ovTXT_TipoDeSolicitacao", "pick LV_Itens 0",
                "type ovTXT_Descricao Pedido de teste", "menu ovM_Salvar", "screen");

            Assert.Matches(@"ListView #LV_Solicitacao \(1 rows\)\n\s+0 \d+S \|.*\| Comercial \| Reclamacao \|", saida);
            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM SOLICITACAO WHERE IDUSUARIO = 7 AND IDUSUARIOCRIADOR = 7 AND IDFILIAL = 1 AND IDSOLICITACAOSTATUS > 0"));
        }

        [Fact]
        public void SolicitacaoNovaDeixadaSemSalvarNaoEhGravadaENaoAoSairSemSalvarEhSalva()
        {
            var nova = new[] { "menu action_add", "tap ovTXT_AreaDeNegocio", "pick LV_Itens 0", "tap ovTXT_TipoDeSolicitacao", "pick LV_Itens 0" };
            var (dados, _) = Executar(new[] { "tap \"Solicitações\"" }.Concat(nova).Concat(new[] { "type ovTXT_Descricao Pedido largado", "back", "dialog Sim" })
                .Concat(nova).Concat(new[] { "type ovTXT_Descricao Pedido guardado", "back", "dialog Não", "wait 1000" }).ToArray());

            Assert.Equal("0|1", StartTests.Valor(dados, "SELECT SUM(DESCRICAO = 'Pedido largado') || '|' || SUM(DESCRICAO = 'Pedido guardado') FROM SOLICITACAO"));
        }

        [Fact]
        public void SolicitacaoComParceiroEscolhidoDeNovoNaoGuardaOLocalApagado()
        {
            var (dados, saida) = Executar("tap \"Solicitações\"", "menu action_add", "tap ovTXT_AreaDeNegocio", "pick LV_Itens 0", "tap ovTXT_TipoDeSolicitacao", "pick LV_Itens 0",
                "tap ovTXT_Parceiro", "pick LV_Itens 0", "tap ovTXT_Local", "pick LV_Itens 0", "tap ovTXT_Parceiro", "pick LV_Itens 0",
                "type ovTXT_Descricao Pedido sem local", "menu ovM_Salvar", "screen");

            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM SOLICITACAO WHERE DESCRICAO = 'Pedido sem local' AND IDPARCEIRO = 100 AND IDLOCAL IS NULL"));
        }

        [Fact]
        public void NovoAcompanhamentoDeFluxoNumaSafraSemAcompanhamento()
        {
            var (_, saida) = Executar("tap \"Fluxo de atividade\"", "tap ovTXT_Fluxo", "pick LV_Itens 0", "dialog OK", "menu action_new_item",
                "tap novofluxo_TXT_Parceiro", "tap \"Produtor Fluxos\"", "tap novofluxo_TXT_Safra", "pick LV_Itens 0", "tap novofluxo_TXT_Propriedade", "pick LV_Itens 0",
                "tap novofluxo_TXT_Fluxo", "pick LV_Itens 0", "menu menu_salvar", "screen", "back", "screen");

            Assert.Matches(@"ListView #fluxoetapa_LV_Etapas \(1 rows\)\n\s+0 Plantio\n", saida);
            Assert.Contains("0 Produtor Fluxos | Sitio Fluxos | " + DateTime.Today.ToShortDateString() + " |", saida);
        }

        [Fact]
        public void FormuladorCalculaEMostraAFormula()
        {
            var (_, saida) = Executar("tap \"Formulador\"", "tap \"Cidade\"", "screen", "menu action_novo_formulador", "tap ovTXT_Cidade", "screen", "pick LV_Itens 0", "tap ovTXT_Produtor", "pick LV_Itens 0",
                "tap ovTXT_Local", "pick LV_Itens 0", "tap ovRB_CIF", "type ovTXT_N 10", "type ovTXT_P 20", "type ovTXT_K 10", "tap ovBTN_Resultado", "dialog Sim",
                "wait 5000 FormuladorResultadoInicialActivity", "screen", "pick ovLV_FormuladorSeletor 0", "pick ovLV_FormuladorSeletor 0", "screen");

            // the list's filter: the city button unticks "Clientes" (one group) and the search turns to cities
            Assert.Contains("RadioButton #RBT_Clientes \"Clientes\" [unchecked]", saida);
            Assert.Contains("TextView #ovLB_Busca \"Cidade\"", saida);
            // the city picker: description - state
            Assert.Matches(@"ListView #LV_Itens \(1 rows\)\n\s+0 Londrina - PR\n", saida);
            Assert.Matches(@"ListView #ovLV_FormuladorSeletor \(1 rows\)\n\s+0 Matriz \|", saida);
            // the cheapest ton of 10-20-10 from urea (45-0-0), MAP (11-52-0) and potash (0-0-60)
            Assert.Contains("0 Cloreto de potassio | 166", saida);
            Assert.Contains("1 MAP | 384", saida);
            Assert.Contains("2 Ureia | 448", saida);
        }

        [Fact]
        public void RelatoriosSOLMERATrazemServicosERebanhoDoParceiro()
        {
            var (dados, saida) = Executar("tap \"SOLMERA\"", "pick LV_Itens 0", "wait 3000 MenuPrincipalActivity", "tap \"SOLMERA Pecuária\"", "wait 3000 MenuPrincipalActivity", "screen");

            var pdfs = Directory.GetFiles(Path.Combine(dados, "files", "CRM_Arquivos"), "*.pdf").ToDictionary(p => Path.GetFileName(p).Split('_')[0], TextoPdf);
            Assert.Contains("sent to another app", saida);
            Assert.Contains("(Visita tecnica Fluxos)", pdfs["SOLMERA"]);
            Assert.Contains("(Produtor Fluxos)", pdfs["SOLMERA"]);
            // the service's pictures, drawn as inline 10x10 images: two a row sharing their top, the
            // third under them, each observation (a text stands on its Y) under its picture
            Assert.Contains("BI\n/W 10\n/H 10", pdfs["SOLMERA"]);
            float Numero(Match m, int grupo) => float.Parse(m.Groups[grupo].Value, System.Globalization.CultureInfo.InvariantCulture);
            var imagens = Regex.Matches(pdfs["SOLMERA"], @"q \S+ 0 0 (\S+) (\S+) (\S+) cm\nBI").Select(m => (X: Numero(m, 2), Base: Numero(m, 3), Topo: Numero(m, 3) + Numero(m, 1))).ToList();
            var observacoes = Regex.Matches(pdfs["SOLMERA"], @"1 0 0 1 \S+ (\S+) Tm\n\(Foto (\d)\)Tj").OrderBy(m => m.Groups[2].Value).Select(m => Numero(m, 1)).ToList();
            Assert.Equal(3, imagens.Count);
            Assert.True(imagens[0].Topo == imagens[1].Topo && imagens[1].X > imagens[0].X && imagens[2].Topo < observacoes[0], string.Join(" ", imagens));
            Assert.All(imagens.Zip(observacoes), p => Assert.InRange(p.Second, p.First.Base - 12, p.First.Base - 1));
            Assert.Contains("(Bovino leiteiro)", pdfs["SOLMERAPecuaria"]);
            Assert.Contains("(120)", pdfs["SOLMERAPecuaria"]);
        }

        [Fact]
        public void SolicitacaoDeMapaDeAplicacaoMostraAAreaDoTalhaoEPedeUmaIncidencia()
        {
            var (_, saida) = Executar("tap \"Mapas\"", "tap ovBTN_MapasSolicitacoes", "tap ovTXT_Parceiro", "pick LV_Itens 0", "tap ovTXT_Safra", "pick LV_Itens 0",
                "tap ovTXT_Propriedade", "pick LV_Itens 0", "tap ovTXT_TalhaoFisico", "pick LV_Itens 0", "dialog positive", "wait 2000", "pick ovLV_Solicitacoes 0", "wait 2000",
                "screen", "menu ovActionSave", "wait 1000", "screen");

            // the contract link's area, and the save action the screen shows (shared Mapas menu)
            Assert.Contains("TextView #ovTXT_TalhaoFisicoArea \"20 ha\"", saida);
            Assert.Contains("#ovActionSave \"Salvar\"", saida);
            Assert.Contains("Selecione ao menos uma incidência para o mapa de aplicação.", saida);
            Assert.DoesNotContain("Não foi possivel concluir a operação", saida);
        }

        [Fact]
        public void ImagensNDVIAbremNosFiltrosEListamAsImagensDoTalhao()
        {
            var (_, saida) = Executar("tap \"Mapas\"", "tap ovBTN_MapasImagensNDVI", "tap ovTXT_Parceiro", "pick LV_Itens 0", "tap ovTXT_Safra", "pick LV_Itens 0",
                "tap ovTXT_Propriedade", "pick LV_Itens 0", "tap ovTXT_TalhaoFisico", "pick LV_Itens 0", "dialog positive", "wait 3000", "screen");

            Assert.Contains("TextView #tvTalhao \"TALHAO NORTE\"", saida);
            Assert.Contains("TextView #tvAreaTalhao \"20 ha\"", saida);
            Assert.Contains("\"" + new DateTime(2026, 1, 20).ToShortDateString() + "\" tag=\"IMAGEMNDVI_TEXTO\"", saida);
            Assert.Contains("\"" + new DateTime(2026, 1, 10).ToShortDateString() + "\" tag=\"IMAGEMNDVI_TEXTO\"", saida);
            Assert.DoesNotContain("toast:", saida);
        }

        [Fact]
        public void CentralDeNotificacoesListaEAbreAsNotificacoes()
        {
            var (_, saida) = Executar("menu notificacao_sino", "pick treza_Notificacoes_ExpListView 0", "screen");

            Assert.Contains("ExpandableListView #treza_Notificacoes_ExpListView (2 groups)\n      0 [expanded] Meta do mes\n        0.0 Meta de visitas atualizada\n      1 Reuniao de safra", saida);
        }

        [Fact]
        public void MensagemComDestinatariosPeloNomeEhGravadaParaOUsuario()
        {
            var (dados, saida) = Executar("tap \"Correio de mensagens\"", "menu action_nova", "tap ovTXT_Destinatarios", "screen", "pick ovLV_UsuarioList 2", "menu action_salvar",
                "type ovTXT_Assunto Visita amanha", "type ovTXT_Mensagem Confirmar horario", "menu menuEditarDados", "screen");

            Assert.Contains("ListView #ovLV_UsuarioList (3 rows)\n      0 Todos\n      1 Ana\n      2 Bruno Campos\n", saida);
            Assert.Contains("activity: com.pelnedex.crm.activities.correiomensagem.CorreioMensagemActivity", saida);
            Assert.Equal(8L, Escalar(dados, "SELECT CMU.IDUSUARIO FROM CORREIOMENSAGEM CM JOIN CORREIOMENSAGEMUSUARIO CMU USING (IDCORREIOMENSAGEM) WHERE CM.ASSUNTO = 'Visita amanha' AND CM.IDUSUARIO = 7"));
        }

        [Fact]
        public void DestinatarioAcrescentadoAoReabrirAEscolhaMantemOJaEscolhido()
        {
            // Bruno picked, the picker opened again (Bruno comes chosen) and Ana added, then saved
            var (dados, saida) = Executar("tap \"Correio de mensagens\"", "menu action_nova", "tap ovTXT_Destinatarios", "pick ovLV_UsuarioList 2", "menu action_salvar",
                "tap ovTXT_Destinatarios", "pick ovLV_UsuarioList 1", "menu action_salvar", "type ovTXT_Assunto Reuniao", "type ovTXT_Mensagem Pauta da safra",
                "menu menuEditarDados", "screen");

            Assert.Contains("activity: com.pelnedex.crm.activities.correiomensagem.CorreioMensagemActivity", saida);
            Assert.Equal("7,8", StartTests.Valor(dados, "SELECT GROUP_CONCAT(IDUSUARIO) FROM (SELECT CMU.IDUSUARIO FROM CORREIOMENSAGEM CM JOIN CORREIOMENSAGEMUSUARIO CMU USING (IDCORREIOMENSAGEM) WHERE CM.ASSUNTO = 'Reuniao' ORDER BY CMU.IDUSUARIO)"));
        }

        // ---- shared ----

        /// <summary>The runner on a copy of the logged-in folder with the commands; the copy and the output.</summary>
        private (string dados, string saida) Executar(params string[] comandos)
        {
            var dados = StartTests.CopiaDe(login.Dados);
            copias.Add(dados);
            return (dados, StartTests.Executar(dados, comandos).Replace("\r", ""));
        }

        private static long Escalar(string dados, string sql) => Convert.ToInt64(StartTests.Valor(dados, sql));

        private static string TextoPdf(string caminho) => MenuPrincipalConsultasTests.TextoDoPdf(caminho);

        /// <summary>
        /// The sync login on a folder, then what the sync cannot bring written into its database:
        /// the trip type and the user's vehicles, a works type (device tables), the monitored
        /// field's real-estate link and the NDVI images' pictures (files, which the login does not
        /// download).
        /// </summary>
        public class Login : IAsyncLifetime
        {
            public string Dados { get; } = StartTests.NovaPasta();

            public async Task InitializeAsync()
            {
                var saida = await StartTests.ExecutarComServidor(Semente(), Dados, StartTests.LoginSincronizacao(StartTests.Usuario, StartTests.Senha).Append("screen").ToArray());
                Assert.Contains("MenuPrincipalActivity", saida);
                StartTests.Gravar(Dados, "INSERT INTO TIPODEVIAGEM (IDTIPODEVIAGEM, DESCRICAO, IDGRUPOEMPRESARIAL, ATIVO) VALUES (@p0, @p1, @p2, @p3)", 100, "Visita", 1, 1);
                StartTests.Gravar(Dados, "INSERT INTO USUARIOVEICULO (IDUSUARIO, IDVEICULO, PADRAO) VALUES (@p0, @p1, @p2), (@p0, @p3, @p4)", 7, 100, 1, 101, 0);
                StartTests.Gravar(Dados, "INSERT INTO TIPODEOBRA (IDTIPODEOBRA, DESCRICAO, ATIVO) VALUES (@p0, @p1, @p2)", 100, "Reforma", 1);
                StartTests.Gravar(Dados, "INSERT INTO VINCULOIMOBILIARIOTALHAOFISICO (IDVINCULOIMOBILIARIOTALHAOFISICO, IDVINCULOIMOBILIARIO, IDTALHAOFISICO, IDPROPRIEDADE) VALUES (@p0, @p1, @p2, @p3)", 100, 100, 100, 100);
                StartTests.Gravar(Dados, "UPDATE MAPAIMAGEMNDVI SET IMAGEM = @p0", Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAoAAAAKCAIAAAACUFjqAAAAEklEQVR4nGNQWOCABzGMSmNDAIQ6ZAH3vGCmAAAAAElFTkSuQmCC"));
            }

            public Task DisposeAsync()
            {
                Directory.Delete(Dados, true);
                return Task.CompletedTask;
            }

            private static string Semente()
            {
                var hoje = DateTime.Today.ToString("yyyy-MM-dd");
                // the NDVI histogram: the share of the field's pixels in each band of 0.05
                var histograma = new JObject(Enumerable.Range(0, 19).Select(i => new JProperty((0.10 + 0.05 * i).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture), i % 3 == 0 ? 0.1 : 0.05))).ToString(Newtonsoft.Json.Formatting.None);
                var registros = JObject.Parse((@"{
                'Configuracao': [{'IDConfiguracao': 200, 'Chave': 'EXIBIR_VEICULO_POR', 'Valor': '0'}],
                'Veiculo': [{'idveiculo': 100, 'Codigo': 'V100', 'Modelo': 'Hilux', 'Placa': 'ABC1234'}, {'idveiculo': 101, 'Codigo': 'V101', 'Modelo': 'Strada', 'Placa': 'XYZ9876'}],
                'Usuariotipodeviagem': [{'IDUsuariotipodeviagem': 100, 'IDUsuario': 7, 'Idtipodeviagem': 100, 'InicioVigencia': '2000-01-01'}],
                'Despesa': [{'IDDespesa': 100, 'Ativo': true, 'Descricao': 'Combustivel', 'IDGrupoEmpresarial': 1}, {'IDDespesa': 101, 'Ativo': true, 'Descricao': 'Alimentacao', 'IDGrupoEmpresarial': 1}],
                'Despesaanexo': [],
                'ConfiguradorEscoamentoDeProduto': [{'IDConfiguradorEscoamentoDeProduto': 1, 'ConsiderarQuantidadeFracao': 0, 'FormaDeLancamento': 0, 'InformaCostumerShare': 0, 'InformaPropriedade': 0}],
                'Parceiro': [{'IDParceiro': 100, 'nome': 'Produtor Fluxos', 'ativo': 1, 'IDGrupoEmpresarial': 1, 'idLocalPadrao': 100, 'Eliminado': false, 'Anonimizado': 0, 'idParceiroSuperior': 7},
                             {'IDParceiro': 101, 'nome': 'Zeta Formulador', 'ativo': 1, 'IDGrupoEmpresarial': 1, 'idLocalPadrao': 101, 'Eliminado': false, 'Anonimizado': 0}],
                'Local': [{'IDLocal': 100, 'Descricao': 'Fazenda Fluxos', 'Ativo': true, 'Eliminado': false, 'IDParceiro': 100, 'IDFilial': 1, 'FaturamentoEntrega': false, 'IDCidade': 100},
                          {'IDLocal': 101, 'Descricao': 'Granja Zeta', 'Ativo': true, 'Eliminado': false, 'IDParceiro': 101, 'IDFilial': 1, 'FaturamentoEntrega': false, 'IDCidade': 100}],
                'Usuarioparceiro': [{'IDUsuarioparceiro': 100, 'IDUsuario': 7, 'IDParceiro': 100, 'DataInicioVigencia': '2000-01-01T00:00:00'}],
                'Propriedade': [{'IDPropriedade': 100, 'descricao': 'Sitio Fluxos', 'IDLocal': 100, 'IDCidade': 100, 'idunidadedemedida': 100, 'AreaTotal': 50, 'AreaFormatada': '50,00 ha'}],
                'Vinculoimobiliario': [{'IDVinculoImobiliario': 100, 'idpropriedade': 100, 'idlocal': 100, 'IDParceiro': 100, 'Descricao': 'Sitio Fluxos'}],
                'Posse': [{'IDPosse': 100}],
                'UnidadeFederativa': [{'idUnidadeFederativa': 100, 'Sigla': 'PR', 'descricao': 'Parana'}],
                'Cidade': [{'IDCidade': 100, 'Descricao': 'Londrina', 'IDUnidadeFederativa': 100}],
                'UnidadeDeMedida': [{'IDUnidadeDeMedida': 100, 'Sigla': 'ha', 'Descricao': 'Hectare'}],
                'Cultura': [{'IDCultura': 100, 'Descricao': 'Soja', 'Ativo': true}],
                'Safra': [{'IDSafra': 100, 'Descricao': 'Safra 25/26', 'IDCultura': 100, 'Ativo': true, 'IDGrupoEmpresarial': 1, 'DataInicio': '2026-09-01T00:00:00', 'DataFim': '2027-02-28T00:00:00'}],
                'Produto': [{'IDProduto': 200, 'Descricao': 'Adubo Fluxos', 'Codigo': 'AD-1', 'Ativo': true, 'IDGrupoEmpresarial': 1, 'IDUnidadeDeMedida': 100, 'IDUnidadeDeMedidaVenda': 100},
                            {'IDProduto': 300, 'Descricao': 'Ureia', 'Codigo': 'MP-300', 'Ativo': true, 'IDGrupoEmpresarial': 1, 'IDLinhaProduto': 100, 'Naturezafisica': '2', 'MateriaPrima': true},
                            {'IDProduto': 301, 'Descricao': 'MAP', 'Codigo': 'MP-301', 'Ativo': true, 'IDGrupoEmpresarial': 1, 'IDLinhaProduto': 100, 'Naturezafisica': '2', 'MateriaPrima': true},
                            {'IDProduto': 302, 'Descricao': 'Cloreto de potassio', 'Codigo': 'MP-302', 'Ativo': true, 'IDGrupoEmpresarial': 1, 'IDLinhaProduto': 100, 'Naturezafisica': '2', 'MateriaPrima': true}],
                'Areadenegocio': [{'idareadenegocio': 100, 'Descricao': 'Comercial', 'Ativo': true}],
                'Tiposolicitacao': [{'IDTipoSolicitacao': 100, 'Descricao': 'Reclamacao', 'Ativo': true, 'IDAreaDeNegocio': 100}],
                'FluxoDeAtividade': [{'IDFluxoDeAtividade': 100, 'Codigo': 'FL1', 'Descricao': 'Fluxo Soja', 'DataInicioVigencia': '2000-01-01T00:00:00'}],
                'FluxoDeAtividadeFilial': [{'IDFluxoDeAtividadeFilial': 100, 'IDFilial': 1, 'IDFluxoDeAtividade': 100, 'DataInicioVigencia': '2000-01-01T00:00:00'}],
                'FluxoDeAtividadePerfilAcessoMovel': [{'IDFluxoDeAtividadePerfilAcessoMovel': 100, 'IDFluxoDeAtividade': 100, 'IDPerfilAcessoWEB': 1, 'DataInicioVigencia': '2000-01-01T00:00:00'}],
                'FluxoDeAtividadeEtapa': [{'IDFluxoDeAtividadeEtapa': 100, 'Descricao': 'Plantio', 'IDFluxoDeAtividade': 100, 'Ordem': 1, 'Cor': '#00FF00'}],
                'FluxoDeAtividadeAcompanhamento': [],
                'LinhaProduto': [{'IDLinhaProduto': 100, 'Descricao': 'Linha Convencionais', 'Codigo': 'LC', 'Ativo': true}],
                'ComposicaoProdutoFormulador': [{'IDComposicaoProdutoFormulador': 300, 'IDProduto': 300, 'N': 45, 'PCNA': 0, 'K': 0}, {'IDComposicaoProdutoFormulador': 301, 'IDProduto': 301, 'N': 11, 'PCNA': 52, 'K': 0},
                                                {'IDComposicaoProdutoFormulador': 302, 'IDProduto': 302, 'N': 0, 'PCNA': 0, 'K': 60}],
                'Precoproduto': [{'IDPrecoproduto': 300, 'IDProduto': 300, 'Valor': 1.8, 'DataInicial': '2000-01-01T00:00:00'}, {'IDPrecoproduto': 301, 'IDProduto': 301, 'Valor': 3.2, 'DataInicial': '2000-01-01T00:00:00'},
                                 {'IDPrecoproduto': 302, 'IDProduto': 302, 'Valor': 2.5, 'DataInicial': '2000-01-01T00:00:00'}],
                'Embalagem': [{'IDEmbalagem': 100, 'Descricao': 'Big bag', 'Ativo': true}],
                'FilialEmbalagem': [{'IDFilialEmbalagem': 100, 'IDEmbalagem': 100, 'IDFilial': 1}],
                'PVTabelaPreco': [{'IDPVTabelaPreco': 100, 'Descricao': 'Tabela Fluxos', 'DataHoraInicioVigencia': '2000-01-01T00:00:00'}],
                'PVTabelaPrecoFilial': [{'IDPVTabelaPrecoFilial': 100, 'IDPVTabelaPreco': 100, 'IDFilial': 1, 'DataHoraInicioVigencia': '2000-01-01T00:00:00'}],
                'PVTabelaPrecoItem': [{'IDPVTabelaPrecoItem': 100, 'IDPVTabelaPreco': 100, 'IDProduto': 200, 'DataHoraInicioVigencia': '2000-01-01T00:00:00'}],
                'Servico': [{'idservico': 100, 'Descricao': 'Visita tecnica Fluxos', 'Ativo': true, 'IDGrupoEmpresarial': 1}, {'idservico': 101, 'Descricao': 'Palestra reembolsavel', 'Marketingreembolsavel': '1', 'Ativo': true, 'IDGrupoEmpresarial': 1}],
                'Atendimento': [{'IDAtendimento': 100, 'DataInicio': 'HOJET08:00:00', 'horaInicio': '08:00', 'Datacadastro': 'HOJET00:00:00', 'IDFilial': 1, 'IDParceiro': 100, 'idUsuario': 7, 'IDLocal': 100},
                                {'IDAtendimento': 101, 'DataInicio': 'HOJET09:00:00', 'horaInicio': '09:00', 'Datacadastro': 'HOJET00:00:00', 'IDFilial': 1, 'IDParceiro': 100, 'idUsuario': 7, 'IDLocal': 100}],
                'Servicoatendimento': [{'idservicoatendimento': 100, 'IDAtendimento': 100, 'idservico': 100, 'IDVinculoImobiliario': 100, 'idsafra': 100, 'Observacao': 'Lavoura vistoriada'}, {'idservicoatendimento': 101, 'IDAtendimento': 101, 'idservico': 101}],
                'Servicoatendimentoimagem': [{'IDServicoatendimentoimagem': 100, 'IDServicoAtendimento': 100, 'Imagem': 'iVBORw0KGgoAAAANSUhEUgAAAAoAAAAKCAIAAAACUFjqAAAAEklEQVR4nGNQWOCABzGMSmNDAIQ6ZAH3vGCmAAAAAElFTkSuQmCC', 'Descricao': 'Foto', 'Observacao': 'Foto 1', 'Ordem': 1},
                                             {'IDServicoatendimentoimagem': 101, 'IDServicoAtendimento': 100, 'Imagem': 'iVBORw0KGgoAAAANSUhEUgAAAAoAAAAKCAIAAAACUFjqAAAAEklEQVR4nGNQWOCABzGMSmNDAIQ6ZAH3vGCmAAAAAElFTkSuQmCC', 'Observacao': 'Foto 2', 'Ordem': 2},
                                             {'IDServicoatendimentoimagem': 102, 'IDServicoAtendimento': 100, 'Imagem': 'iVBORw0KGgoAAAANSUhEUgAAAAoAAAAKCAIAAAACUFjqAAAAEklEQVR4nGNQWOCABzGMSmNDAIQ6ZAH3vGCmAAAAAElFTkSuQmCC', 'Observacao': 'Foto 3', 'Ordem': 3}],
                'TipoAnimal': [{'IDTipoAnimal': 100, 'Codigo': 1, 'Descricao': 'Bovino leiteiro'}],
                'Vistoriarebanholeiteiro': [{'IDVistoriaRebanhoLeiteiro': 100, 'IDAtendimento': 100, 'IDVinculoImobiliario': 100, 'IDTipoAnimal': 100, 'DataCadastro': 'HOJET00:00:00', 'PesoUnidadeAnimal': 450, 'Peso_Total': 45000}],
                'Rebanholeiteiro': [{'idrebanholeiteiro': '100', 'IDVistoriaRebanhoLeiteiro': 100, 'Numeroanimais': 120}],
                'Talhaofisico': [{'idtalhaofisico': 100, 'Nome': 'Talhao Norte', 'Area': 20, 'IDUnidadeDeMedida': 100}],
                'ContratoMonitoramento': [{'IDContratoMonitoramento': 100, 'IDParceiro': 100, 'IDSafra': 100, 'IDPropriedade': 100, 'DataHoraInicioVigencia': '2020-01-01T00:00:00', 'MonitoramentoNDVI': 1, 'MonitoramentoProcessamentoImagens': 1}],
                'ContratoMonitoramentoTalhaoFisico': [{'IDContratoMonitoramentoTalhaoFisico': 100, 'IDContratoMonitoramento': 100, 'IDTalhaoFisico': 100, 'Area': 20, 'DataHoraInicioVigencia': '2020-01-01T00:00:00'}],
                'MapaSolicitacao': [{'IDMapaSolicitacao': 100, 'IDContratoMonitoramentoTalhaoFisico': 100, 'DataAvaliacao': '2026-01-05T10:00:00'}],
                'MapaSolicitacaoImagemNDVI': [{'IDMapaSolicitacaoImagemNDVI': 100, 'IDContratoMonitoramentoTalhaoFisico': 100, 'IDTalhaoFisico': 100, 'DataInicial': '2026-01-01T00:00:00', 'DataFinal': '2026-02-01T00:00:00', 'DataHoraFinalizacao': '2026-02-01T00:00:00'}],
                'MapaImagemNDVI': [{'IDMapaImagemNDVI': 100, 'IDMapaSolicitacaoImagemNDVI': 100, 'DataHoraImagem': '2026-01-10T10:00:00'}, {'IDMapaImagemNDVI': 101, 'IDMapaSolicitacaoImagemNDVI': 100, 'DataHoraImagem': '2026-01-20T10:00:00'}],
                'PropriedadePonto': [{'IDPropriedadePonto': 100, 'IDPropriedade': 100, 'IDTalhaoFisico': 100, 'IDUsuario': 7, 'Latitude': '-23.30', 'Longitude': '-51.10', 'Ordem': 1, 'PontoInicio': 1},
                                     {'IDPropriedadePonto': 101, 'IDPropriedade': 100, 'IDTalhaoFisico': 100, 'IDUsuario': 7, 'Latitude': '-23.30', 'Longitude': '-51.12', 'Ordem': 2, 'PontoInicio': 0},
                                     {'IDPropriedadePonto': 102, 'IDPropriedade': 100, 'IDTalhaoFisico': 100, 'IDUsuario': 7, 'Latitude': '-23.32', 'Longitude': '-51.12', 'Ordem': 3, 'PontoInicio': 0}],
                'Notificacao': [{'IDNotificacao': 100, 'DataCadastro': '2026-01-05T09:00:00', 'Titulo': 'Reuniao de safra', 'Descricao': 'Reuniao na sede as 9h', 'IDUsuario': 7, 'IDUsuarioCadastro': 7, 'Lida': 0, 'Tipo': 0},
                                {'IDNotificacao': 101, 'DataCadastro': '2026-01-06T09:00:00', 'Titulo': 'Meta do mes', 'Descricao': 'Meta de visitas atualizada', 'IDUsuario': 7, 'IDUsuarioCadastro': 7, 'Lida': 0, 'Tipo': 0}],
                'Usuarioempresa': [{'IDUsuarioempresa': 100, 'IDParceiro': 1, 'IDUsuario': 7}, {'IDUsuarioempresa': 101, 'IDParceiro': 1, 'IDUsuario': 8}],
                'SolicitacaoReembolso': [{'IDSolicitacaoReembolso': 100, 'IDAtendimento': 101, 'IDServico': 101, 'IDGrupoEmpresarial': 1, 'Situacao': 1, 'DataHoraCadastro': 'HOJET10:00:00'}],
                'DespesasMarketing': [{'IDDespesasMarketing': 100, 'IDDespesaMarketing': 100, 'Descricao': 'Coffee break', 'Ativo': true}, {'IDDespesasMarketing': 101, 'IDDespesaMarketing': 101, 'Descricao': 'Aluguel de sala', 'Ativo': true}]
                }").Replace("HOJE", hoje));
                foreach (var imagem in registros["MapaImagemNDVI"])
                    imagem["Histograma"] = histograma;

                // the user a technician and seller in force whose branch sends its places to the
                // portfolio, the branch a distribution centre, and a second user to write to
                var semente = JObject.Parse(StartTests.Semente(registros.ToString()));
                semente["registros"]["Usuario"][0]["Datainiciovigenciatecnico"] = "2000-01-01";
                semente["registros"]["Usuario"][0]["Datainiciovigenciavendedor"] = "2000-01-01";
                ((JArray)semente["registros"]["Usuario"]).Add(JObject.Parse("{ 'IDUsuario': 8, 'Login': 'bruno', 'Nome': 'Bruno Campos', 'Ativo': true, 'Root': 0 }"));
                semente["registros"]["UsuarioFilial"][0]["Enviausuarios"] = "1";
                semente["registros"]["Filial"][0]["CentroDistribuicao"] = 1;
                return semente.ToString();
            }
        }
    }
}
