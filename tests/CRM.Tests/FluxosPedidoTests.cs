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
    /// The orders: one sync login (FluxosPedidoTests.Login) brings partners, farms, a season, two
    /// products on the sales-order and multi-selection price tables, payment terms, a branch, saved
    /// orders, a visit's saved multi-selection order and the loading-order configurator; each test
    /// starts the runner on a copy of that folder and does one order task from the main menu.
    /// </summary>
    public class FluxosPedidoTests : IClassFixture<FluxosPedidoTests.Login>, IDisposable
    {
        private readonly Login login;
        private readonly List<string> copias = new List<string>();

        public FluxosPedidoTests(Login login) { this.login = login; }

        public void Dispose() => copias.ForEach(c => Directory.Delete(c, true));

        [Fact]
        public void PedidoDeVendaComDoisItensAteOFechamentoEhSalvoEPedidoSemItensAvisa()
        {
            string[] item(int produto, int quantidade) => new[] { "tap ovBTN_AdicionarItem", "tap TXT_Produto", "pick LV_Itens " + produto, "type TXT_Quantidade " + quantidade,
                "tap TXT_Cultura", "pick LV_Itens 0", "tap TXT_Safra", "pick LV_Itens 0", "menu action_salvar" };
            var cabecalho = new[] { "tap \"Preços e vendas\"", "menu add", "tap ovTXT_AreaDeNegocio", "wait 500", "pick LV_Itens 0", "tap ovTXT_Parceiro", "pick LV_Itens 0", "tap ovTXT_TipoNegociacao", "pick LV_Itens 0" };
            var (dados, saida) = Executar(cabecalho.Concat(new[] { "tap ovTXT_CondicaoPagamento", "pick LV_Itens 0", "pick tabs 1" }).Concat(item(0, 5)).Concat(item(1, 2))
                .Concat(new[] { "screen", "pick tabs 2", "wait 1000", "screen", "type ovTXT_ValorFreteNegociado 15", "tap ovBTN_Vencimentos", "screen", "back", "pick tabs 0", "menu itm_okPVPedido", "screen" })
                // an order with no items: the app's message, and it is not saved
                .Concat(cabecalho.Skip(1)).Concat(new[] { "menu itm_okPVPedido", "screen", "back", "screen" }).ToArray());

            Assert.Contains("ListView #ovLV_PVPedidoItens (2 rows)", saida);
            Assert.Contains("#ovTXT_CondicaoPagamento \"30 dias\"", saida);
            // newest first: the seeded orders are of 09:00 today, so the new one's row depends on the hour
            Assert.Matches(@"ListView #lvPedidos \(4 rows\)(\n.*){0,3}\n\s+\d \d+ \| Produtor Pedido \| .* \| 90 \| Venda", saida);
            Assert.Contains("toast: \" não possui itens inseridos.\"", saida);
            Assert.Equal(2, Regex.Matches(saida, @"ListView #lvPedidos \(4 rows\)").Count);
            Assert.Equal(1L, Escalar(dados, "SELECT COUNT(*) FROM PVPEDIDO WHERE IDPVPEDIDO NOT IN (300, 301, 302)"));
            Assert.Equal("100|1|15|90", Texto(dados, "SELECT IDPARCEIRO || '|' || IDPVCONDICAOPAGAMENTO || '|' || CAST(FRETEVALORNEGOCIADO AS INTEGER) || '|' || CAST(VALORTOTALLIQUIDO AS INTEGER) FROM PVPEDIDO WHERE IDPVPEDIDO NOT IN (300, 301, 302)"));
            Assert.Equal("200:5,201:2", Texto(dados, "SELECT GROUP_CONCAT(IDPRODUTO || ':' || CAST(QUANTIDADE AS INTEGER)) FROM (SELECT * FROM PVPEDIDOITEM WHERE IDPVPEDIDO NOT IN (300, 301, 302) ORDER BY IDPRODUTO)"));
            // "Vencimentos" made the payment term's two instalments over the total, and they stay
            Assert.Contains("ListView #lvParcelas (2 rows)", saida);
            Assert.Equal($"1|{DateTime.Today.AddDays(30):yyyy-MM-dd}|45,2|{DateTime.Today.AddDays(60):yyyy-MM-dd}|45", Texto(dados, "SELECT GROUP_CONCAT(NUMERO || '|' || DATE(VENCIMENTO) || '|' || CAST(VALOR AS INTEGER)) FROM (SELECT * FROM PVPEDIDOPARCELA WHERE IDPVPEDIDO NOT IN (300, 301, 302) ORDER BY NUMERO)"));
            // after a restart the new order opens with its business area, negotiation type and items
            var codigo = Texto(dados, "SELECT CODIGO FROM PVPEDIDO WHERE IDPVPEDIDO NOT IN (300, 301, 302)");
            var reaberto = StartTests.Executar(dados, "tap \"Preços e vendas\"", "tap \"" + codigo + "\"", "wait 1500", "screen", "pick tabs 1", "screen").Replace("\r", "");
            Assert.Contains("#ovTXT_AreaDeNegocio \"Área Pedido\"", reaberto);
            Assert.Contains("#ovTXT_TipoNegociacao \"Venda\"", reaberto);
            Assert.Contains("ListView #ovLV_PVPedidoItens (2 rows)", reaberto);
            Assert.DoesNotContain("Object reference not set", reaberto);
        }

        [Fact]
        public void PedidoExistenteAbreComSeusItensESubstituicaoAbre()
        {
            var (_, saida) = Executar("tap \"Preços e vendas\"", "pick lvPedidos 0", "pick tabs 1", "screen", "back", "back", "tap \"Substituição de itens\"", "pick lvListagem 0", "pick tabs 1", "screen");

            Assert.Contains("0 Adubo Pedido | Quantidade: | 3.0000 | Valor unitário R$: | 10.00 | 30.00", saida);
            Assert.Contains("ListView #ovLV_PVPedidoItensSubstituicao (1 rows)\n            0 Adubo Pedido | Quantidade: | 3.000 | Valor unitário R$: | 10.00 | 30.00", saida);
            Assert.DoesNotContain("toast:", saida);
        }

        [Fact]
        public void SubstituicaoComMaisDeUmaPaginaListaCadaItemUmaVez()
        {
            // 60 orders whose item waits for substitution: the first page of 50, then the rest
            var (_, saida) = Executar(new string[0], dados =>
            {
                for (int id = 1000; id < 1059; id++)
                    StartTests.Gravar(dados, @"CREATE TEMP TABLE P AS SELECT * FROM PVPEDIDO WHERE IDPVPEDIDO = 300; UPDATE P SET IDPVPEDIDO = @p0, CODIGO = 'PV-' || @p0; INSERT INTO PVPEDIDO SELECT * FROM P;
                        CREATE TEMP TABLE I AS SELECT * FROM PVPEDIDOITEM WHERE IDPVPEDIDOITEM = 300; UPDATE I SET IDPVPEDIDOITEM = @p0, IDPVPEDIDO = @p0; INSERT INTO PVPEDIDOITEM SELECT * FROM I", id);
            }, "tap \"Substituição de itens\"", "wait 2000", "screen", "wait 2000", "screen");

            Assert.Contains("ListView #lvListagem (50 rows)", saida);
            var lista = saida.Substring(saida.LastIndexOf("ListView #lvListagem", StringComparison.Ordinal));
            Assert.StartsWith("ListView #lvListagem (60 rows)", lista);
        }

        [Fact]
        public void QuantidadeDigitadaAntesDoProdutoNaoDerrubaOItem()
        {
            // The quantity typed before the product and left: its recalculation fails
            // (no price yet), which the focus handler now catches instead of letting it escape
            var (_, saida) = Executar("tap \"Preços e vendas\"", "pick lvPedidos 0", "pick tabs 1", "tap ovBTN_AdicionarItem", "type TXT_Quantidade 5", "type TXT_PedidodeCompraItem 12", "screen");

            Assert.Contains("activity: com.pelnedex.crm.activities.pvpedido.PVPedidoItemActivity", saida);
            Assert.DoesNotContain("Não foi possivel concluir a operação", saida);
        }

        [Fact]
        public void ItemDoPedidoDaVisitaComCotaQueBloqueiaDescontosAbreComOsDescontosBloqueados()
        {
            // the visit's order open (a negotiation type, the item's units), the quota setting on
            // and a quota of the branch and price table that locks the product's discounts
            var (_, saida) = Executar(new string[0], dados => StartTests.Gravar(dados, @"UPDATE PEDIDOVENDA SET FINALIZADO = 0, IDTIPONEGOCIACAO = 200, IDUNIDADEDEMEDIDAAREA = 200;
                INSERT INTO TIPONEGOCIACAO (IDTIPONEGOCIACAO, ATIVO, DESCRICAO, IDGRUPOEMPRESARIAL, CREATED_AT, UPDATED_AT, VERSIONSYNC, SYNCED) VALUES (200, 1, 'Venda', 1, '2026-01-01', '2026-01-01', 1, 1);
                UPDATE ITEMPEDIDOVENDA SET IDUNIDADEMEDIDA = 200, IDUNIDADEMEDIDAVENDA = 200, IDUNIDADEMEDIDAAREA = 200, AREAPEDIDO = 10, NUMEROAPLICACAO = 1, VALORUNITARIOPRODUTO = 10, TOTALSEMDESCONTO = 30;
                INSERT INTO GRUPOPARAMETRO (IDGRUPOPARAMETRO, DESCRICAO) VALUES (100, 'Pedido'); INSERT INTO PARAMETRO (IDPARAMETRO, IDGRUPOPARAMETRO, NOME) VALUES (100, 100, 'PEDIDO_FINALIZAR_DIGITACAO');
                INSERT INTO PARAMETROFILIAL (IDPARAMETROFILIAL, IDPARAMETRO, IDFILIAL, VALOR) VALUES (100, 100, 1, '0');
                INSERT INTO CONFIGURACOES (IDCONFIGURACAO, CHAVE, VALOR) VALUES (103, 'PEDIDOVENDA_HABILITAR_UTILIZACAO_COTA', '1');
                INSERT INTO PEDIDOVENDACOTA (IDPEDIDOVENDACOTA, DESCRICAO) VALUES (1, 'Cota'); INSERT INTO PEDIDOVENDACOTAFILIAL (IDPEDIDOVENDACOTAFILIAL, IDPEDIDOVENDACOTA, IDFILIAL) VALUES (1, 1, 1);
                INSERT INTO PEDIDOVENDACOTATABELADEPRECO (IDPEDIDOVENDACOTATABELADEPRECO, IDPEDIDOVENDACOTA, IDTABELADEPRECO) VALUES (1, 1, 200);
                INSERT INTO PEDIDOVENDACOTAPRODUTO (IDPEDIDOVENDACOTAPRODUTO, IDPEDIDOVENDACOTA, IDPRODUTO, QUANTIDADE, QUANTIDADERESTANTE, BLOQUEIADESCONTOS) VALUES (1, 1, 200, 50, 30, 1)"),
                "tap \"Consultas\"", "pick LV_Atendimento 0", "wait 1000", "menu menu_pedido_pv", "wait 1500", "pick ovLV_PedidoVenda 0", "wait 1500",
                "menu pedidovenda_menu_produtos", "wait 1500", "pick ovLV_PedidoVendaProduto 0", "wait 2000", "screen");

            Assert.Contains("activity: com.pelnedex.crm.activities.pedidovenda.PedidoVendaProdutoActivity", saida);
            Assert.Matches("#pedidovendaproduto_ovTXT_PercentualDesconto_850_6 \"[^\"]*\" \\[disabled\\]", saida);
            Assert.Matches("#pedidovendaproduto_ovTXT_ValorDesconto_850_6 \"[^\"]*\" \\[disabled\\]", saida);
            // the quota does not lock the unit price
            Assert.Matches("#pedidovendaproduto_ovTXT_ValorLiquidoUnitario_850_6 \"[^\"]*\"\n", saida);
        }

        [Fact]
        public void CondicaoDePagamentoDoFechamentoSemTabelaDePrecoLista()
        {
            // the seeded order has no price table and no stock location
            var (_, saida) = Executar("tap \"Preços e vendas\"", "pick lvPedidos 0", "pick tabs 2", "wait 1000", "tap ovTXT_CondicaoPagamento", "wait 1000", "screen");

            Assert.DoesNotContain("Não foi possivel concluir a operação", saida);
            Assert.Matches(@"ListView #LV_Itens \(1 rows\)\n\s+0 30 dias", saida);
        }

        [Fact]
        public void AvalistaDoPedidoEhExcluidoPeloIconeDaLinha()
        {
            // The delete icon of a guarantor row deletes it
            var (dados, saida) = Executar(new string[0], dados => StartTests.Gravar(dados, "INSERT INTO PVPEDIDOAVALISTA (IDPVPEDIDOAVALISTA, IDAVALISTA, IDPVPEDIDO) VALUES (@p0, @p1, @p0)", 300, 1),
                "tap \"Preços e vendas\"", "pick lvPedidos 0", "pick tabs 2", "tap ovBTN_Avalistas", "wait 1000", "screen", "tap ovIV_Excluir@0", "dialog positive", "wait 1000", "screen");

            Assert.Contains("ListView #ovLV_Avalistas (1 rows)", saida);
            Assert.Equal(0L, Escalar(dados, "SELECT COUNT(*) FROM PVPEDIDOAVALISTA"));
        }

        [Fact]
        public void PedidoForaDaVisitaPreencheOLocalDeFaturamentoDoCliente()
        {
            // "Pedidos e plantios": a billing place picked for the customer is shown, though no
            // branch parameter says whether the delivery place follows it
            var (_, saida) = Executar("tap \"Pedidos e plantios\"", "tap ovTXT_ParceiroAtendimento", "pick LV_Itens 0", "wait 1500", "tap ovTXT_LocalDeFaturamento", "wait 500", "pick LV_Itens 0", "wait 1500", "screen");

            Assert.Matches(@"#ovTXT_LocalDeFaturamento ""Fazenda (Pedido|Dois)", saida);
            Assert.DoesNotContain("Não foi possivel concluir a operação", saida);
        }

        [Fact]
        public void GradeDoPedidoMultiSelecaoAbertaDiretoAchaOProdutoPesquisadoESalvaSeuItem()
        {
            // the branch parameters the price cell, its detail and its save read (prices by table and
            // payment term on, the rest 0), written into this copy only: with branch parameters
            // present, the other screens ask for theirs
            var (dados, saida) = Executar(new string[0], dados =>
            {
                StartTests.Gravar(dados, "INSERT INTO GRUPOPARAMETRO (IDGRUPOPARAMETRO, DESCRICAO) VALUES (@p0, @p1)", 900, "Pedido");
                var nomes = ("HABILITAR_PRECOS_POR_TABELA_E_CONDICAO_PEDIDO_MULTI_SELECAO EXIBIR_CAMPO_PERCENTUALDESCONTOADICIONAL_ITEMPEDIDO EXIBIR_CAMPO_PERCENTUALDESCONTOALCADA_ITEMPEDIDO EXIBIR_CAMPO_PERCENTUALDESCONTOFORNECEDOR_ITEMPEDIDO OCULTAR_CAMPO_RA_NO_CRM OCULTAR_OBSERVACAO_ITEMPEDIDO PERMITIR_ALTERACAO_DATAENTREGA_ITEMPEDIDO PERMITIR_ALTERACAO_FILIALENTREGA_ITEMPEDIDO PREV_ENTREGA_ITEM_PEDIDO RA_ITEM_PEDIDO REQUERER_RA_ITEM_PEDIDO REQUERER_SAFRA REQUERER_TIPO_DE_ORDEM_CONF REQUERER_TIPO_DE_VENDA_ITEM_PEDIDO REQUERER_TIPO_ORDEM_ITEM_PEDIDO REQUER_PREV_ENTREGA_ITEM_PEDIDO TIPO_DE_PAGAMENTO_ITEM_PEDIDO TIPO_DE_VENDA_ITEM_PEDIDO TIPO_ORDEM_ITEM_PEDIDO ACOMPANHAMENTOSAFRA_OBRIGATORIO HABILITAR_FRETE_PEDIDO_MULTI_SELECAO EXIBIR_CODIGO_DESCRICAO_PRODUTO").Split(' ');
                for (int i = 0; i < nomes.Length; i++)
                {
                    StartTests.Gravar(dados, "INSERT INTO PARAMETRO (IDPARAMETRO, IDGRUPOPARAMETRO, NOME) VALUES (@p0, @p1, @p2)", 900 + i, 900, nomes[i]);
                    StartTests.Gravar(dados, "INSERT INTO PARAMETROFILIAL (IDPARAMETROFILIAL, IDFILIAL, IDPARAMETRO, VALOR) VALUES (@p0, @p1, @p0, @p2)", 900 + i, 1, i == 0 ? 1 : 0);
                }
            }, "tap \"Pedidos a faturar\"", "pick ovLV_MultiSelecaoSalvo 0", "type orNavegaMultiSelecaoPesquisar Adubo", "screen", "tap \"10,00\"", "wait 2000", "screen",
                "type vMTXT_Quantidade 5", "type vMTXT_Preco 10", "tap vDBTN_OK", "wait 3000", "screen");

            Assert.DoesNotContain("Nível fora do range!!", saida);
            Assert.Contains("ListView #ovLV_ItensProduto (1 rows)\n      0 Adubo Pedido", saida);
            Assert.Contains("#vDTXT_Titulo \"Adubo Pedido | A vista| Tabela Pedido\"", saida);
            // the detail's OK saves the item, within the price table's limits
            Assert.Equal("5.0|10.0", Texto(dados, "SELECT QUANTIDADE || '|' || VALORLIQUIDOUNITARIO FROM ITEMPEDIDOMULTISELECAO WHERE IDPEDIDOMULTISELECAO = 100 AND IDPRODUTO = 200"));
            // and closes the detail: the grid is back, its row with the item's quantity
            var grade = saida.Substring(saida.LastIndexOf("activity:"));
            Assert.StartsWith("activity: com.pelnedex.crm.activities.pedidomultiselecao.ConsultaMultiSelecaoActivity", grade);
            Assert.Matches(@"ListView #ovLV_Itens \(1 rows\)\n\s+0 10,00 \| 5 \|", grade);
            Assert.DoesNotContain("Object reference not set", saida);
        }

        [Fact]
        public void PrecoApagadoNoDetalheDaGradeEDescontoDepoisRecalculamESalvam()
        {
            // the grade test's branch parameters, with the authority discount shown
            var (dados, saida) = Executar(new string[0], dados =>
            {
                StartTests.Gravar(dados, "INSERT INTO GRUPOPARAMETRO (IDGRUPOPARAMETRO, DESCRICAO) VALUES (@p0, @p1)", 900, "Pedido");
                var nomes = ("HABILITAR_PRECOS_POR_TABELA_E_CONDICAO_PEDIDO_MULTI_SELECAO EXIBIR_CAMPO_PERCENTUALDESCONTOADICIONAL_ITEMPEDIDO EXIBIR_CAMPO_PERCENTUALDESCONTOALCADA_ITEMPEDIDO EXIBIR_CAMPO_PERCENTUALDESCONTOFORNECEDOR_ITEMPEDIDO OCULTAR_CAMPO_RA_NO_CRM OCULTAR_OBSERVACAO_ITEMPEDIDO PERMITIR_ALTERACAO_DATAENTREGA_ITEMPEDIDO PERMITIR_ALTERACAO_FILIALENTREGA_ITEMPEDIDO PREV_ENTREGA_ITEM_PEDIDO RA_ITEM_PEDIDO REQUERER_RA_ITEM_PEDIDO REQUERER_SAFRA REQUERER_TIPO_DE_ORDEM_CONF REQUERER_TIPO_DE_VENDA_ITEM_PEDIDO REQUERER_TIPO_ORDEM_ITEM_PEDIDO REQUER_PREV_ENTREGA_ITEM_PEDIDO TIPO_DE_PAGAMENTO_ITEM_PEDIDO TIPO_DE_VENDA_ITEM_PEDIDO TIPO_ORDEM_ITEM_PEDIDO ACOMPANHAMENTOSAFRA_OBRIGATORIO HABILITAR_FRETE_PEDIDO_MULTI_SELECAO EXIBIR_CODIGO_DESCRICAO_PRODUTO").Split(' ');
                for (int i = 0; i < nomes.Length; i++)
                {
                    StartTests.Gravar(dados, "INSERT INTO PARAMETRO (IDPARAMETRO, IDGRUPOPARAMETRO, NOME) VALUES (@p0, @p1, @p2)", 900 + i, 900, nomes[i]);
                    StartTests.Gravar(dados, "INSERT INTO PARAMETROFILIAL (IDPARAMETROFILIAL, IDFILIAL, IDPARAMETRO, VALOR) VALUES (@p0, @p1, @p0, @p2)", 900 + i, 1, i == 0 || i == 2 ? 1 : 0);
                }
            }, "tap \"Pedidos a faturar\"", "pick ovLV_MultiSelecaoSalvo 0", "type orNavegaMultiSelecaoPesquisar Adubo", "tap \"10,00\"", "wait 2000",
                "type vMTXT_Quantidade 5", "type vMTXT_Preco ", "tap vMTXT_Quantidade", "wait 500", "type vMTXT_PercentualDescontoAlcada 5", "tap vMTXT_Quantidade", "wait 500", "screen", "tap vDBTN_OK", "wait 3000", "screen");

            // the emptied price counts as 0 and the 5 % discount is taken off the table price (10 x 0.95 x 5);
            // the net price written back to the field is read as such by the save
            Assert.Contains("#vDTXT_ValorTotal \"Valor total (R$): 47,50\"", saida);
            Assert.Equal("5.0|9.5", Texto(dados, "SELECT QUANTIDADE || '|' || VALORLIQUIDOUNITARIO FROM ITEMPEDIDOMULTISELECAO WHERE IDPEDIDOMULTISELECAO = 100 AND IDPRODUTO = 200"));
            Assert.DoesNotContain("error:", saida);
        }

        [Fact]
        public void PedidoMultiSelecaoComItemListaComSeuValor()
        {
            // an item on the seeded saved order (a device table): "Pedidos a faturar" and the visit's saved orders
            var (_, saida) = Executar(new string[0], dados => StartTests.Gravar(dados, "INSERT INTO ITEMPEDIDOMULTISELECAO (IDITEMPEDIDOMULTISELECAO, IDPEDIDOMULTISELECAO, IDPRODUTO, QUANTIDADE, VALORLIQUIDOUNITARIO, VALORDESCONTO) VALUES (@p0, @p0, @p1, 5, 10, 1)", 100, 200),
                "tap \"Pedidos a faturar\"", "wait 1000", "screen", "back", "tap \"Consultas\"", "pick LV_Atendimento 0", "wait 1000", "menu menu_pedido_multiselecao", "wait 1000", "screen");

            Assert.Equal(2, Regex.Matches(saida, @"ListView #ovLV_MultiSelecaoSalvo \(1 rows\)\n\s+0 .*R\$45,00").Count);
        }

        [Fact]
        public void PedidoMultiSelecaoSalvoListaSeuTipoDeNegociacao()
        {
            var (_, saida) = Executar(new string[0], dados => StartTests.Gravar(dados, "INSERT INTO TIPONEGOCIACAO (IDTIPONEGOCIACAO, DESCRICAO) VALUES (@p0, @p1); UPDATE PEDIDOMULTISELECAO SET PEDIDTIPONEGOCIACAO = @p0", 100, "Troca Safra"),
                "tap \"Pedidos a faturar\"", "wait 1000", "screen");

            Assert.Matches(@"ListView #ovLV_MultiSelecaoSalvo \(1 rows\)\n\s+0 .*Troca Safra", saida);
        }

        [Fact]
        public void PdfDoPedidoDeVendaTrazOPrecoUnitario()
        {
            var (dados, saida) = Executar("tap \"Pedido de venda\"", "tap ovBTN_Buscar", "longtap ovLV_Pedidos 0", "screen");

            Assert.Contains("sent to another app", saida);
            Assert.Contains("(Adubo Pedido)", TextoPdf(Path.Combine(dados, "files", "CRM_Arquivos", "PedidoVenda_PED-1.pdf")));
            Assert.Contains("(R$10,000)", TextoPdf(Path.Combine(dados, "files", "CRM_Arquivos", "PedidoVenda_PED-1.pdf")));
        }

        [Fact]
        public void DuasPropriedadesSalvasListamENomeVazioEhPedido()
        {
            var (_, saida) = Executar("tap \"Cadastro de propriedades\"", "tap ovTXT_Produtor", "pick LV_Itens 0", "menu action_add", "type TXT_Propriedade ", "type TXT_AreaProdutor 100", "type TXT_AreaTotal 120",
                "menu action_save", "screen", "type TXT_Propriedade Fazenda Nova", "menu action_save", "menu action_add", "type TXT_Propriedade Fazenda Outra", "type TXT_AreaProdutor 50",
                "type TXT_AreaTotal 60", "menu action_save", "screen");

            Assert.Contains("#TXT_Propriedade error=\"Campo obrigatório\"", saida);
            Assert.Contains("ListView #ovLV_Propriedade (2 rows)\n      0 FAZENDA NOVA | Cascavel - PR | 120,00 SC\n      1 FAZENDA OUTRA | Cascavel - PR | 60,00 SC", saida);
        }

        [Fact]
        public void CroquiDeAreaSalvaComSeusPontosELista()
        {
            var (dados, saida) = Executar(new[] { "--location", "-23.5,-46.6,760" }, null, "tap \"Croquis\"", "tap ovRB_Area", "menu mXNovo", "type Croqui_ovTXT_Descricao Area teste",
                "tap Croqui_ovBTN_ColetaPonto", "wait 2500", "tap Croqui_ovBTN_ColetaPonto", "wait 2500", "tap Croqui_ovBTN_ColetaPonto", "wait 500", "menu PontoColeta_menu_salvar", "screen",
                // an access sketch: "Acesso" unticks "Área" (one group) and lists the access sketches
                "tap ovRB_Acesso", "menu mXNovo", "type Croqui_ovTXT_Descricao Acesso teste", "tap Croqui_ovBTN_ColetaPonto", "wait 2500", "tap Croqui_ovBTN_ColetaPonto",
                "wait 500", "menu PontoColeta_menu_salvar", "screen");

            Assert.Matches(@"ListView #ovLV_Croquis \(1 rows\)\n\s+0 .* \| Area teste", saida);
            Assert.Equal(3L, Escalar(dados, "SELECT COUNT(*) FROM CROQUIAREAPONTO WHERE LATITUDE = -23.5 AND ALTITUDE = 760"));
            Assert.Matches(@"ListView #ovLV_Croquis \(1 rows\)\n\s+0 .* \| Acesso teste\n", saida.Substring(saida.LastIndexOf("activity:")));
            Assert.Equal("Acesso teste", Texto(dados, "SELECT GROUP_CONCAT(DESCRICAO) FROM CROQUIACESSO"));
            Assert.Equal("Area teste", Texto(dados, "SELECT GROUP_CONCAT(DESCRICAO) FROM CROQUIAREA"));
        }

        [Fact]
        public void OrdemDeCarregamentoComDuasLinhasEhSalvaELista()
        {
            var linha = new[] { "menu acoesradio_mnu_novo", "tap ovTXT_Pedido", "pick LV_Itens 0", "menu acao_salvar" };
            var (_, saida) = Executar(new[] { "tap \"Ordem de carregamento\"", "menu OrdemCarregamento_menu_nova_visita", "tap TXT_Parceiro", "pick LV_Itens 0", "menu menu_consultas_principal" }
                .Concat(linha).Concat(linha).Concat(new[] { "screen", "back", "menu action_salvar_ordem_carregamento", "screen" }).ToArray());

            Assert.Contains("ListView #ConsultaOrdemCarregamentoListView_LV_Listagem (2 rows)\n      0 PV-302\n      1 PV-301", saida);
            Assert.Matches(@"ListView #consulta_tipo_exportacao_lSTORDEMCARREGAMENTO \(1 rows\)\n\s+0 \d+ \| \[ND\] \| Produtor Pedido \|", saida);
        }

        [Fact]
        public void OrdemDeCarregamentoEditadaPerguntaAoVoltarESalva()
        {
            var (dados, saida) = Executar("tap \"Ordem de carregamento\"", "menu OrdemCarregamento_menu_nova_visita", "tap TXT_Parceiro", "pick LV_Itens 0", "menu menu_consultas_principal",
                "menu acoesradio_mnu_novo", "tap ovTXT_Pedido", "pick LV_Itens 0", "menu acao_salvar", "back", "type TXT_DescricaoTransportadora Transportes Sul", "back", "screen", "dialog positive");

            Assert.Contains("message: \"O registro foi alterado. Deseja salvar as alterações?\"", saida);
            Assert.Equal("Transportes Sul", Texto(dados, "SELECT GROUP_CONCAT(DESCRICAOTRANSPORTADORA) FROM ORDEMCARREGAMENTO"));
        }

        [Fact]
        public void SimulacaoDeTrocaAbreComStatusQuantidadeEValor()
        {
            var (_, saida) = Executar("tap \"Simulação de troca\"", "pick ovLV_SimulacaoTroca 0", "screen");

            Assert.Contains("#ovTXT_SimulacaoTroca_Status \"FECHADA\"", saida);
            Assert.Contains("#ovTXT_SimulacaoTroca_Quantidade \"50.000 \"", saida);
            Assert.Contains("#ovTXT_SimulacaoTroca_Valor \"1,234 \"", saida);
        }

        // ---- shared ----

        /// <summary>The runner on a copy of the logged-in folder with the commands; the copy and the output.</summary>
        private (string dados, string saida) Executar(params string[] comandos) => Executar(new string[0], null, comandos);

        /// <summary>As Executar, with the runner's options and what is written into the copy first.</summary>
        private (string dados, string saida) Executar(string[] opcoes, Action<string> antes, params string[] comandos)
        {
            var dados = StartTests.CopiaDe(login.Dados);
            copias.Add(dados);
            antes?.Invoke(dados);
            return (dados, StartTests.ExecutarComOpcoes(dados, opcoes, comandos).Replace("\r", ""));
        }

        private static long Escalar(string dados, string sql) => Convert.ToInt64(Texto(dados, sql));

        private static string Texto(string dados, string sql) => StartTests.Valor(dados, sql);

        private static string TextoPdf(string caminho) => MenuPrincipalConsultasTests.TextoDoPdf(caminho);

        /// <summary>
        /// The sync login on a folder, then the barter simulation the sync cannot bring (a device
        /// table) written into its database.
        /// </summary>
        public class Login : IAsyncLifetime
        {
            public string Dados { get; } = StartTests.NovaPasta();

            public async Task InitializeAsync()
            {
                var saida = await StartTests.ExecutarComServidor(Semente(), Dados, StartTests.LoginSincronizacao(StartTests.Usuario, StartTests.Senha).Append("screen").ToArray());
                Assert.Contains("MenuPrincipalActivity", saida);
                StartTests.Gravar(Dados, "INSERT INTO SIMULACAOTROCA (IDSIMULACAOTROCA, IDCAMPANHATROCA, IDPARCEIRO, IDLOCAL, DATACADASTRO, CODIGOBARTER, STATUS, QUANTIDADE, VALOR) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)",
                    100, 100, 100, 100, DateTime.Today.ToString("yyyy-MM-dd") + " 09:00:00", "BARTER-1", 1, 50, 1234.5);
            }

            public Task DisposeAsync()
            {
                Directory.Delete(Dados, true);
                return Task.CompletedTask;
            }

            /// <summary>
            /// Two partners with their farms and the user's portfolio; a season and crop; two
            /// products in a class the user sells, on the multi-selection price table (with its
            /// payment term at the branch) and on the sales-order price table (with its payment
            /// term, currency, negotiation type and its configurator); three saved sales orders (one
            /// with an item to substitute); a visit with a saved multi-selection order and its
            /// settings (visit type, group level 5: the class the product is linked to); an order
            /// with its PDF data; a barter campaign; the loading-order configurator.
            /// </summary>
            private static string Semente()
            {
                var registros = JObject.Parse((@"{
                'Parceiro': [{'IDParceiro': 100, 'nome': 'Produtor Pedido', 'ativo': 1, 'IDGrupoEmpresarial': 1, 'idLocalPadrao': 100, 'Eliminado': false, 'Anonimizado': 0, 'idParceiroSuperior': 7, 'Codigo': 100}, {'IDParceiro': 101, 'nome': 'Produtor Dois', 'ativo': 1, 'IDGrupoEmpresarial': 1, 'idLocalPadrao': 101, 'Eliminado': false, 'Anonimizado': 0, 'idParceiroSuperior': 7, 'Codigo': 101}],
                'Local': [{'IDLocal': 100, 'Descricao': 'Fazenda Pedido', 'Ativo': true, 'Eliminado': false, 'IDParceiro': 100, 'IDFilial': 1, 'FaturamentoEntrega': true, 'Codigo': 100, 'IDCidade': 100}, {'IDLocal': 101, 'Descricao': 'Fazenda Dois', 'Ativo': true, 'Eliminado': false, 'IDParceiro': 101, 'IDFilial': 1, 'FaturamentoEntrega': true, 'Codigo': 101, 'IDCidade': 100}],
                'Usuarioempresa': [{'IDUsuarioempresa': 100, 'IDParceiro': 1, 'IDUsuario': 7}],
                'Usuarioparceiro': [{'IDUsuarioparceiro': 100, 'IDUsuario': 7, 'IDParceiro': 100, 'DataInicioVigencia': '2000-01-01T00:00:00'}, {'IDUsuarioparceiro': 101, 'IDUsuario': 7, 'IDParceiro': 101, 'DataInicioVigencia': '2000-01-01T00:00:00'}],
                'Propriedade': [{'IDPropriedade': 100, 'descricao': 'Propriedade Pedido', 'idunidadedemedida': 200, 'IDCidade': 100}],
                'Vinculoimobiliario': [{'IDVinculoImobiliario': 100, 'idpropriedade': 100, 'idlocal': 100}],
                'Safra': [{'IDSafra': 100, 'Descricao': 'Safra 2026', 'IDCultura': 100, 'Ativo': true, 'IDGrupoEmpresarial': 1}],
                'Cultura': [{'IDCultura': 100, 'Descricao': 'Soja', 'Ativo': true}],
                'UnidadeFederativa': [{'idUnidadeFederativa': 100, 'Sigla': 'PR', 'descricao': 'Parana'}],
                'Cidade': [{'IDCidade': 100, 'Descricao': 'Cascavel', 'IDUnidadeFederativa': 100}],
                'UnidadeDeMedida': [{'IDUnidadeDeMedida': 200, 'Sigla': 'SC', 'Descricao': 'Saco'}],
                'ClasseDeProduto': [{'IDClasseDeProduto': 200, 'Descricao': 'Grupo Pedido', 'Ativo': true, 'IDGrupoEmpresarial': 1}],
                'Produto': [{'IDProduto': 200, 'Descricao': 'Adubo Pedido', 'Codigo': 'AD-1', 'Ativo': true, 'IDGrupoEmpresarial': 1, 'IDUnidadeDeMedidaVenda': 200, 'IDUnidadeDeMedida': 200}, {'IDProduto': 201, 'Descricao': 'Semente Pedido', 'Codigo': 'SM-1', 'Ativo': true, 'IDGrupoEmpresarial': 1, 'IDUnidadeDeMedidaVenda': 200, 'IDUnidadeDeMedida': 200}],
                'ProdutoClasse': [{'IDProdutoClasse': 200, 'IDProduto': 200, 'IDClasseDeProduto': 200}, {'IDProdutoClasse': 201, 'IDProduto': 201, 'IDClasseDeProduto': 200}],
                'UsuarioProduto': [{'IDUsuarioProduto': 200, 'IDUsuario': 7, 'IDProduto': 200, 'IDFilial': 1, 'DataInicioVigencia': '2000-01-01T00:00:00'}, {'IDUsuarioProduto': 201, 'IDUsuario': 7, 'IDProduto': 201, 'IDFilial': 1, 'DataInicioVigencia': '2000-01-01T00:00:00'}],
                'CondicaoDePagamento': [{'IDCondicaoDePagamento': 200, 'Descricao': 'A vista', 'Ativo': true, 'DataInicioVigencia': '2000-01-01T00:00:00'}],
                'PrazoCondicaoDePagamento': [{'IDPrazoCondicaoDePagamento': 200, 'IDCondicaoDePagamento': 200, 'DiasDeVencimento': 30}],
                'TabelaDePreco': [{'IDTabelaDePreco': 200, 'Descricao': 'Tabela Pedido', 'DataInicioVigencia': '2000-01-01T00:00:00', 'IDGrupoEmpresarial': 1}],
                'ItemTabelaDePreco': [{'IDItemTabelaDePreco': 200, 'IDTabelaDePreco': 200, 'IDProduto': 200, 'Preco': 10, 'PrecoMinimo': 5, 'PrecoMaximo': 50, 'DataInicioVigencia': '2000-01-01T00:00:00'}, {'IDItemTabelaDePreco': 201, 'IDTabelaDePreco': 200, 'IDProduto': 201, 'Preco': 20, 'PrecoMinimo': 5, 'PrecoMaximo': 50, 'DataInicioVigencia': '2000-01-01T00:00:00'}],
                'CondicaoTabelaPreco': [{'IDcondicaotabelapreco': 200, 'IDCondicaoDePagamento': 200, 'IDTabelaDePreco': 200, 'DataInicioVigencia': '2000-01-01T00:00:00'}],
                'Condicaotabelaprecofilial': [{'IDCondicaotabelaprecofilial': 200, 'IDcondicaotabelapreco': 200, 'IDFilial': 1, 'DataInicioVigencia': '2000-01-01T00:00:00'}],
                'PVMoeda': [{'IDPVMoeda': 1, 'Ativo': true, 'Codigo': 1, 'DataHoraCadastro': '2020-01-01T00:00:00', 'Descricao': 'Real', 'Simbolo': 'R$', 'SimboloDecimal': ',', 'SimboloAgrupamento': '.'}],
                'PVTipoDeNegociacao': [{'IDPVTipoDeNegociacao': 1, 'Ativo': true, 'Codigo': '1', 'DataHoraCadastro': '2020-01-01T00:00:00', 'Descricao': 'Venda', 'IDGrupoEmpresarial': 1}],
                'PVConfiguradorTipoNegociacao': [{'IDPVConfiguradorTipoNegociacao': 1, 'IDPVMoeda': 1, 'IDGrupoEmpresarial': 1, 'ExibirValores': true, 'UtilizaFreteTipo': 3, 'ExibirDadosCobrancaVctoFechamento': 2, 'ExibirValorFrete': true, 'VencimentoAPartirDoPedido': 3, 'EditarValorCalculado': 1, 'FreteTipo': 0}],
                'PVCondicaoPagamento': [{'IDPVCondicaoPagamento': 1, 'Descricao': '30 dias', 'DataHoraInicioVigencia': '2020-01-01T00:00:00', 'IDGrupoEmpresarial': 1}],
                'PVCondicaoPagamentoParcela': [{'IDPVCondicaoPagamentoParcela': 1, 'IDPVCondicaoPagamento': 1, 'Parcela': 1, 'DiasVencimento': 30, 'DataHoraInicioVigencia': '2020-01-01T00:00:00'}, {'IDPVCondicaoPagamentoParcela': 2, 'IDPVCondicaoPagamento': 1, 'Parcela': 2, 'DiasVencimento': 60, 'DataHoraInicioVigencia': '2020-01-01T00:00:00'}],
                'PVTabelaPreco': [{'IDPVTabelaPreco': 1, 'Descricao': 'Tabela PV', 'IDPVMoeda': 1, 'IDGrupoEmpresarial': 1, 'DataHoraInicioVigencia': '2020-01-01T00:00:00', 'TabelaPrecoTroca': 0}],
                'PVTabelaPrecoCondicao': [{'IDPVTabelaPrecoCondicao': 1, 'IDPVTabelaPreco': 1, 'IDPVCondicaoPagamento': 1, 'DataHoraInicioVigencia': '2020-01-01T00:00:00'}],
                'PVTabelaPrecoItem': [{'IDPVTabelaPrecoItem': 1, 'IDPVTabelaPreco': 1, 'IDProduto': 200, 'Preco': 10, 'DataHoraInicioVigencia': '2020-01-01T00:00:00'}, {'IDPVTabelaPrecoItem': 2, 'IDPVTabelaPreco': 1, 'IDProduto': 201, 'Preco': 20, 'DataHoraInicioVigencia': '2020-01-01T00:00:00'}],
                'PVTabelaPrecoItemCondicao': [{'IDPVTabelaPrecoItemCondicao': 1, 'IDPVTabelaPrecoItem': 1, 'IDPVCondicaoPagamento': 1, 'Preco': 10}, {'IDPVTabelaPrecoItemCondicao': 2, 'IDPVTabelaPrecoItem': 2, 'IDPVCondicaoPagamento': 1, 'Preco': 20}],
                'ConfiguradorGeralDePedido': [{'IDConfiguradorGeralDePedido': 1, 'IDGrupoEmpresarial': 1, 'UtilizaPedidoAreadeNegocio': 1, 'UtilizarCentroDistribuicao': 3}],
                'Areadenegocio': [{'idareadenegocio': 100, 'Descricao': 'Área Pedido', 'Ativo': true, 'Codigo': 1}],
                'Usuarioareadenegocio': [{'IDUsuarioareadenegocio': 100, 'IDUsuario': 7, 'idareadenegocio': 100}],
                'PVPedido': [{'IDPVPedido': 300, 'IDAreadenegocio': 100, 'IDLocalFaturamento': 100, 'IDPVCondicaoPagamento': 1, 'Codigo': 'PV-300', 'DataHoraCadastro': 'HOJET09:00:00', 'DataMovimento': 'HOJET09:00:00', 'IDFilial': 1, 'IDFilialCentroDistribuicao': 1, 'IDFilialFaturamento': 1, 'IDGrupoEmpresarial': 1, 'IDPVMoeda': 1, 'IDPVTipoDeNegociacao': 1, 'IDParceiro': 100, 'IDUsuarioCadastro': 7, 'Situacao': 1, 'IDPVConfiguradorTipoNegociacao': 1, 'ValorTotalLiquido': 30}, {'IDPVPedido': 301, 'Codigo': 'PV-301', 'DataHoraCadastro': 'HOJET09:00:00', 'DataMovimento': 'HOJET09:00:00', 'IDFilial': 1, 'IDGrupoEmpresarial': 1, 'IDPVMoeda': 1, 'IDPVTipoDeNegociacao': 1, 'IDParceiro': 100, 'IDUsuarioCadastro': 7, 'Situacao': 3, 'IDPVConfiguradorTipoNegociacao': 1, 'ValorTotalLiquido': 100}, {'IDPVPedido': 302, 'Codigo': 'PV-302', 'DataHoraCadastro': 'HOJET09:00:00', 'DataMovimento': 'HOJET09:00:00', 'IDFilial': 1, 'IDGrupoEmpresarial': 1, 'IDPVMoeda': 1, 'IDPVTipoDeNegociacao': 1, 'IDParceiro': 100, 'IDUsuarioCadastro': 7, 'Situacao': 3, 'IDPVConfiguradorTipoNegociacao': 1, 'ValorTotalLiquido': 100}],
                'PVPedidoItem': [{'IDPVPedidoItem': 300, 'IDPVPedido': 300, 'IDProduto': 200, 'SituacaoERP': 0, 'IDPVPedidoItemMotivoSubstituicao': 3, 'Quantidade': 3, 'ValorUnitario': 10, 'ValorTotal': 30, 'ValorUnitarioLiquido': 10, 'ValorTotalLiquido': 30}, {'IDPVPedidoItem': 301, 'IDPVPedido': 301, 'IDProduto': 200, 'SituacaoERP': 0, 'Quantidade': 10, 'ValorUnitario': 10, 'ValorTotal': 100}, {'IDPVPedidoItem': 302, 'IDPVPedido': 302, 'IDProduto': 201, 'SituacaoERP': 0, 'Quantidade': 5, 'ValorUnitario': 20, 'ValorTotal': 100}],
                'TipoDeAtendimento': [{'IDTipoDeAtendimento': 100, 'Descricao': 'Visita Pedido', 'Ativo': true, 'IDGrupoEmpresarial': 1}],
                'Configuracao': [{'IDConfiguracao': 100, 'Chave': 'PARAM_IDATENDIMENTO_PEDIDOMULTISELECAO', 'Valor': '100'}, {'IDConfiguracao': 101, 'Chave': 'AREA', 'Valor': '200'}, {'IDConfiguracao': 102, 'Chave': 'NIVEL_SELETORDEGRUPO', 'Valor': '5'}],
                'Atendimento': [{'IDAtendimento': 100, 'DataInicio': 'HOJET00:00:00', 'horaInicio': '00:00', 'Datacadastro': 'HOJET00:00:00', 'IDFilial': 1, 'IDParceiro': 100, 'idUsuario': 7, 'IDLocal': 100, 'IDTipoDeAtendimento': 100}],
                'Pedidomultiselecao': [{'IDPedidoMultiSelecao': 100, 'IDAtendimento': 100, 'DataCadastro': 'HOJET09:00:00', 'IDUsuario': 7, 'Pedidfilial': '1', 'Idfilialentrega_itens': 1, 'Pedidlocalfaturamento': 100, 'Pedidparceiroatendimento': 100}],
                'PedidoVenda': [{'IDPedidoVenda': 100, 'IDAtendimento': 100, 'Codigo': 'PED-1', 'DataCadastro': 'HOJET09:00:00', 'Finalizado': true, 'Aprovado': true, 'IDSafra': 100, 'IDTabelaDePreco': 200, 'IDCondicaoDePagamento': 200, 'IDLocalFaturamento': 100}],
                'ItemPedidoVenda': [{'IDItemPedidoVenda': 100, 'IDPedidoVenda': 100, 'IDProduto': 200, 'Quantidade': 3, 'ValorUnitario': 10, 'ValorTotal': 30}],
                'CampanhaTroca': [{'IDCampanhaTroca': 100, 'Ano': 2026, 'IDProdutoTroca': 201, 'Ativo': true, 'IDGrupoEmpresarial': 1}],
                'ConfOrdemCarregamento': [{'IDConfOrdemCarregamento': 1, 'UsarLocaldeEntregadoPedido': 0}]
                }").Replace("HOJE", DateTime.Today.ToString("yyyy-MM-dd")));
                var semente = JObject.Parse(StartTests.Semente(registros.ToString()));
                semente["registros"]["Usuario"][0]["Datainiciovigenciatecnico"] = "2000-01-01T00:00:00";
                semente["registros"]["Usuario"][0]["Datainiciovigenciavendedor"] = "2000-01-01T00:00:00";
                semente["registros"]["UsuarioFilial"][0]["Enviausuarios"] = "1";
                semente["registros"]["Local"][0]["IDCidade"] = 100;
                // the multi-selection item's total reads the branch place's code and, as billing
                // place, the company's default place
                semente["registros"]["Local"][0]["Codigo"] = 1;
                semente["registros"]["Parceiro"][0]["idLocalPadrao"] = 1;
                return semente.ToString();
            }
        }
    }
}
