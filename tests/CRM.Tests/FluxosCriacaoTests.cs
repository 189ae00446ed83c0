using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CRM.Tests
{
    /// <summary>
    /// One sync login (FluxosCriacaoTests.Login) brings the partners, farms, services, requests,
    /// opportunities, demonstration fields, evaluations and questionnaires of the screens tested here;
    /// each test starts the runner on a copy of that folder and creates or opens, from the main
    /// menu, what a user does there.
    /// </summary>
    public class FluxosCriacaoTests : IClassFixture<FluxosCriacaoTests.Login>, IDisposable
    {
        private readonly Login login;
        private readonly List<string> copias = new List<string>();

        public FluxosCriacaoTests(Login login) { this.login = login; }

        public void Dispose() => copias.ForEach(c => Directory.Delete(c, true));

        [Fact]
        public void PlanejamentoDoDiaPlanejaDuasFazendas()
        {
            var (dados, saida) = Executar("tap \"Planejamento do dia\"", "menu adicionar_item_alterar", "tap ovTXT_Servico", "pick LV_Itens 0",
                "pick ovLV_Locais 0", "pick ovLV_Locais 1", "menu menu_SaveItem", "screen");

            Assert.Contains("ListView #consultaAgenda_LV_Agenda (3 rows)", saida);
            Assert.Contains("Cliente Empresa | Pendente", saida);
            Assert.Contains("Produtor Dois | Pendente", saida);
            Assert.Equal(2L, Escalar(dados, "SELECT COUNT(*) FROM AGENDA WHERE IDAGENDA <> 100 AND IDUSUARIO = 7 AND IDFILIAL = 1"));
        }

        [Fact]
        public void AgendaDeTrabalhoListaNaAgendaDeVisitas()
        {
            var (dados, saida) = Executar("tap \"Agenda de trabalho\"", "tap ovTXT_ParceiroAgendaTrabalho", "tap \"Produtor Dois\"", "tap ovTXT_ParceiroAgendaTrabalho",
                "tap \"Cliente Empresa\"", "tap ovTXT_ServicosAgendaTrabalho", "tap \"Visita técnica\"", "type ovTXT_DescricaoAgendaTrabalho Rota semanal",
                "menu mnu_agenda_trabalho_salvar", "tap \"Agenda de visitas\"", "screen");

            Assert.Contains("toast: \"Agenda de trabalho salva.\"", saida);
            Assert.Contains("Produtor: Produtor Dois | " + DateTime.Today.ToShortDateString() + " | Pendente | Rota semanal | Fazenda Dois", saida);
            Assert.Contains("Produtor: Cliente Empresa | " + DateTime.Today.ToShortDateString() + " | Pendente | Rota semanal | Sede Cliente", saida);
            Assert.Equal(2L, Escalar(dados, "SELECT COUNT(*) FROM AGENDA WHERE DESCRICAO = 'Rota semanal' AND IDUSUARIO = 7 AND IDUSUARIOAGENDADOR = 7 AND IDFILIAL = 1"));
        }

        [Fact]
        public void SolicitacaoAgendadaERecusada()
        {
            var dia = new DateTime(2026, 11, 20).ToShortDateString();
            var (dados, saida) = Executar("tap \"Solicitações de visita\"", "type parceiro_txt_DataInicio " + dia, "type parceiro_txt_DataTerminio " + dia,
                "tap parceiro_btn_Consultar", "longtap servico_lv 0", "screen", "tap item_Agendar", "dialog positive", "screen", "type agenda_TXT_HoraInicio 09:00",
                "menu menu_salvar", "pick servico_lv 1", "menu modelo_menu_recusar", "type consulta_solicitacao_visita_edt_recusar_visita Sem disponibilidade",
                "menu menu_salvar_atualizar", "screen");

            Assert.Contains("message: \"Produtor Semente\nDeseja agendar esta visita?\"", saida);
            Assert.Matches("#agenda_TXT_Produtor[^\n]*\"Produtor Semente\"", saida);
            Assert.Contains("EditText #agenda_TXT_Local \"Fazenda Semente\"", saida);
            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM AGENDA WHERE IDSOLICITACAODEVISITA = 100 AND IDPARCEIRO = 100 AND IDLOCAL = 100 AND IDUSUARIO = 7"));
            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM SOLICITACAODEVISITA WHERE IDSOLICITACAODEVISITA = 101 AND JUSTIFICATIVADECANCELAMENTO = 'Sem disponibilidade'"));
            Assert.Contains("ListView #servico_lv (1 rows)\n      0 Produtor Semente |", saida);
        }

        [Fact]
        public void SolicitacaoDesmarcadaDepoisDeRecarregarNaoERecusada()
        {
            // ticked, the list reloaded on the way back from the refusal, ticked and unticked again
            var dia = new DateTime(2026, 11, 20).ToShortDateString();
            var (dados, saida) = Executar("tap \"Solicitações de visita\"", "type parceiro_txt_DataInicio " + dia, "type parceiro_txt_DataTerminio " + dia,
                "tap parceiro_btn_Consultar", "pick servico_lv 0", "menu modelo_menu_recusar", "back", "pick servico_lv 0", "pick servico_lv 0", "pick servico_lv 1",
                "menu modelo_menu_recusar", "type consulta_solicitacao_visita_edt_recusar_visita Sem disponibilidade", "menu menu_salvar_atualizar", "screen");

            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM SOLICITACAODEVISITA WHERE IDSOLICITACAODEVISITA = 101 AND JUSTIFICATIVADECANCELAMENTO = 'Sem disponibilidade'"));
            Assert.Equal(0L, Escalar(dados, "SELECT COUNT(*) FROM SOLICITACAODEVISITA WHERE IDSOLICITACAODEVISITA = 100 AND JUSTIFICATIVADECANCELAMENTO IS NOT NULL"));
        }

        [Fact]
        public void InformacoesDoParceiroAbremEGeramOPdf()
        {
            var (dados, saida) = Executar("tap \"Informações do parceiro\"", "pick ovLV_InformacoesParceiro 2", "screen", "back", "pick ovLV_InformacoesParceiro 0", "screen",
                "menu G_GerarPDF", "type ovTXT_NomeAssinaturaInformacoesParceiro Ana Assinante", "tap ovBTN_GerarPDFInformacoesParceiro", "screen");

            Assert.Contains("TextView #ovLBL_PJ_CNPJ \"11222333000181\"", saida);
            Assert.Contains("TextView #ovLBL_PF_CPF \"12345678909\"", saida);
            Assert.Contains("TextView \"Contato Semente\"", saida);
            Assert.DoesNotContain("toast:", saida);
            var pdf = MenuPrincipalConsultasTests.TextoDoPdf(Path.Combine(dados, "files", "CRM_Arquivos", "InformacoesParceiro_100.pdf"));
            Assert.Contains("(PRODUTOR SEMENTE)", pdf);
            Assert.Contains("(12345678909)", pdf);
            Assert.Contains("(PESSOA POLITICAMENTE EXPOSTA)", pdf);
        }

        [Fact]
        public void ObservacaoLongaDoLocalSaiInteiraNoPdfDoParceiro()
        {
            // RelatorioPedidoDeVenda.cs (same fault in RelatorioInformacoesParceiro.cs): a long multiline text was measured on its leftover and cut off
            var dados = StartTests.CopiaDe(login.Dados);
            copias.Add(dados);
            StartTests.Gravar(dados, "UPDATE LOCAL SET OBSERVACAO = @p0 WHERE IDLOCAL = 100", string.Concat(Enumerable.Repeat("Acesso pela estrada vicinal, porteira azul. ", 40)) + "Fim da observacao.");
            StartTests.Executar(dados, "tap \"Informações do parceiro\"", "pick ovLV_InformacoesParceiro 0", "menu G_GerarPDF", "type ovTXT_NomeAssinaturaInformacoesParceiro Ana Assinante",
                "tap ovBTN_GerarPDFInformacoesParceiro", "screen");

            var pdf = MenuPrincipalConsultasTests.TextoDoPdf(Path.Combine(dados, "files", "CRM_Arquivos", "InformacoesParceiro_100.pdf"));
            Assert.Contains("Fim da observacao.", pdf);
        }

        [Fact]
        public void InformacoesDeParceiroSemDescricaoGeramOPdf()
        {
            // Produtor Dois has no description in the seed
            var (dados, saida) = Executar("tap \"Informações do parceiro\"", "pick ovLV_InformacoesParceiro 1",
                "menu G_GerarPDF", "type ovTXT_NomeAssinaturaInformacoesParceiro Ana Assinante", "tap ovBTN_GerarPDFInformacoesParceiro", "screen");

            var caminho = Path.Combine(dados, "files", "CRM_Arquivos", "InformacoesParceiro_101.pdf");
            Assert.True(File.Exists(caminho), saida);
            Assert.Contains("(PRODUTOR DOIS)", MenuPrincipalConsultasTests.TextoDoPdf(caminho));
        }

        [Fact]
        public void ReceitaDoParceiroSaiComSuaDespesaNoPdf()
        {
            // Produtor Dois has one income entry in the seed: 126 of revenue, 78.75 of expense
            var (dados, _) = Executar("tap \"Informações do parceiro\"", "pick ovLV_InformacoesParceiro 1",
                "menu G_GerarPDF", "type ovTXT_NomeAssinaturaInformacoesParceiro Ana Assinante", "tap ovBTN_GerarPDFInformacoesParceiro", "screen");

            var pdf = MenuPrincipalConsultasTests.TextoDoPdf(Path.Combine(dados, "files", "CRM_Arquivos", "InformacoesParceiro_101.pdf"));
            Assert.Contains(" 126.00)", pdf);
            Assert.Contains(" 78.75)", pdf);
        }

        [Fact]
        public void DoisParceirosNovosComLocalListam()
        {
            var local = new[] { "menu mnu_locais", "menu ovMI_Novo", "type ovTXT_Descricao Fazenda Nova", "type ovTXT_Endereco Estrada Nova 2", "menu MenuLocal_Salvar", "back", "menu mnu_salvar" };
            var (dados, saida) = Executar(new[] { "tap \"Parceiro\"", "menu menu_incluir", "menu mnu_salvar", "screen",
                "tap ovRB_PessoaFisica", "type ovTXT_Nome Produtor Novo", "type ovTXT_Cpf 52998224725" }.Concat(local)
                .Concat(new[] { "menu menu_incluir", "tap ovRB_PessoaFisica", "tap ovRB_PessoaJuridica", "type ovTXT_Nome Empresa Nova", "type ovTXT_Cnpj 11444777000161" }).Concat(local).Append("screen").ToArray());

            Assert.Contains("Parceiro sem local cadastrado.", saida);
            Assert.Matches(@"ListView #ovLV_Parceiro \(5 rows\)(\n\s+\d .*)*\n\s+\d Empresa Nova\n", saida);
            Assert.Matches(@"ListView #ovLV_Parceiro \(5 rows\)(\n\s+\d .*)*\n\s+\d Produtor Novo\n", saida);
            Assert.Equal(2L, Escalar(dados, "SELECT COUNT(*) FROM PARCEIRO P JOIN LOCAL L ON L.IDLOCAL = P.IDLOCALPADRAO WHERE P.NOME IN ('Produtor Novo', 'Empresa Nova') AND L.DESCRICAO = 'Fazenda Nova'"));
            // each saved as the type ticked last (one group: "Jurídica" unticks "Física")
            Assert.Equal(2L, Escalar(dados, "SELECT COUNT(*) FROM PARCEIRO P LEFT JOIN PESSOAFISICA PF ON PF.IDPESSOAFISICA = P.IDPARCEIRO LEFT JOIN PESSOAJURIDICA PJ ON PJ.IDPESSOAJURIDICA = P.IDPARCEIRO " +
                "WHERE (P.NOME = 'Produtor Novo' AND CAST(P.TIPOPESSOA AS REAL) = 1 AND PF.CPF = '52998224725') OR (P.NOME = 'Empresa Nova' AND CAST(P.TIPOPESSOA AS REAL) = 0 AND PJ.CGC = '11444777000161')"));
        }

        [Fact]
        public void SocioComParticipacaoFracionadaSalvo()
        {
            var (dados, _) = Executar("tap \"Parceiro\"", "tap \"Produtor Semente\"", "menu mnu_socios", "menu action_menu_adicionar", "type ovTXT_Nome Socio Semente",
                "type ovTXT_Cargo Diretor", "type ovTXT_CNPJ 11444777000161", "type ovTXT_DataEntrada 01/02/2020", "type ovTXT_Participacao 12.5", "menu menu_socio_salvar");

            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM PARCEIROSOCIO WHERE IDPARCEIRO = 100 AND NOME = 'Socio Semente' AND CAST(PARTICIPACAO AS REAL) = 12.5"));
        }

        [Fact]
        public void ReceitaComProducaoEditadaGuardaSeusValores()
        {
            // the form keeps its single-year field shown and required in start/end mode (its layout): typed
            var (dados, _) = Executar("tap \"Parceiro\"", "tap \"Produtor Dois\"", "menu mnu_renda", "pick lvReceitas 0", "type ovTXT_Ano 2025",
                "type ovTXT_Descricao Safra editada", "menu menu_cad_receita_salvar");

            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM RECEITA WHERE IDRECEITA = 900 AND DESCRICAO = 'Safra editada' AND CAST(AREAAREADEPRODUCAO AS REAL) = 10.5 " +
                "AND CAST(QUANTIDADEPRODUTIVIDADE AS REAL) = 3 AND CAST(CUSTOUNITARIOPRODUTIVIDADE AS REAL) = 2.5 AND CAST(VALORVENDAUNITARIOPRODUTIVIDADE AS REAL) = 4"));
        }

        [Fact]
        public void EmpresaComTelefoneOcultoEscondeSeuTelefoneEMostraODeTrabalho()
        {
            // the company phone hidden by configuration: its own row goes, not the person's work-phone row
            var (_, saida) = Executar(dados =>
            {
                StartTests.Gravar(dados, "UPDATE PARCEIRO SET TIPOPESSOA = 0 WHERE IDPARCEIRO = @p0", 102);
                StartTests.Gravar(dados, "INSERT INTO CONFIGURACOES (CHAVE, VALOR) VALUES (@p0, '2')", "PARCEIRO_EXIBICAO_TELEFONE_PESSOAJURIDICA");
            }, "tap \"Parceiro\"", "tap \"Cliente Empresa\"", "wait 1000", "screen");

            Assert.Contains("LinearLayout #ovLL_Telefone [gone]", saida);
            Assert.DoesNotContain("LinearLayout #ovLL_FoneTrabalho [gone]", saida);
        }

        [Fact]
        public void TipoDoParceiroSemTipoPedeOTipoEGrupoLimpoSaiDaLista()
        {
            var (_, saida) = Executar(dados =>
            {
                StartTests.Gravar(dados, "INSERT INTO ITEMMENUWEB (IDITEMMENUWEB, DESCRICAO) VALUES (@p0, 'Tipo de parceiro')", 619);
                StartTests.Gravar(dados, "INSERT INTO PERMISSAOWEB (IDPERMISSAOWEB, IDITEMMENUWEB, IDPERFILACESSOWEB) VALUES (@p0, @p0, 1)", 619);
                StartTests.Gravar(dados, "INSERT INTO TIPOPARCEIRO (IDTIPOPARCEIRO, ATIVO, CODIGO, DESCRICAO, IDGRUPOEMPRESARIAL) VALUES (@p0, 1, 'C', 'Cliente', 1)", 1);
                StartTests.Gravar(dados, "INSERT INTO GRUPOPARCEIRO (IDGRUPOPARCEIRO, ATIVO, CODIGO, DESCRICAO, IDGRUPOEMPRESARIAL) VALUES (@p0, 1, 'A', 'Grupo A', 1)", 1);
            }, "tap \"Parceiro\"", "tap \"Produtor Semente\"", "wait 1000", "menu mnu_tipo_parceiro", "menu btnMenuNovoItemMenu", "menu action_save", "screen",
                "tap TipoParceiroTXT", "pick LV_Itens 0", "tap GrupoParceiroTXT", "pick LV_Itens 0", "tap GrupoParceiroTXT", "dialog Limpar", "menu action_save", "screen");

            // saved without a type: the type is asked for; the group picked and cleared: the entry is listed without it
            Assert.Contains("#TipoParceiroTXT error=\"Campo obrigatório\"", saida);
            Assert.Matches(@"ListView #ovLV_TipoParceiro \(1 rows\)\n\s+0 Cliente \|", saida);
        }

        [Fact]
        public void HorimetroDaMaquinaGuardaADataEAHoraDigitadas()
        {
            var (dados, _) = Executar(dados =>
            {
                StartTests.Gravar(dados, "INSERT INTO ITEMMENUWEB (IDITEMMENUWEB, DESCRICAO) VALUES (@p0, 'Maquinas')", 338);
                StartTests.Gravar(dados, "INSERT INTO PERMISSAOWEB (IDPERMISSAOWEB, IDITEMMENUWEB, IDPERFILACESSOWEB) VALUES (@p0, @p0, 1)", 338);
            }, "tap \"Parceiro\"", "tap \"Produtor Semente\"", "wait 1000", "menu mnu_maquinas", "pick ovLV_Maquinas 0", "menu menu_maquina_horimetro", "menu action_AddDP",
                "type ovTXT_DataRegistro 11/11/2026", "type ovTXT_HoraRegistro 08:30", "type ovTXT_ValorHorimetro 1200", "menu btnMenuSalvarItemMenu", "wait 1000");

            Assert.StartsWith("2026-11-11T08:30", StartTests.Valor(dados, "SELECT DATAHORACADASTRO FROM MAQUINAHORIMETRO WHERE IDMAQUINA = 500"));
        }

        [Fact]
        public void FornecedoresDoParceiroFiltroCanceladoMantemOFiltroAplicado()
        {
            // a supplier filter applied, then another supplier picked and the dialog cancelled: the
            // list, also when it is made again on the way back from a supplier, keeps the applied one
            var (_, saida) = Executar(dados =>
            {
                StartTests.Gravar(dados, "INSERT INTO FORNECEDOR (IDFORNECEDOR, CODIGO, DESCRICAO, IDTIPOFORNECEDOR) VALUES (@p0, 'F1', @p1, 1), (@p2, 'F2', @p3, 1)", 900, "Adubos Sul", 901, "Sementes Norte");
                StartTests.Gravar(dados, "INSERT INTO PARCEIROFORNECEDOR (IDPARCEIROFORNECEDOR, IDPARCEIRO, IDFORNECEDOR, PERCENTUALPARTICIPACAO) VALUES (@p0, 100, @p0, '50'), (@p1, 100, @p1, '50')", 900, 901);
                StartTests.Gravar(dados, "INSERT INTO ITEMMENUWEB (IDITEMMENUWEB, DESCRICAO) VALUES (@p0, 'Fornecedores')", 321);
                StartTests.Gravar(dados, "INSERT INTO PERMISSAOWEB (IDPERMISSAOWEB, IDITEMMENUWEB, IDPERFILACESSOWEB) VALUES (@p0, @p0, 1)", 321);
            }, "tap \"Parceiro\"", "tap \"Produtor Semente\"", "menu mnu_fornecedores", "menu menu_lista_filtrar", "tap ovTXT_Fornecedor", "pick LV_Itens 0",
                "dialog positive", "menu menu_lista_filtrar", "tap ovTXT_Fornecedor", "pick LV_Itens 1", "dialog negative", "pick ovLV_Fornecedores 0", "back", "screen");

            var lista = saida.Substring(saida.LastIndexOf("ListView #ovLV_Fornecedores", StringComparison.Ordinal));
            Assert.Matches(@"^ListView #ovLV_Fornecedores \(1 rows\)\n\s+0 Adubos Sul", lista);
        }

        [Fact]
        public void FornecedoresDoParceiroFiltroSemResultadoEsvaziaALista()
        {
            // a supplier the partner does not have, picked as the filter after the list was shown
            var (_, saida) = Executar(dados =>
            {
                StartTests.Gravar(dados, "INSERT INTO FORNECEDOR (IDFORNECEDOR, CODIGO, DESCRICAO, IDTIPOFORNECEDOR) VALUES (@p0, 'F1', @p1, 1), (@p2, 'F2', @p3, 1)", 900, "Adubos Sul", 901, "Sementes Norte");
                StartTests.Gravar(dados, "INSERT INTO PARCEIROFORNECEDOR (IDPARCEIROFORNECEDOR, IDPARCEIRO, IDFORNECEDOR, PERCENTUALPARTICIPACAO) VALUES (@p0, 100, @p0, '50')", 900);
                StartTests.Gravar(dados, "INSERT INTO ITEMMENUWEB (IDITEMMENUWEB, DESCRICAO) VALUES (@p0, 'Fornecedores')", 321);
                StartTests.Gravar(dados, "INSERT INTO PERMISSAOWEB (IDPERMISSAOWEB, IDITEMMENUWEB, IDPERFILACESSOWEB) VALUES (@p0, @p0, 1)", 321);
            }, "tap \"Parceiro\"", "tap \"Produtor Semente\"", "menu mnu_fornecedores", "menu menu_lista_filtrar", "tap ovTXT_Fornecedor", "pick LV_Itens 1",
                "dialog positive", "screen");

            Assert.Contains("ListView #ovLV_Fornecedores (0 rows)", saida);
        }

        [Fact]
        public void ParceiroComDocumentoDeLetrasAbertoESalvoGuardaODocumento()
        {
            // a stored CPF with letters is shown and saved as it is (the digits-only mask is for numeric ones)
            var dados = StartTests.CopiaDe(login.Dados);
            copias.Add(dados);
            StartTests.Gravar(dados, "UPDATE PESSOAFISICA SET CPF = @p0 WHERE IDPESSOAFISICA = 101", "AB1234567");
            var saida = StartTests.Executar(dados, "tap \"Parceiro\"", "tap \"Produtor Dois\"", "wait 1000", "screen", "menu mnu_salvar", "wait 1000").Replace("\r", "");

            Assert.Contains("#ovTXT_Cpf \"AB1234567\"", saida);
            Assert.Equal("AB1234567", StartTests.Valor(dados, "SELECT CPF FROM PESSOAFISICA WHERE IDPESSOAFISICA = 101"));
        }

        [Fact]
        public void DoisLeadsNovosListam()
        {
            var (_, saida) = Executar("tap \"Lead\"", "menu mnu_lead_novo", "menu action_salvar", "screen", "tap ovTXT_Etapa", "pick LV_Itens 0", "type ovTXT_Nome Lead Um",
                "type ovTXT_Email lead@um.com", "menu action_salvar", "menu mnu_lead_novo", "tap ovTXT_Etapa", "screen", "pick LV_Itens 1", "type ovTXT_Nome Lead Dois",
                "menu action_salvar", "screen");

            Assert.Contains("#ovTXT_Nome error=\"Campo obrigatório\"", saida);
            Assert.Matches(@"ListView #LV_Itens \(2 rows\)\n\s+0 Prospecção\n\s+1 Qualificação\n", saida);
            Assert.Matches(@"ListView #lv_leadListagem \(2 rows\)\n\s+0 Lead Dois \|.*\| Qualificação\n\s+1 Lead Um \| lead@um\.com \|.*\| Prospecção\n", saida);
        }

        [Fact]
        public void OportunidadeAbreSalvaEDuasNascemDaVisita()
        {
            var daVisita = new[]
            {
                "menu menu_salvar", "tap ovTXT_Funil", "dialog 0", "dialog positive", "dialog negative", "dialog negative", "type ovTXT_Valor 2500", "type ovTXT_Data 12/31/2026",
                "type ovTXT_Probabilidade 40", "type ovTXT_VendaDiretaFabrica Não", "tap ovTXT_Contato", "pick LV_Itens 0", "menu menu_salvar"
            };
            var (dados, saida) = Executar(new[] { "tap \"Oportunidades\"", "tap \"Produtor Dois\"", "screen", "back", "tap \"Produtor Semente\"",
                "type ovTXT_Descricao Oportunidade editada", "type ovTXT_Valor 1500", "type ovTXT_Data 12/31/2026", "type ovTXT_Probabilidade 50",
                "type ovTXT_VendaDiretaFabrica Não", "menu menu_salvar", "back", "tap \"Consultas\"", "pick LV_Atendimento 0" }
                .Concat(daVisita).Append("pick LV_Atendimento 0").Concat(daVisita).Concat(new[] { "back", "tap \"Oportunidades\"", "screen" }).ToArray());

            Assert.Contains("CustomFormEditText #ovTXT_Cliente \"Produtor Dois\"", saida);
            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM OPORTUNIDADE WHERE IDOPORTUNIDADE = 100 AND DESCRICAO = 'Oportunidade editada' AND CAST(PERC_PROBABILIDADE_FECHAMENTO AS REAL) = 50"));
            Assert.Equal(2L, Escalar(dados, "SELECT COUNT(*) FROM OPORTUNIDADE WHERE IDOPORTUNIDADE NOT IN (100, 101) AND IDPARCEIRO = 100 AND IDLOCAL = 100 AND IDOPORTUNIDADE_FUNIL_ETAPA = 100"));
            Assert.Contains("ListView (4 rows)", saida);
            Assert.Contains("Produtor Semente | 2,500.00 | Contato Semente | Fazenda Semente |", saida);
        }

        [Fact]
        public void OportunidadePerdidaEditadaMantemADataDaPerda()
        {
            // a lost one (a month ago) whose partner means to buy again this month: the menu's alert lists it
            var perdida = DateTime.Today.AddMonths(-1).ToString("yyyy-MM-dd");
            var (dados, saida) = Executar(d =>
            {
                StartTests.Gravar(d, "UPDATE OPORTUNIDADE SET SITUACAO = 2, DATAOPORTUNIDADEPERDIDA = @p0, IDOPORTUNIDADE_MOTIVO = 50 WHERE IDOPORTUNIDADE = 100", perdida + " 10:00:00");
                StartTests.Gravar(d, "INSERT INTO OPORTUNIDADE_MOTIVO (IDOPORTUNIDADE_MOTIVO, DESCRICAO, ATIVO, COMUNICA_CRIADOR, COMUNICA_SUPERIOR, COMUNICA_TODOS_SUPERIORES) VALUES (50, 'Preço alto', 1, 0, 0, 0)");
                StartTests.Gravar(d, "INSERT INTO OPORTUNIDADEMOTIVONAOFECHAMENTO (IDOPORTUNIDADE, IDOPORTUNIDADEMOTIVO, PRETENDECOMPRARNOFUTURO, PROGRAMARALERTA, TEMPOMES, COMPROUDACONCORRENCIA, " +
                    "IDBANCOCOOPERATIVA, IDDEPARTAMENTOGERADORINSATISFACAO, IDDIFERENCIALCONDICAODEPAGAMENTO, IDEMPRESACONCORRENTE, IDGRUPO, IDMARCA, IDMOTIVODESISTENCIA, IDORIGEMCOMPRA, IDPRODUTO, " +
                    "IDPRODUTOCONCORRENTE, IDTIPOINDEFERIMENTOCREDITO, IDTIPOINSATISFACAO, INDISPONIBILIDADEDEESTOQUE, PRECOCONCORRENTE) VALUES (100, 50, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, '0')");
            }, "dialog positive", "tap \"Produtor Semente\"", "type ovTXT_Descricao Perdida editada", "type ovTXT_Valor 1500", "type ovTXT_Data 12/31/2026",
                "type ovTXT_Probabilidade 50", "type ovTXT_VendaDiretaFabrica Não", "menu menu_salvar", "screen");

            Assert.Contains("Produtor Semente | 1,500.00 | Fazenda Semente | 12/31/2026", saida);
            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM OPORTUNIDADE WHERE IDOPORTUNIDADE = 100 AND DESCRICAO = 'Perdida editada' AND SITUACAO = 2 AND DATE(DATAOPORTUNIDADEPERDIDA) = '" + perdida + "'"));
        }

        [Fact]
        public void DoisCamposDemonstrativosEUmaAvaliacao()
        {
            var campo = new[]
            {
                "menu mnu_campodemonstrativo_novo", "tap ovTXT_Parceiro", "tap \"Produtor Semente\"", "tap ovTXT_Propriedade", "pick LV_Itens 0", "tap ovTXT_Safra", "pick LV_Itens 0",
                "type ovTXT_AreaCampoDemonstrativo 10", "menu m_Salvar"
            };
            // the first saved with nothing filled, then with the area alone: the required fields' messages
            var (dados, saida) = Executar(new[] { "tap \"Campo demonstrativo\"", "menu mnu_campodemonstrativo_novo", "menu m_Salvar", "screen", "type ovTXT_AreaCampoDemonstrativo 10", "menu m_Salvar", "screen" }.Concat(campo.Skip(1)).Concat(campo).Concat(new[] { "screen", "back",
                "tap \"Avaliações de campo demonstrativo\"", "pick ovLV_ListagemAvaliacoesCampoDemonstrativo 0", "pick viewpager 1",
                "type ovTXT_Resposta0 Boa germinação", "menu IMenuCampoDemonstrativoFinalizarPesquisa", "screen" }).ToArray());

            Assert.Contains("#ovTXT_AreaCampoDemonstrativo error=\"Campo obrigatório\"", saida);
            Assert.Contains("#ovTXT_Parceiro error=\"Campo obrigatório\"", saida);
            Assert.Contains("ListView #ovLV_ListagemCampoDemonstrativo (3 rows)", saida);
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(saida, @"\d+CD \| Rascunho \| Produtor Semente \| Ana \| Propriedade semente \| 10\.00 \| Safra 2026/27").Count);
            Assert.Contains("toast: \"Avaliação gravada.\"", saida);
            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM QUESTIONARIOGERALAPLICADORESPOSTA WHERE IDQUESTIONARIOGERALAPLICADO = 400 AND IDQUESTIONARIOGERALQUESTAO = 301 AND RESPOSTA = 'Boa germinação'"));
        }

        [Fact]
        public void CampoDemonstrativoAbertoMostraPropriedadeESafra()
        {
            var (_, saida) = Executar("tap \"Campo demonstrativo\"", "pick ovLV_ListagemCampoDemonstrativo 0", "wait 2000", "screen");

            Assert.Contains("#ovTXT_Propriedade \"Propriedade semente\"", saida);
            Assert.Contains("#ovTXT_Safra \"Safra 2026/27\"", saida);
            Assert.Contains("#ovTXT_AreaCampoDemonstrativo \"5.00\"", saida);
        }

        [Fact]
        public void AvaliacaoDeMaquinaRespondidaEQuestionarioVisualizado()
        {
            var (dados, saida) = Executar("tap \"Avaliação de máquina usada\"", "pick ovLV_ListagemAvaliacaoMaquinaUsada 0", "screen", "tap ovBTN_IniciarAvaliacao",
                "tap ovBT_AdicionarProduto", "tap ovBTN_SelecionarProduto", "pick LV_Itens 0", "type ovTXT_Quantidade 2", "menu itensMenu_salvar", "screen",
                "tap ovBT_QuestionarioProximo", "back", "back", "tap \"Visualização de questionário\"", "pick ovLV_Listagem 0", "pick viewpager 1", "screen");

            Assert.Contains("EditText #ovTXT_Familia \"Família Semente\"", saida);
            Assert.Contains("EditText #ovTXT_Filial \"Matriz\"", saida);
            Assert.DoesNotContain("toast:", saida);
            Assert.Matches(@"ListView #ovLV_Produtos \(1 rows\)\n\s+0 Trator usado \| 2 \|", saida);
            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM AVALIACAOTECNICAITEMPRODUTOAPLICADO P JOIN AVALIACAOTECNICAITEMAPLICADO I ON I.IDAVALIACAOTECNICAITEMAPLICADO = P.IDAVALIACAOTECNICAITEMAPLICADO JOIN AVALIACAOTECNICAAPLICADA A ON A.IDAVALIACAOTECNICAAPLICADA = I.IDAVALIACAOTECNICAAPLICADA WHERE A.IDAVALIACAOMAQUINAAPLICADA = 600 AND P.IDPRODUTO = 500 AND P.QUANTIDADE = 2"));
            Assert.Contains("TextView \"Como está a germinação?\"", saida);
        }

        [Fact]
        public void DocumentoRelacionadoAbreUmaVezEAvisaQuandoNaoSeMonta()
        {
            // DocumentosRelacionadosAdapter.cs: a row bound again runs every click handler it picked up, and a document whose HTML cannot be built leaves the progress dialog on with no message
            var (_, saida) = Executar(dados =>
            {
                StartTests.Gravar(dados, "INSERT INTO QUESTIONARIOGERAL (IDQUESTIONARIOGERAL, DESCRICAO, DATAINICIOVIGENCIA, INCLUIRANEXOS, RESPOSTAOBRIGATORIAMOVEL, UTILIZADOCUMENTORELACIONADO) VALUES (@p0, @p1, @p2, 0, 0, 1)", 320, "Termos do produtor", "2000-01-01T00:00:00");
                StartTests.Gravar(dados, "INSERT INTO DOCUMENTODERELACIONAMENTO (IDDOCUMENTODERELACIONAMENTO, DESCRICAO, TEXTO) VALUES (@p0, @p1, @p2), (@p3, @p4, NULL)", 321, "Termo", "<p>Termo de uso</p>", 322, "Termo vazio");
                StartTests.Gravar(dados, "INSERT INTO QUESTIONARIOGERALDOCUMENTORELACIONADO (IDQUESTIONARIOGERALDOCUMENTORELACIONADO, IDQUESTIONARIOGERAL, IDDOCUMENTODERELACIONAMENTO) VALUES (@p0, @p1, @p0), (@p2, @p1, @p2)", 321, 320, 322);
            }, "tap \"Visualização de questionário\"", "pick ovLV_Listagem 1", "pick viewpager 1", "screen", "screen",
                "tap QuestionarioGeralDocumentoRelacionado_btnExibir@0", "wait 6000", "screen", "tap QuestionarioGeralDocumentoRelacionado_btnExibir@1", "screen");

            // the rows drawn three times, the first document is still made and opened once
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(saida, @"sent to another app: .*/Termo\.pdf typ=application/pdf"));
            // the document with no text: its error is told and the progress dialog is gone
            var vazio = saida.Substring(saida.LastIndexOf("sent to another app:"));
            Assert.Contains("toast: \"", vazio);
            Assert.DoesNotContain("dialog:", vazio);
        }

        private (string dados, string saida) Executar(params string[] comandos) => Executar(null, comandos);

        /// <summary>As Executar, with what is written into the copy first.</summary>
        private (string dados, string saida) Executar(Action<string> antes, params string[] comandos)
        {
            var dados = StartTests.CopiaDe(login.Dados);
            copias.Add(dados);
            antes?.Invoke(dados);
            return (dados, StartTests.Executar(dados, comandos).Replace("\r", ""));
        }

        private static long Escalar(string dados, string sql) => Convert.ToInt64(StartTests.Valor(dados, sql));

        public class Login : IAsyncLifetime
        {
            public string Dados { get; } = StartTests.NovaPasta();

            public async Task InitializeAsync()
            {
                var saida = await StartTests.ExecutarComServidor(Semente(), Dados, StartTests.LoginSincronizacao(StartTests.Usuario, StartTests.Senha).Append("screen").ToArray());
                Assert.Contains("MenuPrincipalActivity", saida);
                // the opportunity funnel (device tables, no entity)
                StartTests.Gravar(Dados, "INSERT INTO OPORTUNIDADE_FUNIL (IDOPORTUNIDADE_FUNIL, NOME, ATIVO) VALUES (@p0, @p1, @p2)", 100, "Funil Semente", 1);
                StartTests.Gravar(Dados, "INSERT INTO OPORTUNIDADE_FUNIL_ETAPA (IDOPORTUNIDADE_FUNIL_ETAPA, IDOPORTUNIDADE_FUNIL, NOME, ORDEM) VALUES (@p0, @p1, @p2, @p3), (@p4, @p1, @p5, @p6)",
                    100, 100, "Prospeccao", 1, 101, "Proposta", 2);
            }

            public Task DisposeAsync()
            {
                Directory.Delete(Dados, true);
                return Task.CompletedTask;
            }

            private static string Semente()
            {
                // the branch parameters the partner screens read (PERMITIR_INCLUSAO_PARCEIRO shows "Incluir")
                var parametros = new[] { ("PERMITIR_INCLUSAO_PARCEIRO", "1"), ("VERIFICA_TECNICODOPRODUTOR", "0"), ("AREA", "1"), ("ACOMPANHAMENTOSAFRA_OBRIGATORIO", "0"),
                    ("PARCEIRO_EDITAR_TIPO", "0"), ("BLOQUEAR_INCLUSAO_LOCAL", "0"), ("CIDADELOCAL_OBRIGATORIO", "0"), ("COLETA_PONTO_LOCAL_OBRIGATORIO", "0"), ("LIBERAR_CNPJ_DUPLICADO", "0") };
                var registros = JObject.Parse((@"{
                'Parceiro': [{'IDParceiro': 100, 'nome': 'Produtor Semente', 'Descricao': 'Produtor de soja', 'ativo': 1, 'Eliminado': false, 'Anonimizado': 0, 'IDGrupoEmpresarial': 1, 'idLocalPadrao': 100, 'TipoPessoa': 1},
                             {'IDParceiro': 101, 'nome': 'Produtor Dois', 'ativo': 1, 'Eliminado': false, 'Anonimizado': 0, 'IDGrupoEmpresarial': 1, 'idLocalPadrao': 101, 'TipoPessoa': 1},
                             {'IDParceiro': 102, 'nome': 'Cliente Empresa', 'Descricao': 'Revenda', 'ativo': 1, 'Eliminado': false, 'Anonimizado': 0, 'IDGrupoEmpresarial': 1, 'idLocalPadrao': 102, 'TipoPessoa': 2}],
                'Local': [{'IDLocal': 100, 'Descricao': 'Fazenda Semente', 'Endereco': 'Estrada 5', 'Ativo': true, 'Eliminado': false, 'IDParceiro': 100, 'IDFilial': 1, 'IDCidade': 1},
                          {'IDLocal': 101, 'Descricao': 'Fazenda Dois', 'Endereco': 'Estrada 6', 'Ativo': true, 'Eliminado': false, 'IDParceiro': 101, 'IDFilial': 1, 'IDCidade': 1},
                          {'IDLocal': 102, 'Descricao': 'Sede Cliente', 'Endereco': 'Rua 7', 'Ativo': true, 'Eliminado': false, 'IDParceiro': 102, 'IDFilial': 1, 'IDCidade': 1}],
                'UsuarioLocal': [{'IDUsuarioLocal': 100, 'IDUsuario': 7, 'IDLocal': 100, 'DataInicioVigencia': '2000-01-01'}, {'IDUsuarioLocal': 101, 'IDUsuario': 7, 'IDLocal': 101, 'DataInicioVigencia': '2000-01-01'},
                                 {'IDUsuarioLocal': 102, 'IDUsuario': 7, 'IDLocal': 102, 'DataInicioVigencia': '2000-01-01'}],
                'Usuarioparceiro': [{'IDUsuarioparceiro': 100, 'IDUsuario': 7, 'IDParceiro': 100, 'DataInicioVigencia': '2000-01-01T00:00:00'}, {'IDUsuarioparceiro': 101, 'IDUsuario': 7, 'IDParceiro': 101, 'DataInicioVigencia': '2000-01-01T00:00:00'}],
                'UnidadeFederativa': [{'idUnidadeFederativa': 1, 'Sigla': 'SP', 'Descricao': 'São Paulo'}],
                'Cidade': [{'IDCidade': 1, 'Descricao': 'Cidade Semente', 'IDUnidadeFederativa': 1}],
                'UnidadeDeMedida': [{'IDUnidadeDeMedida': 1, 'Sigla': 'ha', 'Descricao': 'Hectare'}],
                'Propriedade': [{'IDPropriedade': 100, 'descricao': 'Propriedade semente', 'IDCidade': 1, 'idunidadedemedida': 1}],
                'Vinculoimobiliario': [{'IDVinculoImobiliario': 100, 'IDLocal': 100, 'IDPropriedade': 100, 'IDParceiro': 100}, {'IDVinculoImobiliario': 101, 'IDLocal': 101, 'IDPropriedade': 100, 'IDParceiro': 101}],
                'Posse': [{'IDPosse': 100}],
                'PessoaFisica': [{'IDPessoaFisica': 100, 'Bloqueado': false, 'cpf': '12345678909', 'sexo': 1}, {'IDPessoaFisica': 101, 'Bloqueado': false, 'cpf': '98765432100', 'sexo': 0}],
                'PessoaJuridica': [{'IDPessoaJuridica': 102, 'cgc': '11222333000181'}],
                'Contato': [{'IDContato': 100, 'IDParceiro': 100, 'nome': 'Contato Semente', 'Ativo': true}],
                'SolicitacaoDeVisita': [{'IDSolicitacaoDeVisita': 100, 'DataSolicitacao': '2026-11-20T09:00:00', 'IDUsuario': 7, 'IDParceiro': 100, 'IDLocal': 100, 'IDVinculoImobiliario': 100},
                                        {'IDSolicitacaoDeVisita': 101, 'DataSolicitacao': '2026-11-20T10:00:00', 'IDUsuario': 7, 'IDParceiro': 101, 'IDLocal': 101, 'IDVinculoImobiliario': 101}],
                'Agenda': [{'idagenda': 100, 'Descricao': 'Visita semente', 'IDLocal': 100, 'IDFilial': 1, 'IDParceiro': 100, 'IDUsuario': 7, 'Idusuarioagendador': 7, 'DataHoraInicio': 'HOJET10:00:00', 'DataHoraFim': 'HOJET11:00:00', 'Realizada': false, 'Cancelada': false}],
                'Servico': [{'idservico': 10, 'Descricao': 'Visita técnica', 'Ativo': true, 'IDGrupoEmpresarial': 1, 'HabilitarMsgNovaOportunidade': true}],
                'Atendimento': [{'IDAtendimento': 700, 'DataInicio': 'HOJE', 'horaInicio': '00:00', 'Datacadastro': 'HOJE', 'IDFilial': 1, 'IDParceiro': 100, 'idUsuario': 7, 'IDLocal': 100}],
                'Servicoatendimento': [{'idservicoatendimento': 700, 'IDAtendimento': 700, 'idservico': 10, 'IDLocal': 100}],
                'Grupoparametro': [{'IDGrupoparametro': 1, 'Descricao': 'Geral'}],
                'ConfiguradorLead': [{'IDConfiguradorLead': 1, 'IDGrupoEmpresarial': 1, 'NomeExibir': 7}],
                'EtapaLead': [{'IDEtapaLead': 1, 'Descricao': 'Prospecção', 'Ativo': true, 'Ordem': 1}, {'IDEtapaLead': 2, 'Descricao': 'Qualificação', 'Ativo': true, 'Ordem': 2}],
                'Oportunidade': [{'IDOportunidade': 100, 'IDOportunidade_Funil_Etapa': 100, 'IDParceiro': 100, 'IDUsuario': 7, 'IDLocal': 100, 'Descricao': 'Oportunidade com local', 'Situacao': 0, 'DataHora': 'HOJET08:00:00'},
                                 {'IDOportunidade': 101, 'IDOportunidade_Funil_Etapa': 100, 'IDParceiro': 101, 'IDUsuario': 7, 'Descricao': 'Oportunidade sem local', 'Situacao': 0, 'DataHora': 'HOJET08:00:00'}],
                'Cultura': [{'IDCultura': 10, 'Descricao': 'Soja', 'Ativo': true}],
                'Safra': [{'IDSafra': 10, 'Descricao': 'Safra 2026/27', 'Ativo': true, 'IDCultura': 10, 'IDGrupoEmpresarial': 1}],
                'ConfiguradorCampoDemonstrativo': [{'IDConfiguradorCampoDemonstrativo': 1, 'AreaMaxima': 1000, 'Regiao': 1}],
                'ConfiguradorCampoDemonstrativoStatus': [{'IDConfiguradorCampoDemonstrativoStatus': 1, 'IDConfiguradorCampoDemonstrativo': 1, 'Status': 1, 'DescricaoStatus': 'Rascunho'}],
                'CampoDemonstrativo': [{'IDCampoDemonstrativo': 200, 'Codigo': 'CD-200', 'IDParceiro': 100, 'IDPropriedade': 100, 'IDSafra': 10, 'IDFilial': 1, 'IDUsuarioCadastro': 7, 'Situacao': 1, 'AreaCampoDemonstrativo': 5, 'DataHoraCadastro': 'HOJET08:00:00'}],
                'QuestionarioGeral': [{'IDQuestionarioGeral': 300, 'Descricao': 'Avaliação de germinação', 'DataInicioVigencia': '2000-01-01T00:00:00'}],
                'QuestionarioGeralQuestao': [{'IDQuestionarioGeralQuestao': 301, 'IDQuestionarioGeral': 300, 'Descricao': 'Como está a germinação?', 'TipoOpcao': 6, 'Ordem': 1, 'DataHoraCadastro': 'HOJET08:00:00', 'IDUsuarioCadastro': 7}],
                'QuestionarioGeralAplicado': [{'IDQuestionarioGeralAplicado': 400, 'IDQuestionarioGeral': 300, 'IDCampoDemonstrativo': 200, 'IDUsuarioCadastro': 7, 'Situacao': 0, 'DataHoraCadastro': 'HOJET08:00:00'}],
                'Produto': [{'IDProduto': 500, 'Descricao': 'Trator usado', 'Ativo': true, 'IDGrupoEmpresarial': 1}],
                'ClasseDeProduto': [{'IDClasseDeProduto': 501, 'Descricao': 'Tratores', 'Ativo': true, 'IDGrupoEmpresarial': 1}, {'IDClasseDeProduto': 502, 'Descricao': 'Marca Semente', 'Ativo': true, 'IDGrupoEmpresarial': 1, 'IDClasseDeProdutoSuperior': 501},
                                    {'IDClasseDeProduto': 503, 'Descricao': 'Linha Semente', 'Ativo': true, 'IDGrupoEmpresarial': 1, 'IDClasseDeProdutoSuperior': 502}, {'IDClasseDeProduto': 504, 'Descricao': 'Família Semente', 'Ativo': true, 'IDGrupoEmpresarial': 1, 'IDClasseDeProdutoSuperior': 503}],
                'ProdutoClasse': [{'IDProdutoClasse': 500, 'IDProduto': 500, 'IDClasseDeProduto': 504}],
                'Maquina': [{'IDMaquina': 500, 'IDProduto': 500, 'IDParceiro': 100, 'Ano': '2015', 'Valor': 100000}],
                'ParceiroMaquina': [{'IDParceiroMaquina': 500, 'IDMaquina': 500, 'IDParceiro': 100, 'IDLocal': 100, 'DataInicioVigencia': '2000-01-01T00:00:00'}],
                'ConfiguradorAvaliacao': [{'IDConfiguradorAvaliacao': 1, 'Descricao': 'Avaliação padrão', 'Ativo': true, 'DataHoraCadastro': '2020-01-01T00:00:00', 'IDUsuarioCadastro': 7}],
                'ConfiguradorAvaliacaoFilial': [{'IDConfiguradorAvaliacaoFilial': 1, 'IDConfiguradorAvaliacao': 1, 'IDFilial': 1, 'IDTipoAvaliacao': 0}],
                'ConfiguradorAvaliacaoFilialUsuario': [{'IDConfiguradorAvaliacaoFilialUsuario': 1, 'IDConfiguradorAvaliacao': 1, 'IDConfiguradorAvaliacaoFilial': 1, 'IDTipoAvaliacao': 0, 'IDUsuario': 7}],
                'ConfiguradorAvaliacaoTecnicaItem': [{'IDConfiguradorAvaliacaoTecnicaItem': 1, 'IDConfiguradorAvaliacao': 1, 'IDProduto': 500}],
                'AvaliacaoMaquinaAplicada': [{'IDAvaliacaoMaquinaAplicada': 600, 'Codigo': 600, 'IDConfiguradorAvaliacao': 1, 'IDMaquina': 500, 'IDParceiro': 100, 'IDUsuarioCadastro': 7, 'IDFilial': 1, 'IDEtapa': 1, 'Situacao': 1, 'DataHoraCadastro': 'HOJET08:00:00'}],
                'AtividadeEconomica': [{'IDAtividadeEconomica': 1, 'descricao': 'Lavoura', 'Ativo': true, 'SolicitarPropriedadeParaLancarReceita': 1}],
                'Receita': [{'IDReceita': 900, 'IDParceiro': 101, 'idAtividadeEconomica': 1, 'AtividadeEconomicaDescricao': 'Lavoura', 'Descricao': 'Safra soja', 'anoInicioVigencia': 2025, 'anoFimVigencia': 2025,
                             'IDPropriedade': 100, 'AreaAreaDeProducao': 10.5, 'QuantidadeProdutividade': 3, 'CustoUnitarioProdutividade': 2.5, 'ValorVendaUnitarioProdutividade': 4, 'valor': 126, 'custo': 78.75,
                             'IDUnidadeDeMedidaAreaDeProducao': 1, 'IDUnidadeDeMedidaProdutividade': 1}],
                'Configuracao': [{'IDConfiguracao': 100, 'Chave': 'PARAM_HORARIO_INICIO_TRABALHO', 'Valor': '08:00'}, {'IDConfiguracao': 101, 'Chave': 'CONFIG_MONETARIA_MOEDA', 'Valor': '1'}]
                }").Replace("HOJE", DateTime.Today.ToString("yyyy-MM-dd")));
                registros["Parametro"] = new JArray(parametros.Select((p, i) => new JObject { ["idparametro"] = i + 1, ["Nome"] = p.Item1, ["IDGrupoparametro"] = 1 }));
                registros["Parametrofilial"] = new JArray(parametros.Select((p, i) => new JObject { ["idparametrofilial"] = i + 1, ["IDParametro"] = i + 1, ["IDFilial"] = 1, ["Valor"] = p.Item2, ["Descricao"] = p.Item1 }));

                // the user a technician in force, its branch sending its places, and the partner form's places (209),
                // income (208) and partners (332) items
                var semente = JObject.Parse(StartTests.Semente(registros.ToString()));
                semente["registros"]["Usuario"][0]["Datainiciovigenciatecnico"] = "2000-01-01";
                semente["registros"]["UsuarioFilial"][0]["Enviausuarios"] = "1";
                foreach (var (id, descricao) in new[] { (209, "Locais"), (208, "Receitas"), (332, "Sócios") })
                {
                    ((JArray)semente["registros"]["ItemMenuWEB"]).Add(new JObject { ["IDItemMenuWeb"] = id, ["Descricao"] = descricao });
                    ((JArray)semente["registros"]["PermissaoWEB"]).Add(new JObject { ["IDPermissaoWEB"] = id, ["IDItemMenuWeb"] = id, ["IDPerfilAcessoWEB"] = 1 });
                }
                return semente.ToString();
            }
        }
    }
}
