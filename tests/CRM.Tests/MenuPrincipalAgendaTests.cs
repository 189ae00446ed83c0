using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.utils.enuns;
using IntegracaoServers;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CRM.Tests
{
    /// <summary>
    /// The main menu's agenda, partner and consult entries, each opened from the grid after a login
    /// through the sync, listing the records the sync brought (or the test wrote, for tables with no
    /// entity), after the search a user types where the screen lists only then, and back to the menu.
    /// </summary>
    public class MenuPrincipalAgendaTests
    {
        const string Menu = "activity: com.pelnedex.crm.activities.menuprincipal.MenuPrincipalActivity";

        // A day of the seeded visit request, typed into its search form (a date whose short form
        // has ten characters, as the screen takes them).
        static readonly DateTime DiaSolicitacao = new DateTime(2026, 11, 20);

        // Grid position and text -> the screen it opens, what the user types there before the
        // print, and a record of the seed it lists (null: a form, no list); back leaves it, or
        // twice where the first back takes a result view back to its search form.
        static readonly (int posicao, string item, string tela, string[] acoes, string registro, int voltas)[] Entradas =
        {
            (0, "Agenda de visitas", "agenda.ConsultaAgendaActivity", new string[0], "Visita semente", 1),
            (22, "Solicitações de visita", "solicitacaovisita.ConsultaSolicitacaoVisitaActivity", new[]
            {
                "type parceiro_txt_DataInicio " + DiaSolicitacao.ToShortDateString(), "type parceiro_txt_DataTerminio " + DiaSolicitacao.ToShortDateString(),
                "tap parceiro_btn_Consultar"
            }, "Produtor Semente | Propriedade semente", 1),
            (1, "Planejamento do dia", "planejamentoagenda.ConsultaPlanejamentoAgendaActivity", new string[0], "Produtor Semente", 1),
            (3, "Informações do parceiro", "informacoesparceiro.ConsultaInformacoesDoParceiroActivity", new string[0], "Produtor Semente", 1),
            (4, "Agenda de trabalho", "agendatrabalho.AgendaTrabalhoActivity", new[] { "tap ovTXT_ParceiroAgendaTrabalho", "pick LV_Itens 1" }, "0 Produtor Semente", 1),
            (5, "Consultas", "atendimento.ConsultaAtendimentoActivity", new string[0], "Produtor Semente", 1),
            (6, "Controle de receituários e insumos", "atendimento.AtendimentoProdutorActivity", new string[0], "0 Produtor Semente", 1),
            (9, "Relatório de viagem", "viagem.ConsultaViagemActivity", new string[0], "Destino semente", 1),
            (10, "Parceiro", "parceiro.ConsultaParceiroActivity", new string[0], "Produtor Semente", 1),
            (11, "Cadastro de Parceiros", "parceiro.ConsultaCadastroParceiroActivity", new[] { "type ovTXT_Nome cadastro", "tap ovBT_Consultar" }, "200 - Cliente Cadastro Semente", 1),
            (12, "Cadastro de propriedades", "propriedade.ConsultaPropriedadeActivity", new string[0], "Propriedade semente | Cidade Semente - SP", 1),
            (13, "Acompanhamento de safra", "acompanhamentosafra.ConsultaAcompanhamentoSafraActivity", new string[0], "| 37 | 12 | 31", 1),
            (14, "Croquis", "croqui.ConsultaCroquiActivity", new string[0], "Croqui semente", 1),
            (15, "Correio de mensagens", "correiomensagem.CorreioMensagemActivity", new string[0], "Mensagem semente | Ana", 1),
            (16, "Ação corretiva do atendimento pós-venda", "acaocorretiva.ConsultaAcaoCorretivaActivity", new string[0], "Ação semente", 1),
            (17, "Preço e estoque de produtos", "precoestoque.ConsultaPrecoEstoqueActivity", new[] { "tap ovCB_SemVinculoTabela", "tap ovBTN_Consultar" }, "0 Produto semente", 2),
            (18, "Extrato de vendas", "consultapedido.ConsultaVendasActivity", new[] { "tap btn_consultar" }, "Produtor Semente | " + DateTime.Today.ToShortDateString() + " | PED-100 | EM ABERTO", 1),
            (19, "Painel", "configuracoes.ConfiguracoesActivity", new string[0], "Filial Semente", 1),
            (24, "Base de dados", "basededados.BaseDeDadosActivity", new string[0], null, 1),
        };

        [Fact]
        public async Task CadaEntradaAbreSuaTelaComORegistroSemeadoEVoltaAoMenu()
        {
            var dados = StartTests.NovaPasta();
            // The customer-registration web service the partner registration search asks, with its partner.
            var parceirosCadastro = dados + "-cadastrocliente.json";
            System.IO.File.WriteAllText(parceirosCadastro, new JArray(new JObject
            {
                ["idParceiro"] = 200, ["codigo"] = 200, ["nome"] = "Cliente Cadastro Semente", ["tipoPessoa"] = 1, ["idGrupoEmpresarial"] = 1,
                ["pessoaFisica"] = new JObject { ["cpf"] = "12345678909" }, ["localpadrao"] = new JObject { ["cidade"] = new JObject { ["descricao"] = "Cidade Semente" } }
            }).ToString());
            await using var cadastroCliente = new CadastroClienteServer(parceirosCadastro);
            await cadastroCliente.StartAsync();

            var login = await StartTests.ExecutarComServidor(Semente(cadastroCliente.Url + "parceiros"), dados, StartTests.LoginSincronizacao(StartTests.Usuario, StartTests.Senha).Append("screen").ToArray());
            Assert.Contains(Menu, login);

            // What the sync cannot deliver (tables with no entity), written after the login.
            var hoje = DateTime.Today.ToString("yyyy-MM-dd") + " 08:00:00";
            StartTests.Gravar(dados, "INSERT INTO VINCULOIMOBILIARIO (IDVINCULOIMOBILIARIO, IDLOCAL, IDPROPRIEDADE, IDPARCEIRO) VALUES (@p0, @p1, @p2, @p3)", 100, 100, 100, 100);
            StartTests.Gravar(dados, "INSERT INTO ACOMPANHAMENTOSAFRA (IDACOMPANHAMENTOSAFRA, DATACADASTRO, IDUSUARIO, QUANTIDADECHUVA, TEMPERATURAMIN, TEMPERATURAMAX) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                100, hoje, IdUsuario, 37, 12, 31);
            StartTests.Gravar(dados, "INSERT INTO CORREIOMENSAGEM (IDCORREIOMENSAGEM, ASSUNTO, MENSAGEM, IDUSUARIO, DATACADASTRO) VALUES (@p0, @p1, @p2, @p3, @p4)",
                100, "Mensagem semente", "Texto semente", IdUsuario, hoje);
            StartTests.Gravar(dados, "INSERT INTO CORREIOMENSAGEMUSUARIO (IDCORREIOMENSAGEMUSUARIO, IDCORREIOMENSAGEM, IDUSUARIO) VALUES (@p0, @p1, @p2)", 100, 100, IdUsuario);
            StartTests.Gravar(dados, "INSERT INTO CROQUIACESSO (IDCROQUIACESSO, DESCRICAO, IDUSUARIO, DATACADASTRO, IDPARCEIRO) VALUES (@p0, @p1, @p2, @p3, @p4)",
                100, "Croqui semente", IdUsuario, hoje, 100);

            var comandos = new List<string>();
            foreach (var e in Entradas)
                comandos.AddRange(new[] { "pick ovGV_ItemMenu " + e.posicao }.Concat(e.acoes).Append("screen").Concat(Enumerable.Repeat("back", e.voltas)).Append("screen"));
            var saida = StartTests.Executar(dados, comandos.ToArray()).Replace("\r", "");

            // The screens in the order opened, each followed by the menu again.
            var telas = saida.Split('\n').Where(l => l.StartsWith("activity: ")).ToList();
            Assert.True(telas.Count == Entradas.Length * 2, saida);
            for (int i = 0; i < Entradas.Length; i++)
            {
                Assert.StartsWith("activity: com.pelnedex.crm.activities." + Entradas[i].tela, telas[2 * i]);
                Assert.StartsWith(Menu, telas[2 * i + 1]);
                Assert.Contains("\n      " + Entradas[i].posicao + " " + Entradas[i].item, Trecho(saida, 2 * i + 1));
                var tela = Trecho(saida, 2 * i);
                Assert.DoesNotContain("unhandled exception", tela);
                Assert.DoesNotContain("Não foi possivel concluir a operação", tela);
                if (Entradas[i].registro != null)
                    Assert.Contains(Entradas[i].registro, tela);
            }

            // A new corrective action the save refuses (the seeded action's description) keeps its
            // form open with what was typed.
            var acao = StartTests.Executar(dados, "pick ovGV_ItemMenu 16", "menu ovmenu_Adicionar", "type edittextDescricao Ação semente",
                "menu op_salvar", "screen").Replace("\r", "");
            var formulario = acao.Split("activity: ").Last();
            Assert.StartsWith("com.pelnedex.crm.activities.acaocorretiva.AcaoCorretivaActivity", formulario);
            Assert.Contains("EditText #edittextDescricao \"Ação semente\"", formulario);
            System.IO.Directory.Delete(dados, true);
            System.IO.File.Delete(parceirosCadastro);
        }

        [Fact]
        public async Task CroquiNovoVistoNoMapaGuardaOsPontosColetadosDepois()
        {
            // A new area sketch is written when it is viewed on the map; the point collected after
            // that is written by the save too.
            var dados = StartTests.NovaPasta();
            Assert.Contains(Menu, await StartTests.ExecutarComServidor(StartTests.Semente(), dados, StartTests.LoginSincronizacao(StartTests.Usuario, StartTests.Senha).Append("screen").ToArray()));
            var saida = StartTests.ExecutarComOpcoes(dados, new[] { "--location", "-23.5,-46.6,760" }, "tap \"Croquis\"", "tap ovRB_Area", "menu mXNovo", "wait 2000",
                "type Croqui_ovTXT_Descricao Area nova", "tap Croqui_ovBTN_ColetaPonto", "menu PontoColeta_menu_visualizar", "back", "wait 3000",
                "tap Croqui_ovBTN_ColetaPonto", "menu PontoColeta_menu_salvar", "screen").Replace("\r", "");

            Assert.Contains("activity: com.pelnedex.crm.activities.croqui.ConsultaCroquiActivity", saida);
            Assert.Equal("2", StartTests.Valor(dados, "SELECT COUNT(*) FROM CROQUIAREAPONTO P JOIN CROQUIAREA C ON C.IDCROQUIAREA = P.IDCROQUIAREA WHERE C.DESCRICAO = 'Area nova'"));
            System.IO.Directory.Delete(dados, true);
        }

        static long IdUsuario => (long)JObject.Parse(StartTests.Semente())["registros"]["Usuario"][0]["IDUsuario"];

        /// <summary>The n-th screen print of the output (from its activity line to the next).</summary>
        static string Trecho(string saida, int n)
        {
            var partes = saida.Split("activity: ");
            return partes[n + 1];
        }

        /// <summary>
        /// The base seed (user, settings) plus the user's branch with its access profile granting
        /// this group's menu items, a partner with its farm, the farm's visit and consultation of
        /// today, a trip of today, a corrective action, a visit request on the farm's property (held
        /// through the user's site, USUARIOLOCAL), a product on a price table, an order of today, and
        /// the settings the screens read (start of work, the customer-registration web service).
        /// </summary>
        static string Semente(string urlCadastroCliente)
        {
            var hoje = DateTime.Today.ToString("yyyy-MM-dd");
            var semente = JObject.Parse(StartTests.Semente());
            var usuario = (JObject)semente["registros"]["Usuario"][0];
            long idUsuario = (long)usuario["IDUsuario"];
            usuario["Datainiciovigenciatecnico"] = "2000-01-01";

            var permissoes = new[]
            {
                DCPermissao.CadastroParceiro_Agenda_Consultar, DCPermissao.CadastroParceiro_Agenda_PlanoAgenda,
                DCPermissao.CadastroParceiro_InformacoesDoParceiro, DCPermissao.CadastroParceiro_AgendaTrabalho,
                DCPermissao.CadastroParceiro_Atendimento_Consultar, DCPermissao.CadastroParceiro_PAEPresciScontrole,
                DCPermissao.Viagem_Historico, DCPermissao.CadastroParceiro_Visualizar_Consultar, DCPermissao.CadastroParceiro_SAC_Parceiro,
                DCPermissao.CadastroParceiro_CadastroPropriedade, DCPermissao.CadastroParceiro_AcompanhamentoSafra_GerarPA,
                DCPermissao.CadastroParceiro_Croqui, DCPermissao.Informativos_CorreioMensagem, DCPermissao.CadastroParceiro_Atendimento_GerarPA,
                DCPermissao.CadastroParceiro_Listar, DCPermissao.Pedidos_Relatorio_ExtratoPedidos, DCPermissao.FormPersonalizado_Visualizar,
                DCPermissao.CadastroParceiro_SolicitacaoVisita,
            }.Select(p => (long)p).Distinct().ToArray();

            var registros = new JObject
            {
                ["GrupoEmpresarial"] = new JArray(new JObject { ["IDGrupoEmpresarial"] = 1, ["Descricao"] = "Grupo Semente" }),
                ["Parceiro"] = new JArray(
                    new JObject { ["IDParceiro"] = 1, ["nome"] = "Empresa Semente", ["ativo"] = 1, ["Eliminado"] = false, ["Anonimizado"] = 0, ["IDGrupoEmpresarial"] = 1 },
                    new JObject { ["IDParceiro"] = 100, ["nome"] = "Produtor Semente", ["ativo"] = 1, ["Eliminado"] = false, ["Anonimizado"] = 0, ["IDGrupoEmpresarial"] = 1, ["idLocalPadrao"] = 100 }),
                ["Empresa"] = new JArray(new JObject { ["IDEmpresa"] = 1, ["Descricao"] = "Empresa Semente", ["IDGrupoEmpresarial"] = 1, ["IDParceiro"] = 1 }),
                ["Local"] = new JArray(
                    new JObject { ["IDLocal"] = 1, ["Descricao"] = "Filial Semente", ["Ativo"] = true, ["Eliminado"] = false, ["IDParceiro"] = 1, ["IDFilial"] = 1, ["FaturamentoEntrega"] = false },
                    new JObject { ["IDLocal"] = 100, ["Descricao"] = "Fazenda Semente", ["Ativo"] = true, ["Eliminado"] = false, ["IDParceiro"] = 100, ["IDFilial"] = 1, ["FaturamentoEntrega"] = false }),
                ["Filial"] = new JArray(new JObject { ["IDFilial"] = 1, ["Descricao"] = "Filial Semente", ["Sigla"] = "SEM", ["IDLocal"] = 1, ["IDParceiro"] = 1 }),
                ["UsuarioFilial"] = new JArray(new JObject { ["IDUsuarioFilial"] = 1, ["IDUsuario"] = idUsuario, ["idFilial"] = 1, ["DataInicioVigencia"] = "2000-01-01", ["Enviausuarios"] = "1" }),
                ["PerfilAcessoWEB"] = new JArray(new JObject { ["IDPerfilAcessoWEB"] = 1, ["Descricao"] = "Perfil Semente", ["IDParceiro"] = 1 }),
                ["PerfilUsuarioFilialWeb"] = new JArray(new JObject { ["IDPerfilUsuarioFilialWeb"] = 1, ["IDFilial"] = 1, ["IDPerfilAcessoWEB"] = 1, ["IDUsuario"] = idUsuario, ["DataInicioVigencia"] = "2000-01-01" }),
                ["ItemMenuWEB"] = new JArray(permissoes.Select(p => new JObject { ["IDItemMenuWeb"] = p, ["Descricao"] = "Item " + p })),
                ["PermissaoWEB"] = new JArray(permissoes.Select(p => new JObject { ["IDPermissaoWEB"] = p, ["IDItemMenuWeb"] = p, ["IDPerfilAcessoWEB"] = 1 })),
                ["Agenda"] = new JArray(new JObject
                {
                    ["idagenda"] = 100, ["Descricao"] = "Visita semente", ["IDLocal"] = 100, ["IDFilial"] = 1, ["IDParceiro"] = 100, ["IDUsuario"] = idUsuario,
                    ["Idusuarioagendador"] = idUsuario, ["DataHoraInicio"] = hoje + "T10:00:00", ["DataHoraFim"] = hoje + "T11:00:00", ["Realizada"] = false, ["Cancelada"] = false
                }),
                ["Viagem"] = new JArray(new JObject
                {
                    ["IDViagem"] = 100, ["Origem"] = "Filial", ["Destino"] = "Destino semente", ["DataSaida"] = hoje + "T08:00:00", ["IDFilial"] = 1,
                    ["IDUsuario"] = idUsuario, ["IDUsuarioViagem"] = idUsuario
                }),
                ["Acaocorretiva"] = new JArray(new JObject
                {
                    ["IDAcaoCorretiva"] = 100, ["Descricao"] = "Ação semente", ["IDParceiro"] = 1, ["IDUsuario"] = idUsuario, ["DataCadastro"] = hoje
                }),
                ["Atendimento"] = new JArray(new JObject
                {
                    ["IDAtendimento"] = 100, ["DataInicio"] = hoje, ["horaInicio"] = "10:00", ["Datacadastro"] = hoje, ["IDFilial"] = 1, ["IDParceiro"] = 100,
                    ["idUsuario"] = idUsuario, ["IDLocal"] = 100
                }),
                ["SolicitacaoDeVisita"] = new JArray(new JObject
                {
                    ["IDSolicitacaoDeVisita"] = 100, ["DataSolicitacao"] = DiaSolicitacao.ToString("yyyy-MM-dd") + "T09:00:00", ["IDUsuario"] = idUsuario,
                    ["IDParceiro"] = 100, ["IDLocal"] = 100, ["IDVinculoImobiliario"] = 100, ["Motivosolicitacao"] = "Solicitação semente"
                }),
                ["UnidadeFederativa"] = new JArray(new JObject { ["idUnidadeFederativa"] = 1, ["Sigla"] = "SP", ["Descricao"] = "São Paulo" }),
                ["Cidade"] = new JArray(new JObject { ["IDCidade"] = 1, ["Descricao"] = "Cidade Semente", ["IDUnidadeFederativa"] = 1 }),
                ["UnidadeDeMedida"] = new JArray(new JObject { ["IDUnidadeDeMedida"] = 1, ["Sigla"] = "ha", ["Descricao"] = "Hectare" }),
                ["Propriedade"] = new JArray(new JObject
                {
                    ["IDPropriedade"] = 100, ["descricao"] = "Propriedade semente", ["DataSync"] = hoje, ["IDCidade"] = 1, ["idunidadedemedida"] = 1
                }),
                ["Posse"] = new JArray(new JObject { ["IDPosse"] = 100 }),
                ["UsuarioLocal"] = new JArray(new JObject { ["IDUsuarioLocal"] = 100, ["IDUsuario"] = idUsuario, ["IDLocal"] = 100, ["DataInicioVigencia"] = "2000-01-01" }),
                ["Produto"] = new JArray(new JObject { ["IDProduto"] = 100, ["Descricao"] = "Produto semente", ["Ativo"] = true, ["Disponivel"] = 1, ["IDGrupoEmpresarial"] = 1 }),
                ["TabelaDePreco"] = new JArray(new JObject { ["IDTabelaDePreco"] = 100, ["Descricao"] = "Tabela semente", ["IDGrupoEmpresarial"] = 1, ["DataInicioVigencia"] = "2000-01-01" }),
                ["ItemTabelaDePreco"] = new JArray(new JObject { ["IDItemTabelaDePreco"] = 100, ["IDTabelaDePreco"] = 100, ["IDProduto"] = 100, ["Preco"] = 123.45 }),
                ["Pedido"] = new JArray(new JObject
                {
                    ["IDPedido"] = 100, ["Codigo"] = "PED-100", ["DataCadastro"] = hoje + "T08:00:00", ["IDFilial"] = 1, ["IDParceiro"] = 100, ["Status"] = "EM ABERTO", ["Finalizado"] = false
                }),
            };
            ((JArray)semente["registros"]["Configuracao"]).Add(new JObject { ["IDConfiguracao"] = 100, ["Chave"] = "PARAM_HORARIO_INICIO_TRABALHO", ["Valor"] = "08:00" });
            ((JArray)semente["registros"]["Configuracao"]).Add(new JObject { ["IDConfiguracao"] = 101, ["Chave"] = "PARAM_URL_WEBSERVICE_CADASTROCLIENTE", ["Valor"] = urlCadastroCliente });
            foreach (var entidade in registros.Properties())
            {
                ((JArray)semente["tabelas"]).Add(entidade.Name);
                semente["registros"][entidade.Name] = entidade.Value;
            }
            return semente.ToString();
        }
    }
}
