using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CRM.Tests
{
    /// <summary>
    /// The main menu's report, order and request entries, in one runner session after a sync
    /// login: each opens its screen (the reports hand their PDF to a viewer and come straight
    /// back), lists the record the sync brought where the screen lists without a filter, and back
    /// returns to the menu.
    /// </summary>
    public class MenuPrincipalRelatoriosTests
    {
        const string Menu = "activity: com.pelnedex.crm.activities.menuprincipal.MenuPrincipalActivity";

        [Fact]
        public async Task CadaEntradaAbreSuaTelaEVoltaAoMenu()
        {
            // (menu text, activity or PDF the entry opens, a text its screen shows, commands that leave it);
            // the titles screen lists when its search is pressed.
            var entradas = new (string item, string abre, string mostra, string[] sai)[]
            {
                ("SOLMERA", "CRM_Arquivos/SOLMERA_", null, new string[0]),
                ("SOLMERA Pecuária", "CRM_Arquivos/SOLMERAPecuaria_", null, new string[0]),
                ("Consulta de comissões", "acompanhamentocomissoes.ConsultaAcompanhamentoComissoesActivity", null, new[] { "back" }),
                ("Aniversariantes", "aniversariantes.ConsultaAniversariantesActivity", "Produtor Relatorios", new[] { "back" }),
                ("Oportunidades", "oportunidade.ConsultaFunil", null, new[] { "back" }),
                ("Cargas entregues", "cargaentregue.ConsultaCargaEntregueActivity", null, new[] { "back" }),
                ("Simulação de troca", "simulacaotroca.ConsultaSimulacaoTrocaActivity", null, new[] { "back" }),
                ("Pedidos a faturar", "É necessário um Tipo de Atendimento configurado", null, new[] { "dialog Ok" }),
                ("Atendimento de itens", "pedidomultiselecao.ConsultaProdutoMultiSelecaoActivity", null, new[] { "back" }),
                ("Títulos", "titulos.ConsultaTitulosActivity", "TIT-REL-1", new[] { "back" }),
                ("Pedidos e plantios", "pedido.PedidoActivity", null, new[] { "back", "dialog Não" }),
                ("Formulador", "formulador.ConsultaFormuladorActivity", null, new[] { "back" }),
                ("Cotações", "cotacao.CotacaoConsultaActivity", null, new[] { "back" }),
                ("Frequência de atividades", "frequenciadeatividades.ConsultaFrequenciaDeAtividadesActivity", null, new[] { "back" }),
                ("Pedido de venda", "pedidovendaporprofissional.PedidoVendaPorProfissionalActivity", null, new[] { "back" }),
                ("Diagnóstico", "obra.ConsultaObraActivity", null, new[] { "back" }),
                ("Solicitações", "sincronizacao.solicitacao.ConsultaSolicitacaoActivity", null, new[] { "back" }),
                ("Compra e venda já cadastrada", "maquinasavenda.ConsultaMaquinasAVendaActivity", null, new[] { "back" }),
                ("Preços e vendas", "pvpedido.ConsultaPVPedidoPrincipalActivity", "PV-REL-1 | Produtor Relatorios", new[] { "back" }),
                ("Serviços obrigatórios", "servicoatendimento.ConsultaServicosObrigatoriosActivity", null, new[] { "back" }),
            };

            var comandos = StartTests.LoginSincronizacao(StartTests.Usuario, StartTests.Senha).ToList();
            foreach (var e in entradas)
                comandos.AddRange(new[] { "tap \"" + e.item + "\"" }.Concat(e.item == "Títulos" ? new[] { "tap TitulosMenuLayout_ovBTN_Buscar" } : new string[0])
                    .Append("screen").Concat(e.sai).Append("screen"));
            var dados = StartTests.NovaPasta();
            var saida = (await StartTests.ExecutarComServidor(Semente(), dados, comandos.ToArray())).Replace("\r", "");

            // One screen print after the entry and one after leaving it, in the order typed.
            var telas = saida.Split("\nactivity: ").Skip(1).Select(t => "activity: " + t).ToArray();
            Assert.True(telas.Length == 2 * entradas.Length, saida);
            for (int i = 0; i < entradas.Length; i++)
            {
                var (item, abre, mostra, _) = entradas[i];
                var aberta = telas[2 * i];
                var depois = telas[2 * i + 1];
                if (abre.StartsWith("CRM_Arquivos/"))
                    Assert.Contains("sent to another app: Intent { act=android.intent.action.VIEW dat=file://" + dados + "/files/" + abre, aberta);
                else if (abre.Contains("Activity") || abre.Contains("ConsultaFunil"))
                    Assert.True(aberta.StartsWith("activity: com.pelnedex.crm.activities." + abre), item + ":\n" + aberta);
                else
                    Assert.Contains(abre, aberta);
                if (mostra != null)
                    Assert.Contains(mostra, aberta);
                Assert.DoesNotContain("Não foi possivel concluir a operação", aberta);
                Assert.True(depois.StartsWith(Menu), item + ":\n" + depois);
            }
            Assert.DoesNotContain("error:", saida);
            System.IO.Directory.Delete(dados, true);
        }

        /// <summary>
        /// The shared seed with the user in force as a technician of its branch (the branch's
        /// places are its portfolio), the livestock SOLMERA configurator the menu titles its entry
        /// with, a producer founded on today's day and month with its farm in the branch, its open
        /// title due today and a sales order of today the user registered for it.
        /// </summary>
        static string Semente()
        {
            var semente = JObject.Parse(StartTests.Semente());
            var registros = (JObject)semente["registros"];
            var hoje = DateTime.Today.ToString("yyyy-MM-dd");
            registros["Usuario"][0]["Datainiciovigenciatecnico"] = "2000-01-01";
            registros["UsuarioFilial"][0]["Enviausuarios"] = "1";
            var novos = new JObject
            {
                ["ConfiguradorSOLMERAPecuaria"] = new JArray(new JObject { ["IDConfiguradorSOLMERAPecuaria"] = 1, ["IDGrupoEmpresarial"] = 1, ["NomenclaturaSOLMERAPecuaria"] = "SOLMERA Pecuária" }),
                ["Parceiro"] = new JArray(new JObject { ["IDParceiro"] = 100, ["nome"] = "Produtor Relatorios", ["ativo"] = 1, ["IDGrupoEmpresarial"] = 1, ["idLocalPadrao"] = 100 }),
                ["Local"] = new JArray(new JObject { ["IDLocal"] = 100, ["Descricao"] = "Fazenda Relatorios", ["Ativo"] = true, ["Eliminado"] = false, ["IDParceiro"] = 100, ["IDFilial"] = 1, ["FaturamentoEntrega"] = false }),
                ["Titulo"] = new JArray(new JObject
                {
                    ["IDTitulo"] = 100, ["Descricao"] = "Duplicata", ["IDParceiro"] = 100, ["NumeroTitulo"] = "TIT-REL-1", ["NumeroParcela"] = "1",
                    ["DataVencimento"] = hoje + "T00:00:00", ["Valor"] = 150.0
                }),
                ["PVMoeda"] = new JArray(new JObject { ["IDPVMoeda"] = 1, ["Ativo"] = true, ["Codigo"] = 1, ["DataHoraCadastro"] = "2020-01-01T00:00:00", ["Descricao"] = "Real", ["Simbolo"] = "R$" }),
                ["PVTipoDeNegociacao"] = new JArray(new JObject { ["IDPVTipoDeNegociacao"] = 1, ["Ativo"] = true, ["Codigo"] = "1", ["DataHoraCadastro"] = "2020-01-01T00:00:00", ["Descricao"] = "Venda" }),
                ["PVPedido"] = new JArray(new JObject
                {
                    ["IDPVPedido"] = 100, ["Codigo"] = "PV-REL-1", ["DataHoraCadastro"] = hoje + "T09:00:00", ["DataMovimento"] = hoje + "T09:00:00", ["IDFilial"] = 1,
                    ["IDFilialCentroDistribuicao"] = 1, ["IDFilialFaturamento"] = 1, ["IDGrupoEmpresarial"] = 1, ["IDPVMoeda"] = 1, ["IDPVTipoDeNegociacao"] = 1,
                    ["IDParceiro"] = 100, ["IDUsuarioCadastro"] = registros["Usuario"][0]["IDUsuario"], ["Situacao"] = 1
                }),
                ["PessoaJuridica"] = new JArray(new JObject { ["IDPessoaJuridica"] = 100, ["dataFundacao"] = "1990-" + DateTime.Today.ToString("MM-dd") }),
            };
            foreach (var entidade in novos.Properties())
            {
                if (registros[entidade.Name] is JArray linhas)
                {
                    // The configurator may already come with the shared seed.
                    if (entidade.Name != "ConfiguradorSOLMERAPecuaria" || linhas.Count == 0)
                        foreach (var linha in (JArray)entidade.Value) linhas.Add(linha);
                }
                else
                {
                    ((JArray)semente["tabelas"]).Add(entidade.Name);
                    registros[entidade.Name] = entidade.Value;
                }
            }
            return semente.ToString();
        }
    }
}
