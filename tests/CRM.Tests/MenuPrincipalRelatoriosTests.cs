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
            // (menu text, activity or PDF the entry opens, commands typed on its screen as a user
            // would, a text its screen then shows, commands that leave it).
            var nada = new string[0];
            var entradas = new (string item, string abre, string[] entra, string mostra, string[] sai)[]
            {
                // The report is of the partner picked (the menu names none).
                ("SOLMERA", "CRM_Arquivos/SOLMERA_", new[] { "pick LV_Itens 0" }, null, nada),
                ("SOLMERA Pecuária", "CRM_Arquivos/SOLMERAPecuaria_", nada, null, nada),
                ("Consulta de comissões", "acompanhamentocomissoes.ConsultaAcompanhamentoComissoesActivity", nada, "0 Comissão paga adiantada em ", new[] { "back" }),
                ("Aniversariantes", "aniversariantes.ConsultaAniversariantesActivity", nada, "Produtor Relatorios", new[] { "back" }),
                ("Oportunidades", "oportunidade.ConsultaFunil", nada, "0 Produtor Relatorios | Fazenda Relatorios", new[] { "back" }),
                // The producer selector lists the producer; with a crop the report goes to a viewer.
                // A start date the culture cannot read is refused with a message first.
                ("Cargas entregues", "cargaentregue.ConsultaCargaEntregueActivity", new[] { "tap txt_produtor" }, "0 Produtor Relatorios",
                    new[] { "pick LV_Itens 0", "tap txt_cultura", "pick LV_Itens 0", "type txt_data_inicio 31/12/2026", "tap btn_gerar", "type txt_data_inicio", "tap btn_gerar", "back" }),
                ("Simulação de troca", "simulacaotroca.ConsultaSimulacaoTrocaActivity", nada, "Produtor Relatorios | Soja Troca | BARTER-REL-1", new[] { "back" }),
                // Opens with the configured visit type; its list query is PostgreSQL SQL (INTERVAL).
                ("Pedidos a faturar", "pedidomultiselecao.ConsultaMultiSelecaoSalvoActivity", nada, null, new[] { "back" }),
                ("Atendimento de itens", "pedidomultiselecao.ConsultaProdutoMultiSelecaoActivity", nada, "0 Adubo Relatorios", new[] { "back" }),
                // The visit's saved multi-selection order opens its item grid; the product search
                // lists the product on the products table the entry above built (one row a payment
                // term). Back on the visit, saving closes it.
                ("Consultas", "pedidomultiselecao.ConsultaMultiSelecaoActivity",
                    new[] { "pick LV_Atendimento 0", "menu menu_pedido_multiselecao", "pick ovLV_MultiSelecaoSalvo 0", "type orNavegaMultiSelecaoPesquisar Adubo" },
                    "0 Adubo Relatorios", new[] { "back", "back", "menu menu_salvar", "back" }),
                ("Títulos", "titulos.ConsultaTitulosActivity", new[] { "tap TitulosMenuLayout_ovBTN_Buscar" }, "TIT-REL-1", new[] { "back" }),
                // The customer selector lists the partners the user is the superior of.
                ("Pedidos e plantios", "pedido.PedidoActivity", new[] { "tap ovTXT_ParceiroAtendimento" }, "0 Produtor Relatorios", new[] { "back", "back", "dialog Não" }),
                // The list fills when a date is chosen.
                ("Formulador", "formulador.ConsultaFormuladorActivity", new[] { "tap ovTXT_Data", "dialog OK" }, "Produtor Relatorios | FORM-REL-1 | COD-REL-1", new[] { "back" }),
                ("Cotações", "cotacao.CotacaoConsultaActivity", nada, "0 Produtor Relatorios", new[] { "back" }),
                // A new billing location with a product is saved and listed beside the seeded one.
                ("Frequência de atividades", "frequenciadeatividades.ConsultaFrequenciaDeAtividadesActivity", new[] { "tap ovTXT_Parceiro", "pick LV_Itens 0", "menu action_novo", "wait 1000",
                    "tap ovTXT_LocalDeFaturamento", "wait 500", "pick LV_Itens 0", "tap ovBT_Acao_Adicionar_Produto", "wait 1000", "tap ovTXT_Produto", "wait 500", "pick LV_Itens 0",
                    "type ovTXT_Quantidade 5", "type ovTXT_DiasParaRecorrencia 30", "menu menu_save", "wait 1000", "menu action_salvar", "wait 1000" },
                    "ovLV_Listagem (2 rows)\n      0 Fazenda Relatorios | Atividade Relatorios (Visita) | 30", new[] { "back" }),
                ("Pedido de venda", "pedidovendaporprofissional.PedidoVendaPorProfissionalActivity", new[] { "tap ovBTN_Buscar" }, "0 Produtor Relatorios", new[] { "back" }),
                ("Diagnóstico", "obra.ConsultaObraActivity", nada, "0 Obra Relatorios", new[] { "back" }),
                ("Solicitações", "sincronizacao.solicitacao.ConsultaSolicitacaoActivity", nada, "0 SOL-REL-1 - Produtor Relatorios", new[] { "back" }),
                // The result replaces the filter; the first back brings the filter again.
                ("Compra e venda já cadastrada", "maquinasavenda.ConsultaMaquinasAVendaActivity", new[] { "tap BTN_Consultar" }, "0 Trator Relatorios", new[] { "back", "back" }),
                ("Preços e vendas", "pvpedido.ConsultaPVPedidoPrincipalActivity", nada, "PV-REL-1 | Produtor Relatorios", new[] { "back" }),
                ("Serviços obrigatórios", "servicoatendimento.ConsultaServicosObrigatoriosActivity", new[] { "tap ovBTN_Consultar" }, "0 Produtor Relatorios | Cliente Relatorios", new[] { "back", "back" }),
            };

            // The sync login brings the seeded records; what the sync cannot deliver is written
            // into the synced database, and a second start (straight to the menu) opens each entry.
            var dados = StartTests.NovaPasta();
            var login = await StartTests.ExecutarComServidor(Semente(), dados, StartTests.LoginSincronizacao(StartTests.Usuario, StartTests.Senha).Append("screen").ToArray());
            Assert.Contains(Menu, login);
            Gravar(dados);

            var comandos = entradas.SelectMany(e => new[] { "tap \"" + e.item + "\"" }.Concat(e.entra).Append("screen").Concat(e.sai).Append("screen")).ToArray();
            var saida = StartTests.Executar(dados, comandos).Replace("\r", "");

            // One screen print after the entry and one after leaving it, in the order typed.
            var telas = saida.Split("\nactivity: ").Skip(1).Select(t => "activity: " + t).ToArray();
            Assert.True(telas.Length == 2 * entradas.Length, saida);
            for (int i = 0; i < entradas.Length; i++)
            {
                var (item, abre, _, mostra, _) = entradas[i];
                var aberta = telas[2 * i];
                var depois = telas[2 * i + 1];
                if (abre.StartsWith("CRM_Arquivos/"))
                    Assert.Contains("sent to another app: Intent { act=android.intent.action.VIEW dat=file://" + dados + "/files/" + abre, aberta);
                else
                    Assert.True(aberta.StartsWith("activity: com.pelnedex.crm.activities." + abre), item + ":\n" + aberta);
                if (mostra != null)
                    Assert.True(aberta.Contains(mostra), item + ":\n" + aberta);
                Assert.DoesNotContain("Não foi possivel concluir a operação", aberta);
                Assert.True(depois.StartsWith(Menu), item + ":\n" + depois);
            }
            Assert.NotEmpty(System.IO.Directory.GetFiles(System.IO.Path.Combine(dados, "files", "CRM_Arquivos"), "CARGAENTREGUE_*.pdf"));
            Assert.Contains("Campo inválido: Data de Início.", saida);
            Assert.DoesNotContain("error:", saida);
            System.IO.Directory.Delete(dados, true);
        }

        /// <summary>
        /// What the sync does not deliver (tables with no CRM.Entidades entity), for the seeded
        /// producer: a commission payment, the funnel and its stage the seeded opportunity is on,
        /// a barter simulation on the seeded campaign, a work of a work type, and the required
        /// visits of the seeded service.
        /// </summary>
        static void Gravar(string dados)
        {
            var hoje = DateTime.Today.ToString("yyyy-MM-dd");
            StartTests.Gravar(dados, "INSERT INTO HISTORICOPAGAMENTOSDECOMISSAO (IDHISTORICOPAGAMENTOSDECOMISSAO, IDPARCEIRO, DESCRICAOPAGAMENTO, DATAPAGAMENTOCOMISSAO, VALORPAGO) VALUES (@p0, @p1, @p2, @p3, @p4)",
                100, 100, "Adiantamento", hoje + " 00:00:00", 321.5);
            StartTests.Gravar(dados, "INSERT INTO OPORTUNIDADE_FUNIL (IDOPORTUNIDADE_FUNIL, NOME, ATIVO) VALUES (@p0, @p1, @p2)", 100, "Funil Relatorios", 1);
            StartTests.Gravar(dados, "INSERT INTO OPORTUNIDADE_FUNIL_ETAPA (IDOPORTUNIDADE_FUNIL_ETAPA, IDOPORTUNIDADE_FUNIL, NOME, ORDEM) VALUES (@p0, @p1, @p2, @p3)", 100, 100, "Prospeccao", 1);
            StartTests.Gravar(dados, "INSERT INTO SIMULACAOTROCA (IDSIMULACAOTROCA, IDCAMPANHATROCA, IDPARCEIRO, IDLOCAL, DATACADASTRO, CODIGOBARTER) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                100, 100, 100, 100, hoje + " 09:00:00", "BARTER-REL-1");
            StartTests.Gravar(dados, "INSERT INTO TIPODEOBRA (IDTIPODEOBRA, DESCRICAO, ATIVO) VALUES (@p0, @p1, @p2)", 100, "Reforma", 1);
            StartTests.Gravar(dados, "INSERT INTO OBRA (IDOBRA, DESCRICAO, DATAINICIO, IDPARCEIRO, IDTIPODEOBRA, IDGRUPOEMPRESARIAL, IDUSUARIO) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                100, "Obra Relatorios", hoje + " 00:00:00", 100, 100, 1, 7);
            StartTests.Gravar(dados, "INSERT INTO SERVICOVISITASOBRIGATORIAS (IDSERVICOVISITASOBRIGATORIAS, IDSERVICO, NUMERODEVISITAS, DATAINICIOVIGENCIA) VALUES (@p0, @p1, @p2, @p3)",
                100, 100, 3, "2000-01-01 00:00:00");
        }

        /// <summary>
        /// The shared seed with the user in force as a technician of its branch (the branch's
        /// places are its portfolio), the livestock SOLMERA configurator the menu titles its entry
        /// with, a producer founded on today's day and month with its farm in the branch (the user
        /// its superior), its open title due today and a sales order of today the user registered
        /// for it, and the records each other entry lists (below).
        /// </summary>
        static string Semente()
        {
            var semente = JObject.Parse(StartTests.Semente());
            var registros = (JObject)semente["registros"];
            var hoje = DateTime.Today.ToString("yyyy-MM-dd");
            registros["Usuario"][0]["Datainiciovigenciatecnico"] = "2000-01-01";
            registros["Usuario"][0]["Datainiciovigenciavendedor"] = "2000-01-01";
            registros["UsuarioFilial"][0]["Enviausuarios"] = "1";
            var novos = new JObject
            {
                ["ConfiguradorSOLMERAPecuaria"] = new JArray(new JObject { ["IDConfiguradorSOLMERAPecuaria"] = 1, ["IDGrupoEmpresarial"] = 1, ["NomenclaturaSOLMERAPecuaria"] = "SOLMERA Pecuária" }),
                ["Parceiro"] = new JArray(new JObject
                {
                    ["IDParceiro"] = 100, ["nome"] = "Produtor Relatorios", ["ativo"] = 1, ["IDGrupoEmpresarial"] = 1, ["idLocalPadrao"] = 100,
                    ["Eliminado"] = false, ["Anonimizado"] = 0, ["idParceiroSuperior"] = registros["Usuario"][0]["IDUsuario"]
                }),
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
            // For the other entries: the user linked to the producer (commissions), its opportunity
            // on the funnel stage the test writes, the visit type the multi-selection orders need, a
            // visit of today (its start hour not after the clock's) with a quotation, a sales order
            // and a saved multi-selection order at the user's branch, a machine for sale, a service
            // required of the producer's partner type, the barter campaign, the activity frequency
            // of its farm, a formulation of today, a crop, a request the user made for the producer, and a
            // product the user (a seller too) may sell on a price table with a payment term at its
            // branch. The multi-selection's classes come without a level (TEMP_CLASSEDEPRODUTO
            // holds only id and description), so its group level is 0.
            var outros = JObject.Parse((@"{
                'Usuarioparceiro': [ { 'IDUsuarioparceiro': 100, 'IDUsuario': 7, 'IDParceiro': 100, 'DataInicioVigencia': '2000-01-01T00:00:00' } ],
                'Oportunidade': [ { 'IDOportunidade': 100, 'IDOportunidade_Funil_Etapa': 100, 'IDParceiro': 100, 'IDUsuario': 7, 'IDLocal': 100, 'Descricao': 'Oportunidade Relatorios', 'Situacao': 0, 'DataHora': 'HOJET08:00:00' } ],
                'TipoDeAtendimento': [ { 'IDTipoDeAtendimento': 100, 'Descricao': 'Visita Relatorios', 'Ativo': true, 'IDGrupoEmpresarial': 1 } ],
                'Configuracao': [ { 'IDConfiguracao': 100, 'Chave': 'PARAM_IDATENDIMENTO_PEDIDOMULTISELECAO', 'Valor': '100' },
                                  { 'IDConfiguracao': 101, 'Chave': 'PARAM_NIVEL_MAQUINA_GRUPO', 'Valor': '1' },
                                  { 'IDConfiguracao': 102, 'Chave': 'NIVEL_SELETORDEGRUPO', 'Valor': '0' } ],
                'Atendimento': [ { 'IDAtendimento': 100, 'DataInicio': 'HOJET00:00:00', 'horaInicio': '00:00', 'Datacadastro': 'HOJET00:00:00', 'IDFilial': 1, 'IDParceiro': 100, 'idUsuario': 7, 'IDLocal': 100, 'IDTipoDeAtendimento': 100 } ],
                'Cotacao': [ { 'IDCotacao': 100, 'IDAtendimento': 100, 'DataCadastro': 'HOJET09:00:00', 'DataValidadeCotacao': 'HOJET00:00:00', 'IDStatusCotacao': 1 } ],
                'CotacaoItem': [ { 'IDCotacaoItem': 100, 'IDCotacao': 100, 'Quantidade': 2, 'ValorTotal': 500 } ],
                'Pedidomultiselecao': [ { 'IDPedidoMultiSelecao': 100, 'IDAtendimento': 100, 'DataCadastro': 'HOJET09:00:00', 'IDUsuario': 7, 'Pedidfilial': '1', 'Idfilialentrega_itens': 1,
                                          'Pedidlocalfaturamento': 100, 'Pedidparceiroatendimento': 100 } ],
                'PedidoVenda': [ { 'IDPedidoVenda': 100, 'IDAtendimento': 100, 'Codigo': 'PED-REL-1', 'DataCadastro': 'HOJET09:00:00', 'Finalizado': true, 'Aprovado': true } ],
                'Produto': [ { 'IDProduto': 100, 'Descricao': 'Trator Relatorios', 'Codigo': 'TR-1', 'Ativo': true, 'IDGrupoEmpresarial': 1 },
                             { 'IDProduto': 101, 'Descricao': 'Soja Troca', 'Codigo': 'SJ-1', 'Ativo': true, 'IDGrupoEmpresarial': 1 },
                             { 'IDProduto': 200, 'Descricao': 'Adubo Relatorios', 'Codigo': 'AD-1', 'Ativo': true, 'IDGrupoEmpresarial': 1, 'IDUnidadeDeMedidaVenda': 200, 'IDUnidadeDeMedida': 200 } ],
                'ProdutoClasse': [ { 'IDProdutoClasse': 100, 'IDProduto': 100, 'IDClasseDeProduto': 100 }, { 'IDProdutoClasse': 200, 'IDProduto': 200, 'IDClasseDeProduto': 200 } ],
                'Maquina': [ { 'IDMaquina': 100, 'IDProduto': 100, 'Ano': '2015', 'DisponivelParaVenda': '1', 'Valor': 1000 } ],
                'ParceiroMaquina': [ { 'IDParceiroMaquina': 100, 'IDMaquina': 100, 'IDParceiro': 100, 'IDLocal': 100, 'DataInicioVigencia': '2000-01-01T00:00:00' } ],
                'Tipoparceiro': [ { 'IDTipoParceiro': 100, 'Descricao': 'Cliente Relatorios', 'Ativo': true, 'IDGrupoEmpresarial': 1 } ],
                'Parceirotipoparceiro': [ { 'IDParceiroTipoParceiro': 100, 'IDParceiro': 100, 'IDTipoParceiro': 100, 'DataInicioVigencia': '2000-01-01T00:00:00' } ],
                'Servico': [ { 'idservico': 100, 'Descricao': 'Visita tecnica', 'Ativo': true, 'IDGrupoEmpresarial': 1 } ],
                'Servicotipoparceiro': [ { 'IDServicotipoparceiro': 100, 'IDServico': 100, 'IDTipoParceiro': 100, 'Ativo': true } ],
                'CampanhaTroca': [ { 'IDCampanhaTroca': 100, 'Ano': 2026, 'IDProdutoTroca': 101, 'Ativo': true, 'IDGrupoEmpresarial': 1 } ],
                'FrequenciaDeAtividades': [ { 'IDFrequenciaDeAtividades': 100, 'IDParceiro': 100, 'IDFilial': 1, 'IDGrupoEmpresarial': 1 } ],
                'FrequenciaDeAtividadesDoParceiro': [ { 'IDFrequenciaDeAtividadesDoParceiro': 100, 'IDFrequenciaDeAtividades': 100, 'Atividade': 'Atividade Relatorios', 'Modulo': 'Visita', 'Diaspararecorrencia': 30 } ],
                'FrequenciaDeAtividadesLocalFaturamentoProduto': [ { 'IDFrequenciaDeAtividadesLocalFaturamentoProduto': 100, 'IDFrequenciaDeAtividades': 100, 'IDFrequenciaDeAtividadesDoParceiro': 100, 'IDLocal': 100 } ],
                'UnidadeFederativa': [ { 'idUnidadeFederativa': 100, 'Sigla': 'PR', 'descricao': 'Parana' } ],
                'Cidade': [ { 'IDCidade': 100, 'Descricao': 'Cidade Relatorios', 'IDUnidadeFederativa': 100 } ],
                'Embalagem': [ { 'IDEmbalagem': 100, 'Descricao': 'Saco 50 kg', 'Ativo': true } ],
                'LinhaProduto': [ { 'IDLinhaProduto': 100, 'Descricao': 'Linha Relatorios', 'Codigo': 'LR', 'Ativo': true } ],
                'Formulador': [ { 'IDFormulador': 100, 'IDUsuario': 7, 'IDCidade': 100, 'IDParceiro': 100, 'IDLocal': 100, 'IDEmbalagem': 100, 'IDLinhaProduto': 100, 'DataHora': 'HOJET08:00:00', 'Formulacao': 'FORM-REL-1', 'Agricola': '1', 'TipoFrete': 1 } ],
                'Formulador_Formula': [ { 'IDFormulador_Formula': 100, 'IDFormulador': 100, 'IDFilial': 1, 'Selecionada': '1', 'Codificacao': 'COD-REL-1' } ],
                'Cultura': [ { 'IDCultura': 100, 'Descricao': 'Soja', 'Ativo': true } ],
                'Areadenegocio': [ { 'idareadenegocio': 100, 'Descricao': 'Comercial', 'Ativo': true } ],
                'Tiposolicitacao': [ { 'IDTipoSolicitacao': 100, 'Descricao': 'Reclamacao', 'Ativo': true, 'IDAreaDeNegocio': 100 } ],
                'Solicitacaostatus': [ { 'IDSolicitacaoStatus': 100, 'Descricao': 'Aberta', 'IDSolicitacao': 100, 'IDStatusSolicitacao': 1 } ],
                'Solicitacao': [ { 'IDSolicitacao': 100, 'Codigo': 'SOL-REL-1', 'IDUsuario': 7, 'IDUsuarioCriador': 7, 'IDParceiro': 100, 'IDFilial': 1, 'IDTipoSolicitacao': 100,
                                   'IDAreaDeNegocio': 100, 'IDSolicitacaoStatus': 100, 'DataHoraCadastro': 'HOJET09:00:00', 'Descricao': 'Solicitacao Relatorios' } ],
                'ClasseDeProduto': [ { 'IDClasseDeProduto': 200, 'Descricao': 'Grupo Relatorios', 'Ativo': true, 'IDGrupoEmpresarial': 1 } ],
                'UnidadeDeMedida': [ { 'IDUnidadeDeMedida': 200, 'Sigla': 'SC', 'Descricao': 'Saco' } ],
                'UsuarioProduto': [ { 'IDUsuarioProduto': 200, 'IDUsuario': 7, 'IDProduto': 200, 'IDFilial': 1, 'DataInicioVigencia': '2000-01-01T00:00:00' } ],
                'CondicaoDePagamento': [ { 'IDCondicaoDePagamento': 200, 'Descricao': 'A vista', 'Ativo': true, 'DataInicioVigencia': '2000-01-01T00:00:00' } ],
                'PrazoCondicaoDePagamento': [ { 'IDPrazoCondicaoDePagamento': 200, 'IDCondicaoDePagamento': 200, 'DiasDeVencimento': 30 } ],
                'TabelaDePreco': [ { 'IDTabelaDePreco': 200, 'Descricao': 'Tabela Relatorios', 'DataInicioVigencia': '2000-01-01T00:00:00', 'IDGrupoEmpresarial': 1 } ],
                'ItemTabelaDePreco': [ { 'IDItemTabelaDePreco': 200, 'IDTabelaDePreco': 200, 'IDProduto': 200, 'Preco': 100, 'DataInicioVigencia': '2000-01-01T00:00:00' } ],
                'CondicaoTabelaPreco': [ { 'IDcondicaotabelapreco': 200, 'IDCondicaoDePagamento': 200, 'IDTabelaDePreco': 200, 'DataInicioVigencia': '2000-01-01T00:00:00' } ],
                'Condicaotabelaprecofilial': [ { 'IDCondicaotabelaprecofilial': 200, 'IDcondicaotabelapreco': 200, 'IDFilial': 1, 'DataInicioVigencia': '2000-01-01T00:00:00' } ]
            }").Replace("HOJE", hoje));
            foreach (var entidade in outros.Properties())
                novos[entidade.Name] = novos[entidade.Name] is JArray mais ? new JArray(mais.Concat(entidade.Value)) : entidade.Value;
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
