using System;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.utils.enuns;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CRM.Tests
{
    /// <summary>
    /// The main menu's agenda, partner and consult entries, each opened from the grid after a login
    /// through the sync, listing the records the sync brought, and back to the menu.
    /// </summary>
    public class MenuPrincipalAgendaTests
    {
        const string Menu = "activity: com.pelnedex.crm.activities.menuprincipal.MenuPrincipalActivity";

        // Grid position and text -> the screen it opens and a record of the seed it lists (null: a form, no list).
        static readonly (int posicao, string item, string tela, string registro)[] Entradas =
        {
            (0, "Agenda de visitas", "agenda.ConsultaAgendaActivity", "Visita semente"),
            (22, "Solicitações de visita", "solicitacaovisita.ConsultaSolicitacaoVisitaActivity", null),
            (1, "Planejamento do dia", "planejamentoagenda.ConsultaPlanejamentoAgendaActivity", "Produtor Semente"),
            (3, "Informações do parceiro", "informacoesparceiro.ConsultaInformacoesDoParceiroActivity", "Produtor Semente"),
            (4, "Agenda de trabalho", "agendatrabalho.AgendaTrabalhoActivity", null),
            (5, "Consultas", "atendimento.ConsultaAtendimentoActivity", "Produtor Semente"),
            (6, "Controle de receituários e insumos", "atendimento.AtendimentoProdutorActivity", null),
            (9, "Relatório de viagem", "viagem.ConsultaViagemActivity", "Destino semente"),
            (10, "Parceiro", "parceiro.ConsultaParceiroActivity", "Produtor Semente"),
            (11, "Cadastro de Parceiros", "parceiro.ConsultaCadastroParceiroActivity", null),
            (12, "Cadastro de propriedades", "propriedade.ConsultaPropriedadeActivity", null),
            (13, "Acompanhamento de safra", "acompanhamentosafra.ConsultaAcompanhamentoSafraActivity", null),
            (14, "Croquis", "croqui.ConsultaCroquiActivity", null),
            (15, "Correio de mensagens", "correiomensagem.CorreioMensagemActivity", null),
            (16, "Ação corretiva do atendimento pós-venda", "acaocorretiva.ConsultaAcaoCorretivaActivity", "Ação semente"),
            (17, "Preço e estoque de produtos", "precoestoque.ConsultaPrecoEstoqueActivity", null),
            (18, "Extrato de vendas", "consultapedido.ConsultaVendasActivity", null),
            (19, "Painel", "configuracoes.ConfiguracoesActivity", "Filial Semente"),
            (24, "Base de dados", "basededados.BaseDeDadosActivity", null),
        };

        [Fact]
        public async Task CadaEntradaAbreSuaTelaComORegistroSemeadoEVoltaAoMenu()
        {
            var dados = StartTests.NovaPasta();
            var comandos = StartTests.LoginSincronizacao(StartTests.Usuario, StartTests.Senha).ToList();
            foreach (var e in Entradas)
                comandos.AddRange(new[] { "pick ovGV_ItemMenu " + e.posicao, "screen", "back", "screen" });
            var saida = (await StartTests.ExecutarComServidor(Semente(), dados, comandos.ToArray())).Replace("\r", "");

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
            System.IO.Directory.Delete(dados, true);
        }

        /// <summary>The n-th screen print of the output (from its activity line to the next).</summary>
        static string Trecho(string saida, int n)
        {
            var partes = saida.Split("activity: ");
            return partes[n + 1];
        }

        /// <summary>
        /// The base seed (user, settings) plus the user's branch with its access profile granting
        /// this group's menu items, a partner with its farm, the farm's visit and consultation of
        /// today, a trip of today and a corrective action.
        /// </summary>
        static string Semente()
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
            };
            foreach (var entidade in registros.Properties())
            {
                ((JArray)semente["tabelas"]).Add(entidade.Name);
                semente["registros"][entidade.Name] = entidade.Value;
            }
            return semente.ToString();
        }
    }
}
