/*
 * Business rules for the line items of a sales order, all static. They validate and save items,
 * step quantities, and convert between dose and quantity. They also calculate price, discount,
 * surcharge, commission and margin, and build order-level totals and per-area costs. Most methods
 * read the current order from RegraPedidoVendaNegociacao.pedidoVenda, and the margin path needs
 * the static CampanhaBO, so both must be set before use. Pricing data flows from GetValoresAsync
 * or ReprocessarItensEVencimentos into GetComissaoEMargemAsync, which calls GetMargemECustoAsync
 * and through it CampanhaBO. Due-date price adjustments go through CalculaValorUnitario, and every
 * write goes through SalvarItemPedidoVenda, which consults AlterouRegistro to skip rows whose
 * compared fields are unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.geral;
using com.pelnedex.crm.arquitetura.regras.pedidovenda;
using com.pelnedex.crm.domain;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.pedidovenda;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.arquitetura.repository.pedidovenda;
using com.pelnedex.crm.arquitetura.repository.condicaopagamento;
using CRM_Mobile.Domain.com.pelnedex.cm.interfaces;
using com.pelnedex.crm.domain.prazocondicaodepagamento;
using com.pelnedex.crm.arquitetura.repository.prazocondicaodepagamento;
using com.pelnedex.crm.arquitetura.repository.itemtabelapreco;
using com.pelnedex.crm.arquitetura.repository.cotacaoptax;
using com.pelnedex.crm.arquitetura.repository.tabelapreco;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.produto;

namespace com.pelnedex.crm.arquitetura.regras.pedidovenda
{
    public class RegraPedidoVendaProduto
    {
        /// <summary>
        /// Campaign service used by GetMargemECustoAsync, which calls it without a null check. It
        /// must therefore be assigned before any path that reaches commission or margin runs:
        /// GetValoresAsync, GetComissaoEMargemAsync and ReprocessarItensEVencimentos.
        /// </summary>
        public static ICampanhaBO CampanhaBO { get; set; }

        /// <summary>
        /// Validates the item, persists the parent order if needed, and writes the item. It shows a
        /// message and returns false on a validation failure, a failed order save, a duplicate or a
        /// failed repository save. An unchanged item returns true without writing. Exceptions go to
        /// DCUtils.EnviaInsights, after which execution continues to the final return true, so
        /// callers also see true in that case.
        /// </summary>
        public static async Task<bool> SalvarItemPedidoVenda(ItemPedidoVenda itemPedidoVenda)
        {
            try
            {
                // Runs before anything is written, so a rejected area or discount leaves both the
                // order and the item untouched.
                if (!ValidarItemPedidoVenda(itemPedidoVenda))
                {
                    return false;
                }

                // An item cannot be stored before its order exists. The shared in-memory order
                // from RegraPedidoVendaNegociacao is saved first, and its id is copied onto the
                // item so the stored row points at it. The order saved is always that shared one,
                // not one looked up by the item's id.
                if (!PedidoVendaRepository.Instance.ExistePedidoVenda(itemPedidoVenda.idPedidoVenda))
                {
                    if (!await RegraPedidoVendaNegociacao.SalvarPedidoVenda(RegraPedidoVendaNegociacao.pedidoVenda, false, false)) { return false; };

                    itemPedidoVenda.idPedidoVenda = RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda;
                }

                // Skips the write when the stored copy matches on every field AlterouRegistro
                // compares. Returning true here lets ReprocessarItensEVencimentos call this for
                // each item without rewriting rows that did not change.
                if (!await AlterouRegistro(itemPedidoVenda))
                {
                    return true;
                }

                // Checked only after AlterouRegistro, so an unchanged item never reaches this
                // test. The repository decides what counts as a match for the given order, item
                // and product ids.
                if (ItemPedidoVendaRepository.Instance.ExisteItemPedidoVenda(itemPedidoVenda.idPedidoVenda, itemPedidoVenda.idItemPedidoVenda, itemPedidoVenda.idProduto))
                {
                    DCUtils.MostraMensagem("TRDZ_MSG_Validacao_ProdutoJaCadastrado", DCMessagePosition.CENTER);
                    return false;
                }

                // Surcharge over the list price is derived only when both prices are positive.
                // Example: valorUnitario 12, valorUnitarioProduto 10 and quantidade 5 give
                // ValorAcrescimo (12 - 10) * 5 = 10 and PercentualAcrescimo (12 / 10 - 1) * 100 =
                // 20.
                if (itemPedidoVenda.valorUnitario > 0 && itemPedidoVenda.valorUnitarioProduto > 0)
                {
                    itemPedidoVenda.ValorAcrescimo = (itemPedidoVenda.valorUnitario - itemPedidoVenda.valorUnitarioProduto) * itemPedidoVenda.quantidade;
                    itemPedidoVenda.PercentualAcrescimo = itemPedidoVenda.valorUnitarioProduto == 0 ? 0 : ((itemPedidoVenda.valorUnitario / itemPedidoVenda.valorUnitarioProduto) - 1) * 100;
                    // A price below list is not a surcharge: 8 against 10 with quantity 5 would
                    // give -10, so both surcharge fields are set to zero instead.
                    if (itemPedidoVenda.ValorAcrescimo < 0)
                    {
                        itemPedidoVenda.ValorAcrescimo = 0;
                        itemPedidoVenda.PercentualAcrescimo = 0;
                    }
                }

                if (!ItemPedidoVendaRepository.Instance.Salvar(itemPedidoVenda))
                {
                    DCUtils.MostraMensagem("TRDZ_MSG_CRM_Mensagem_SalvoComErro", DCMessagePosition.CENTER);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Only reports the exception; no message is shown to the user, and the method
                // still reaches the closing return true.
                DCUtils.EnviaInsights(ex);
            }
            return true;
        }

        /// <summary>
        /// Checks the item against the current order held in
        /// RegraPedidoVendaNegociacao.pedidoVenda, which must already be set. An item area larger
        /// than the order's area, or a discount above 100 percent, is rejected with a message;
        /// exactly 100 passes.
        /// </summary>
        private static bool ValidarItemPedidoVenda(ItemPedidoVenda itemPedidoVenda)
        {
            if (itemPedidoVenda.areaPedido > RegraPedidoVendaNegociacao.pedidoVenda.areaPedido)
            {
                DCUtils.MostraMensagem("TRDZ_MSG_Pedido_AreaDoPedidoNaoPodeSerMaiorQueArea_Negociacao", DCMessagePosition.CENTER);
                return false;
            }

            if (itemPedidoVenda.percentualDesconto > 100)
            {
                DCUtils.MostraMensagem("TRDZ_MSG_Pedido_DescontoNaoPodeSerMaiorQue100Per", DCMessagePosition.CENTER);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes one item and then rebuilds the order's due dates so installment values follow
        /// the remaining items. A null item counts as success with nothing done. removerTodos is
        /// only forwarded to the due-date rebuild.
        /// </summary>
        public static bool ExcluirItemPedidoVenda(ItemPedidoVenda itemPedidoVenda, bool removerTodos = false)
        {
            if (itemPedidoVenda == null) { return true; }

            if (!ItemPedidoVendaRepository.Instance.Excluir(itemPedidoVenda.idItemPedidoVenda))
            {
                DCUtils.MostraMensagem("TRDZ_MSG_CRM_Mensagem_ExcluirComErro", DCMessagePosition.CENTER);
                return false;
            }

            // Trade (troca) orders recompute the quantities still to deliver before rebuilding due
            // dates with the trade-specific routine; other orders use the plain rebuild.
            if (RegraPedidoVendaNegociacao.pedidoVenda.troca == true)
            {
                RegraPedidoVendaNegociacaoTroca.ReprocessarQuantidadeEntregar();
                RegraPedidoVendaVencimento.RemontarVencimentoTroca(itemPedidoVenda.idPedidoVenda, removerTodos);
            }
            else
            {
                RegraPedidoVendaVencimento.RemontarVencimento(itemPedidoVenda.idPedidoVenda, removerTodos);
            }
            return true;
        }

        /// <summary>
        /// Removes every item of the order in one repository call. Unlike ExcluirItemPedidoVenda,
        /// it does not rebuild due dates, so that is left to the caller. A null order returns true.
        /// </summary>
        public static bool ExcluirTodosItensPedidoVenda(PedidoVenda pedidoVenda)
        {
            if (pedidoVenda == null) { return true; }

            if (!ItemPedidoVendaRepository.Instance.ExcluirTodos(pedidoVenda.idPedidoVenda))
            {
                DCUtils.MostraMensagem("TRDZ_MSG_CRM_Mensagem_ExcluirComErro", DCMessagePosition.CENTER);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Lowers the quantity by one sales fraction of the product. Example: quantidade 10 with
        /// quantidadeFracao 2.5 returns 7.5. A missing product, or a product whose fraction is null
        /// or zero, shows a message and returns the quantity unchanged, with null returned as 0.
        /// </summary>
        public static decimal MenosQuantidade(Produto produto, decimal? quantidade)
        {
            if (produto == null)
            {
                DCUtils.MostraMensagem("TRDZ_MSG_Pedido_SelecioneUmProduto", DCMessagePosition.CENTER);
                return quantidade ?? 0;
            }

            if ((produto.quantidadeFracao ?? 0) == 0)
            {
                DCUtils.MostraMensagem("TRDZ_MSG_Pedido_ProdutoSelecionadoNaoPossuiQuantidadeFracao", DCMessagePosition.CENTER);
                return quantidade ?? 0;
            }

            // A quantity already at zero or null is returned as 0 without subtracting.
            if ((quantidade ?? 0) == 0)
            {
                return quantidade ?? 0;
            }

            quantidade = quantidade - produto.quantidadeFracao.Value;
            return quantidade ?? 0;
        }

        /// <summary>
        /// Raises the quantity by one sales fraction, under the same product and fraction checks as
        /// MenosQuantidade. Example: 7.5 with quantidadeFracao 2.5 returns 10.
        /// </summary>
        public static decimal MaisQuantidade(Produto produto, decimal? quantidade)
        {
            if (produto == null)
            {
                DCUtils.MostraMensagem("TRDZ_MSG_Pedido_SelecioneUmProduto", DCMessagePosition.CENTER);
                return quantidade ?? 0;
            }

            if ((produto.quantidadeFracao ?? 0) == 0)
            {
                DCUtils.MostraMensagem("TRDZ_MSG_Pedido_ProdutoSelecionadoNaoPossuiQuantidadeFracao", DCMessagePosition.CENTER);
                return quantidade ?? 0;
            }

            quantidade = quantidade + produto.quantidadeFracao.Value;
            return quantidade ?? 0;
        }

        /// <summary>
        /// Formats a quantity for display. It uses 0 decimals when IsInt holds for the fraction,
        /// and 2 decimals otherwise or when the fraction is null; a null quantity is shown as 0.
        /// Example: with fraction 5 the quantity shows without decimals, with fraction 2.5 it shows
        /// two decimals.
        /// </summary>
        public static string AjustaUnidadeMedidaQuantidade(decimal? quantidade, decimal? quantFracao)
        {
            if (!quantFracao.HasValue)
            {
                return quantidade.GetValueOrDefault().ToNumero(2, false, false, false);
            }
            if (quantFracao.Value.IsInt())
            {
                return quantidade.GetValueOrDefault().ToNumero(0, false, false, false);
            }
            return quantidade.GetValueOrDefault().ToNumero(2, false, false, false);
        }

        /// <summary>
        /// Result of GetValoresAsync, holding every figure of one item after the edited field has
        /// been applied. comissao is a money amount taken on valorTotal, while margem and
        /// percentualDesconto are percentages.
        /// </summary>
        public class PedidoVendaValores
        {
            public decimal dose { get; set; }
            public decimal quantidade { get; set; }
            public decimal totalSemDesconto { get; set; }
            public decimal percentualDesconto { get; set; }
            public decimal valorDesconto { get; set; }
            public decimal valorTotal { get; set; }
            public decimal comissao { get; set; }
            public decimal margem { get; set; }
            public decimal valorUnitario { get; set; }
            public decimal custoUnitario { get; set; }
        }

        /// <summary>
        /// Order-level totals built by GetTotalizadorDetalhesNegociacao. For trade orders with a
        /// known net value, the gross total, discounts and margin value are divided by that net
        /// value.
        /// </summary>
        public class PedidoVendaDetalhesNegociacaoValores
        {
            public decimal totalSemDesconto { get; set; }
            public decimal totalDescontos { get; set; }
            public decimal totalFinanceiro { get; set; }
            public decimal totalComissao { get; set; }
            public decimal totalPercentualMargem { get; set; }
            public decimal totalValorMargem { get; set; }
        }

        /// <summary>
        /// Commission inputs returned by GetComissaoEMargemAsync. Here comissao is a percentage,
        /// not money; CalcularComissao turns it into an amount and multiplies by valorCotacaoPtax
        /// only when isDolar is set.
        /// </summary>
        public class ValoresComissao
        {
            public decimal comissao { get; set; }
            public decimal margem { get; set; }
            public decimal custoUnitario { get; set; }
            public decimal valorCotacaoPtax { get; set; }
            public bool isDolar { get; set; }
        }

        public class ValoresDescontoEUnitario
        {
            public decimal percentualDesconto { get; set; }
            public decimal ValorDesconto { get; set; }
            public decimal valorUnitario { get; set; }
        }

        /// <summary>
        /// Recomputes an item's figures from whichever field the user edited, named by tipo, then
        /// derives commission and margin. totalSemDesconto starts as valorTabela times the incoming
        /// quantity, and each case fills the remaining fields from it. An unrecognised tipo matches
        /// no case, so the inputs pass through and valorTotal ends as 0. The margin path reads the
        /// shared current order and needs CampanhaBO set.
        /// </summary>
        public static async Task<PedidoVendaValores> GetValoresAsync(
            PedidoVenda pedidoVenda,
            Produto produto,
            decimal valorTabela,
            decimal percentualDesconto,
            decimal valorDesconto,
            decimal dose,
            decimal areaPedidoProduto,
            decimal nAplicacao,
            decimal valorUnitario,
            decimal quantidade,
            string tipo)
        {
            PedidoVendaValores pedidoVendaValores = new PedidoVendaValores();
            // Default gross total from the incoming quantity; the cases that change quantity
            // recompute it.
            decimal totalSemDescontoLocal = valorTabela * quantidade;
            decimal valorTotalLocal = 0;
            switch (tipo)
            {
                // Quantity follows from dose, area and number of applications. Example with a
                // computed quantity of 20, valorTabela 100 and 5 percent: gross 2000, discount
                // 100, total 1900, and unit price 1900 / 20 = 95.
                case "DoseAreaNumeroAplicacao":
                    {
                        quantidade = CalcularQuantidade(produto, dose, areaPedidoProduto, nAplicacao);
                        totalSemDescontoLocal = valorTabela * quantidade;
                        valorDesconto = totalSemDescontoLocal * (percentualDesconto / 100);
                        valorTotalLocal = totalSemDescontoLocal - valorDesconto;

                        // Dividing by a zero quantity would throw, so the incoming unit price is
                        // kept when quantity is 0. The same guard appears in the other cases.
                        if (quantidade > 0)
                        {
                            valorUnitario = ((totalSemDescontoLocal - valorDesconto) / quantidade);
                        }
                        break;
                    }
                // Unit price typed by the user. Above the table price no discount is recorded, and
                // the excess is treated as a surcharge through ehAcrescimo below. Otherwise the
                // gap becomes the discount: table 100, quantity 10 and unit 90 give total 900,
                // discount 1000 - 900 = 100, and 10 percent.
                case "ValorUnitario":
                    {
                        valorTotalLocal = quantidade * valorUnitario;
                        if (valorUnitario > valorTabela)
                        {
                            percentualDesconto = 0;
                            valorDesconto = 0;
                        }
                        else
                        {
                            valorDesconto = totalSemDescontoLocal - valorTotalLocal;
                            // With a zero gross total, the incoming percentage is kept rather than
                            // dividing by zero.
                            if (totalSemDescontoLocal > 0)
                            {
                                percentualDesconto = (valorDesconto / totalSemDescontoLocal) * 100;
                            }
                        }

                        break;
                    }
                // Percentage typed by the user: table 100, quantity 10 and 10 percent give
                // discount 100, unit price (1000 - 100) / 10 = 90, and total 900.
                case "PercentualDesconto":
                    {
                        valorDesconto = totalSemDescontoLocal * (percentualDesconto / 100);

                        if (quantidade > 0)
                        {
                            valorUnitario = ((totalSemDescontoLocal - valorDesconto) / quantidade);
                        }
                        valorTotalLocal = quantidade * valorUnitario;
                        break;
                    }
                // Discount amount typed by the user: 150 on a gross total of 1000 with quantity 10
                // gives 15 percent, unit price 85, and total 850. A discount above the gross total
                // makes the unit price and total negative; those two are clamped to 0 further
                // down.
                case "ValorDesconto":
                    {
                        if (totalSemDescontoLocal > 0)
                        {
                            percentualDesconto = (valorDesconto / totalSemDescontoLocal) * 100;
                        }

                        if (quantidade > 0)
                        {
                            valorUnitario = ((totalSemDescontoLocal - valorDesconto) / quantidade);
                        }
                        valorTotalLocal = quantidade * valorUnitario;
                        break;
                    }
                // Quantity typed by the user. Dose is back-computed with CalcularDose, which needs
                // nonzero area and applications, and the money fields follow as in the dose case.
                case "Quantidade":
                    {
                        dose = CalcularDose(produto, quantidade, areaPedidoProduto, nAplicacao);
                        totalSemDescontoLocal = valorTabela * quantidade;
                        valorDesconto = totalSemDescontoLocal * (percentualDesconto / 100);
                        valorTotalLocal = totalSemDescontoLocal - valorDesconto;

                        if (quantidade > 0)
                        {
                            valorUnitario = ((totalSemDescontoLocal - valorDesconto) / quantidade);
                        }
                        break;
                    }
            }

            pedidoVendaValores.dose = dose;
            pedidoVendaValores.quantidade = quantidade;
            pedidoVendaValores.totalSemDesconto = totalSemDescontoLocal;
            // Negative unit prices and totals are stored as 0, while the discount percentage and
            // amount are kept as computed.
            pedidoVendaValores.valorUnitario = valorUnitario < 0 ? 0 : valorUnitario;
            pedidoVendaValores.percentualDesconto = percentualDesconto;
            pedidoVendaValores.valorDesconto = valorDesconto;
            pedidoVendaValores.valorTotal = valorTotalLocal < 0 ? 0 : valorTotalLocal;
            // A unit price above the table price makes GetComissaoEMargemAsync use the surcharge
            // commission table instead of the discount table.
            var ehAcrescimo = pedidoVendaValores.valorUnitario > valorTabela;
            // Missing table or payment-condition ids are passed as -1. The commission lookup
            // receives valorTotalLocal as computed, before the clamp to zero.
            var valoresComissao = await GetComissaoEMargemAsync(
                produto.idProduto,
                produto.idProdutoSuperior,
                pedidoVenda.idTabelaDePreco ?? -1,
                pedidoVenda.idCondicaoDePagamento ?? -1,
                produto.idClasseProduto,
                produto.idItemTabelaDePreco,
                pedidoVendaValores.valorUnitario,
                valorTabela,
                pedidoVendaValores.percentualDesconto, ehAcrescimo, valorTotalLocal, quantidade);
            // The commission amount is taken on the clamped total, so a negative total yields no
            // commission.
            pedidoVendaValores.comissao = CalcularComissao(valoresComissao, pedidoVendaValores.valorTotal);
            pedidoVendaValores.margem = valoresComissao.margem;
            pedidoVendaValores.custoUnitario = valoresComissao.custoUnitario;
            return pedidoVendaValores;
        }

        /// <summary>
        /// Commission amount is the total times the commission percentage, converted with the PTAX
        /// rate for dollar price tables. Example: a total of 1000 at 2 percent gives 20; in a
        /// dollar table with rate 5 it gives 100.
        /// </summary>
        private static decimal CalcularComissao(ValoresComissao valoresComissao, decimal pedidoVendaValorTotal)
        {
            return valoresComissao.isDolar ?
                pedidoVendaValorTotal * ((valoresComissao.comissao / 100)) * valoresComissao.valorCotacaoPtax
                : pedidoVendaValorTotal * ((valoresComissao.comissao / 100));
        }

        /// <summary>
        /// Collects commission percentage, margin, unit cost and exchange data for one item. The
        /// commission percentage comes from the discount table keyed by percentualDesconto, or from
        /// the surcharge table when isAcrescimo is true. The price-table item's cost is then passed
        /// to the campaign calculation, which supplies the margin and cost actually returned. It
        /// reads the due date and registration date of RegraPedidoVendaNegociacao.pedidoVenda, so
        /// that order must be set.
        /// </summary>
        public static async Task<ValoresComissao> GetComissaoEMargemAsync(long IDProduto,
                                                                          long IDProdutoSuperior,
                                                                          long idTabelaDePreco,
                                                                          long idCondicaoDePagamento,
                                                                          long idClasseDeProduto,
                                                                          long idItemTabelaDePreco,
                                                                          decimal valorUnitario,
                                                                          decimal valorUnitarioProduto,
                                                                          decimal percentualDesconto,
                                                                          bool isAcrescimo,
                                                                          decimal ValorTotal,
                                                                          decimal Quantidade)
        {

            var dataVencimentoPedido = RegraPedidoVendaNegociacao.pedidoVenda.dataDeVencimentoPedido;
            // Looked up even when isAcrescimo is true; in that case it is replaced just below.
            var comissao = ItemPedidoVendaRepository.Instance.GetComissao(idTabelaDePreco, idCondicaoDePagamento, idClasseDeProduto, percentualDesconto);

            if (isAcrescimo)
            {
                // Surcharge percentage over the list price: 110 against 100 gives (110 / 100 - 1)
                // * 100 = 10. A zero list price yields 0 instead of dividing by zero.
                var percentualAcrescimo = valorUnitarioProduto == 0 ? 0 : ((valorUnitario / valorUnitarioProduto) - 1) * 100;
                comissao = ItemPedidoVendaRepository.Instance.GetComissaoPorAcrescimo(idTabelaDePreco, idCondicaoDePagamento, idClasseDeProduto, percentualAcrescimo);
            }
            // The price-table cost is only an input to the campaign calculation; the returned
            // custoUnitario comes from the campaign result.
            var tabelaPreco = await ItemTabelaPrecoRepository.Instance.GetItemTabelaPreco(idItemTabelaDePreco);
            decimal custoUnitario = tabelaPreco.CustoUnitario;
            var containerMargemECusto = await GetMargemECustoAsync(
                                                                    IDProduto,
                                                                    IDProdutoSuperior,
                                                                    idCondicaoDePagamento,
                                                                    idTabelaDePreco,
                                                                    custoUnitario,
                                                                    dataVencimentoPedido,
                                                                    valorUnitario,
                                                                    ValorTotal,
                                                                    Quantidade);
            // Margin is rounded to 2 decimals here. The PTAX rate is taken for the order's
            // registration date, not its due date, and isDolar depends only on the price table.
            return new ValoresComissao
            {
                margem = Math.Round(containerMargemECusto.Margem, 2),
                custoUnitario = containerMargemECusto.CustoUnitario,
                valorCotacaoPtax = CotacaoPtaxRepository.Instance.GetCotacaoPorData(RegraPedidoVendaNegociacao.pedidoVenda.dataCadastro.Date),
                isDolar = TabelaPrecoRepository.Instance.IsTabelaDePrecoEmDolar(idTabelaDePreco),
                comissao = comissao
            };
        }

        /// <summary>
        /// Converts dose x area x applications into a sales quantity. The product is rounded to 2
        /// decimals and divided by the presentation size when that is set and nonzero. It is passed
        /// through RegraGeral.getProximoMultiplo when it is not a multiple of the sales fraction,
        /// then rounded again. Example: dose 1.5, area 10 and 2 applications give 30, and
        /// presentation 20 gives 1.5, kept as is if isMultiplo accepts it. Null inputs count as 0,
        /// and a null product returns 0.
        /// </summary>
        public static decimal CalcularQuantidade(Produto produto, decimal? dose, decimal? areaPedido, decimal? numeroAplicacao)
        {
            if (produto == null) { return 0; }

            decimal quantidade = Math.Round((dose ?? 0) * (areaPedido ?? 0) * (numeroAplicacao ?? 0), 2, MidpointRounding.AwayFromZero);

            if ((produto.quantidadeApresentacao ?? 0) != 0)
            {
                quantidade = quantidade / produto.quantidadeApresentacao.Value;
            }

            if (!RegraGeral.isMultiplo(quantidade, produto.quantidadeFracao ?? 0))
            {
                // A null result from getProximoMultiplo becomes a quantity of 0.
                quantidade = RegraGeral.getProximoMultiplo(quantidade, produto.quantidadeFracao ?? 0) ?? 0;
            }
            return Math.Round(quantidade, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Inverse of CalcularQuantidade: quantity divided by area x applications, scaled back by
        /// the presentation size and rounded to 4 decimals. Example: quantity 2, area 10, 2
        /// applications and presentation 20 give 2 / 20 * 20 = 2. Area and applications must be
        /// nonzero, since decimal division by zero throws DivideByZeroException; null counts as
        /// zero.
        /// </summary>
        public static decimal CalcularDose(Produto produto, decimal? quantidade, decimal? areaPedido, decimal? numeroAplicacao)
        {
            if (produto == null) { return 0; }
            decimal dose = (quantidade ?? 0) / ((areaPedido ?? 0) * (numeroAplicacao ?? 0));

            if ((produto.quantidadeApresentacao ?? 0) != 0)
            {
                dose = dose * produto.quantidadeApresentacao.GetValueOrDefault();
            }

            return Math.Round(dose, 4, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Decides whether product prices are shown for a payment-condition and price-table pair.
        /// With no record, or a record whose troca is false or null, prices are shown. A troca
        /// record shows them only when exibirValorProduto is true.
        /// </summary>
        public static bool DeveExibirValorProduto(long idCondicaoDePagamento, long idTabelaDePreco)
        {
            var condicaoTabelaPreco = PedidoVendaNegociacaoTrocaRepository.Instance.IsCondicaoTabelaPrecoIsTroca(idCondicaoDePagamento, idTabelaDePreco);
            if (!condicaoTabelaPreco?.troca ?? true)
            {
                return true;
            }
            if (condicaoTabelaPreco?.troca ?? false)
            {
                if (condicaoTabelaPreco?.exibirValorProduto ?? false)
                {
                    return true;
                }
            }
            return false;
        }

        #region Detalhes Negociacao

        /// <summary>
        /// For trade orders, rescales each item's discount and total into units of the order's net
        /// trade value, editing the items in place and returning the same list. Example: valorTotal
        /// 500 with a net value of 250 becomes 2. percentualDesconto then holds valorDesconto
        /// divided by the net value. A null list, a non-trade order or a missing net value leaves
        /// the items unchanged.
        /// </summary>
        public static async Task<List<ItemPedidoVenda>> AjustaListaDetalhesNegociacao(long idPedidoVenda, List<ItemPedidoVenda> listItemPedidoVenda, bool isTroca, bool isCampanha)
        {
            if (listItemPedidoVenda != null)
            {
                if (isTroca)
                {
                    var valorLiquido = await PedidoVendaNegociacaoTrocaRepository.Instance.GetValorLiquidoNegociacaoTroca(idPedidoVenda);
                    if (!valorLiquido.HasValue) { return listItemPedidoVenda; }

                    foreach (var item in listItemPedidoVenda)
                    {
                        // A zero on either side sets the field to 0 instead of dividing.
                        if (item.valorDesconto != 0 && valorLiquido.Value != 0)
                        {
                            item.percentualDesconto = DCUtils.Dividir(item.valorDesconto, valorLiquido.Value);
                        }
                        else
                        {
                            item.percentualDesconto = 0;
                        }

                        if (item.valorTotal != 0 && valorLiquido.Value != 0)
                        {
                            item.valorTotal = DCUtils.Dividir(item.valorTotal, valorLiquido.Value);
                        }
                        else
                        {
                            item.valorTotal = 0;
                        }
                    }
                }
            }
            return listItemPedidoVenda;
        }

        /// <summary>
        /// Builds the order's summary totals from all its items, read from index 0 up to 900000
        /// rows, and from its due dates. totalSemDesconto takes the larger of gross total and final
        /// total for each item, so surcharged items count at their higher value. totalFinanceiro is
        /// the sum of due-date values and is not divided by the net trade value.
        /// </summary>
        public static async Task<PedidoVendaDetalhesNegociacaoValores> GetTotalizadorDetalhesNegociacao(long idPedidoVenda, bool isTroca, bool isCampanha)
        {
            List<ItemPedidoVenda> listItemPedidoVenda = await ItemPedidoVendaRepository.Instance.GetItemPedidoVendaAsync(idPedidoVenda, null, 0, 900000);
            var listPedidoVendaVencimentos = await PedidoVendaVencimentoRepository.Instance.GetPedidoVendaVencimentosAsync(idPedidoVenda);

            decimal? valorLiquido = null;
            decimal valorDescontos = listItemPedidoVenda.Sum(dr => dr.valorDesconto);
            if (isTroca)
            {
                valorLiquido = await PedidoVendaNegociacaoTrocaRepository.Instance.GetValorLiquidoNegociacaoTroca(idPedidoVenda);
            }

            // Margin weighted by item total, over the due-date total. Example: items of 1000 at 20
            // percent and 500 at 10 percent give 200 + 50 = 250; with due dates summing to 1500,
            // that is 16.67 percent. It feeds only totalValorMargem.
            var percentualMargem = DCUtils.Dividir(listItemPedidoVenda.Sum(dr => dr.valorTotal * (dr.margem / 100)), listPedidoVendaVencimentos.Sum(dr => dr.valorTotal)) * 100;

            // Cost-based margin for totalPercentualMargem, computed as 100 minus cost over total.
            // Example: a cost of 600 on a total of 1000 gives 40. Each item's cost is
            // CustoUnitario.ValueOuZero() times its quantity.
            var custoTotal = listItemPedidoVenda.Sum(dr => dr.CustoUnitario.ValueOuZero() * dr.quantidade);
            var valorTotal = listItemPedidoVenda.Sum(dr => dr.valorTotal);
            // Trade orders with a known net value express the gross total, discounts and margin
            // value in units of that net value. Commission and the percentage margin are computed
            // the same way as in the other branch.
            if (isTroca && valorLiquido.HasValue)
            {
                return new PedidoVendaDetalhesNegociacaoValores
                {
                    totalSemDesconto = DCUtils.Dividir(listItemPedidoVenda.Sum(dr => dr.totalSemDesconto > dr.valorTotal ? dr.totalSemDesconto : dr.valorTotal), valorLiquido.Value),
                    totalDescontos = DCUtils.Dividir(valorDescontos, valorLiquido.Value),
                    totalFinanceiro = listPedidoVendaVencimentos.Sum(dr => dr.valorTotal),
                    totalComissao = listItemPedidoVenda.Sum(dr => dr.comissao),
                    totalPercentualMargem = 100 - (DCUtils.Dividir(custoTotal, valorTotal) * 100),
                    totalValorMargem = DCUtils.Dividir(listItemPedidoVenda.Sum(dr => dr.valorTotal * (percentualMargem / 100)), valorLiquido.Value),
                };
            }
            else
            {
                return new PedidoVendaDetalhesNegociacaoValores
                {
                    totalSemDesconto = listItemPedidoVenda.Sum(dr => dr.totalSemDesconto > dr.valorTotal ? dr.totalSemDesconto : dr.valorTotal),
                    totalDescontos = valorDescontos,
                    totalFinanceiro = listPedidoVendaVencimentos.Sum(dr => dr.valorTotal),
                    totalComissao = listItemPedidoVenda.Sum(dr => dr.comissao),
                    totalPercentualMargem = 100 - (DCUtils.Dividir(custoTotal, valorTotal) * 100),
                    totalValorMargem = listItemPedidoVenda.Sum(dr => dr.valorTotal * (percentualMargem / 100)),
                };
            }
        }

        /// <summary>
        /// Groups a page of the order's items by product class. For each class it returns the total
        /// value, the cost per area, the season potential from GetPotencial, and customshare, which
        /// is the cost per area as a percentage of that potential. Example: a class total of 5000
        /// over item areas summing to 100 gives 50 per area; with potential 200, customshare is 25.
        /// Returns null when the item list is null or any step throws.
        /// </summary>
        public static async Task<List<CustoPorAreaPedidoVenda>> MontarCustosPorHA(long idPedidoVenda, long IDSafra, bool troca, int startRowIndex, int maximumRows)
        {
            List<ItemPedidoVenda> listItemPedidoVenda = await ItemPedidoVendaRepository.Instance.GetItemPedidoVendaAsync(idPedidoVenda, null, startRowIndex, maximumRows);
            if (listItemPedidoVenda == null)
            {
                return null;
            }

            try
            {
                // Trade orders divide the total, the cost and the potential by the net trade value
                // (0 when missing), and use the order's overall area instead of the sum of item
                // areas. customshare uses the undivided total and the undivided potential.
                if (troca)
                {
                    decimal valorLiquido = (await PedidoVendaNegociacaoTrocaRepository.Instance.GetValorLiquidoNegociacaoTroca(idPedidoVenda)).GetValueOrDefault();
                    decimal areaPedidoVenda = RegraPedidoVendaNegociacao.pedidoVenda.areaPedido.GetValueOrDefault();
                    var listTodosCustos = listItemPedidoVenda.GroupBy(o => o.idClasseDeProduto)
                        .Select(o => new CustoPorAreaPedidoVenda()
                        {
                            idClasseDeProduto = o.Select(s => s.idClasseDeProduto).FirstOrDefault(),
                            classeDeProduto = o.Select(s => s.classeDeProduto).FirstOrDefault(),
                            valorTotal = DCUtils.Dividir(o.Sum(x => x.valorTotal), valorLiquido),
                            custo = DCUtils.Dividir(DCUtils.Dividir(o.Sum(x => x.valorTotal), valorLiquido), areaPedidoVenda),
                            potencial = DCUtils.Dividir(GetPotencial(IDSafra, o.Select(s => s.idClasseDeProduto).FirstOrDefault()), valorLiquido),
                            customshare = DCUtils.Dividir(DCUtils.Dividir(o.Sum(x => x.valorTotal), areaPedidoVenda),
                                GetPotencial(IDSafra, o.Select(s => s.idClasseDeProduto).FirstOrDefault())) * 100,
                        })
                        .Distinct()
                        .ToList();
                    return listTodosCustos;
                }
                // GetPotencial is called twice per class, each time querying the repository and,
                // for dollar orders, the PTAX rate.
                var listCustos = listItemPedidoVenda.GroupBy(o => o.idClasseDeProduto)
                    .Select(o => new CustoPorAreaPedidoVenda()
                    {
                        idClasseDeProduto = o.Select(s => s.idClasseDeProduto).FirstOrDefault(),
                        classeDeProduto = o.Select(s => s.classeDeProduto).FirstOrDefault(),
                        valorTotal = o.Sum(x => x.valorTotal),
                        custo = DCUtils.Dividir(o.Sum(x => x.valorTotal), o.Sum(x => x.areaPedido)),
                        potencial = GetPotencial(IDSafra, o.Select(s => s.idClasseDeProduto).FirstOrDefault()),
                        customshare = DCUtils.Dividir(DCUtils.Dividir(o.Sum(x => x.valorTotal), o.Sum(x => x.areaPedido)),
                            GetPotencial(IDSafra, o.Select(s => s.idClasseDeProduto).FirstOrDefault())) * 100,
                    })
                    .Distinct()
                    .ToList();
                return listCustos;
            }
            catch
            {
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Reprices every stored item of the current order against its current price table, payment
        /// condition and due date, keeping each item's relative adjustment. For each item,
        /// CalculaValorUnitario supplies the new base price, and the old ratio of valorTotal to
        /// totalSemDesconto is reapplied as a surcharge or discount. Commission and margin are then
        /// recomputed, and the item is saved through SalvarItemPedidoVenda. An order id of -1, or
        /// an order with no items, does nothing.
        /// </summary>
        public static async Task ReprocessarItensEVencimentos()
        {
            long idPedidoVenda = RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda;
            // Missing ids and due date fall back to 0 and to the default DateTime through
            // GetValueOrDefault.
            long idTabelaDePreco = RegraPedidoVendaNegociacao.pedidoVenda.idTabelaDePreco.GetValueOrDefault();
            long idCondicaoDePagamento = RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento.GetValueOrDefault();
            DateTime dataDeVencimentoPedido = RegraPedidoVendaNegociacao.pedidoVenda.dataDeVencimentoPedido.GetValueOrDefault();
            var dataEntrega = RegraPedidoVendaNegociacao.pedidoVenda.atendimento.dataInicio;

            if (idPedidoVenda != -1)
            {
                List<ItemPedidoVenda> listItemPedidoVenda = await ItemPedidoVendaRepository.Instance.GetItemPedidoVendaAsync(idPedidoVenda, null, 0, 900000);
                if (listItemPedidoVenda.Count == 0)
                {
                    return;
                }
                CondicaoDePagamento condicaoDePagamento = CondicaoDePagamentoRepository.Instance.GetPorID(idCondicaoDePagamento);
                // One parameter object is reused for all items. IDProduto and ValorUnitario are
                // overwritten for each item, and NumeroDeDias is rewritten by CalculaValorUnitario
                // because DataVencimento is always set here.
                var parametros = new ContainerPedidoVendaParametroCalculoValorUnitario()
                {
                    IDCondicaoDePagamento = condicaoDePagamento.idCondicaoPagamento,
                    IDTabelaDePreco = idTabelaDePreco,
                    DataVencimento = dataDeVencimentoPedido,
                    CasasDecimais = RegraPedidoVendaNegociacao.configMonetariaReal.CurrencyDecimalDigits
                };
                foreach (ItemPedidoVenda itemPedidoVenda in listItemPedidoVenda)
                {
                    parametros.IDProduto = itemPedidoVenda.idProduto;
                    parametros.ValorUnitario = new ItemPedidoVendaRepository().GetValorTabelaProduto(itemPedidoVenda.idItemTabelaDePreco);

                    // Relative adjustment from the stored figures, rounded to 6 decimals. Example:
                    // valorTotal 1100 over totalSemDesconto 1000 gives +10, 900 over 1000 gives
                    // -10, and a zero gross total gives 0.
                    decimal percentualAjuste = Math.Round(itemPedidoVenda.totalSemDesconto == 0 ? 0 : ((itemPedidoVenda.valorTotal / itemPedidoVenda.totalSemDesconto) - 1) * 100, 6);
                    var valorProduto = CalculaValorUnitario(parametros);
                    var quantidade = itemPedidoVenda.quantidade;

                    // Example: a new base price of 50 at +10 percent gives valorAcrescimo 5, unit
                    // price 55, and ValorAcrescimo 5 times quantity; the discount fields are
                    // cleared.
                    if (percentualAjuste > 0)//Acrescimo
                    {
                        var valorAcrescimo = valorProduto * (percentualAjuste / 100);
                        itemPedidoVenda.ValorAcrescimo = valorAcrescimo * quantidade;
                        itemPedidoVenda.PercentualAcrescimo = percentualAjuste;

                        itemPedidoVenda.valorUnitario = RegraPedidoVendaNegociacao.TratarDecimal(valorProduto + valorAcrescimo);
                        itemPedidoVenda.valorDesconto = 0;
                        itemPedidoVenda.percentualDesconto = 0;
                    }
                    else if (percentualAjuste < 0)//Desconto
                    {
                        var valorDesconto = valorProduto * (Math.Abs(percentualAjuste) / 100);
                        itemPedidoVenda.valorDesconto = valorDesconto * quantidade;
                        itemPedidoVenda.percentualDesconto = Math.Abs(percentualAjuste);
                        itemPedidoVenda.valorUnitario = RegraPedidoVendaNegociacao.TratarDecimal(valorProduto - valorDesconto);
                        itemPedidoVenda.ValorAcrescimo = 0;
                        itemPedidoVenda.PercentualAcrescimo = 0;
                    }
                    else//Nao teve Acrescimo e nem Desconto
                    {
                        itemPedidoVenda.ValorAcrescimo = 0;
                        itemPedidoVenda.PercentualAcrescimo = 0;
                        itemPedidoVenda.valorDesconto = 0;
                        itemPedidoVenda.percentualDesconto = 0;
                        itemPedidoVenda.valorUnitario = RegraPedidoVendaNegociacao.TratarDecimal(valorProduto);
                    }
                    // Gross and final totals are rebuilt from the new prices, with TratarDecimal
                    // applied to each stored money value.
                    itemPedidoVenda.valorUnitarioProduto = RegraPedidoVendaNegociacao.TratarDecimal(valorProduto);
                    itemPedidoVenda.totalSemDesconto = RegraPedidoVendaNegociacao.TratarDecimal(valorProduto * quantidade);
                    itemPedidoVenda.valorTotal = RegraPedidoVendaNegociacao.TratarDecimal(itemPedidoVenda.valorUnitario * quantidade);

                    // The surcharge flag is passed as percentualAjuste > 0, matching the branch
                    // taken above.
                    var custos = await GetComissaoEMargemAsync(itemPedidoVenda.idProduto,
                        itemPedidoVenda.idProdutoSuperior,
                        idTabelaDePreco,
                        idCondicaoDePagamento,
                        itemPedidoVenda.idClasseDeProduto,
                        itemPedidoVenda.idItemTabelaDePreco,
                        itemPedidoVenda.valorUnitario,
                        valorProduto,
                        itemPedidoVenda.percentualDesconto,
                        percentualAjuste > 0,
                        itemPedidoVenda.valorTotal,
                        itemPedidoVenda.quantidade);

                    itemPedidoVenda.CustoUnitario = custos.custoUnitario;
                    itemPedidoVenda.margem = Math.Round(custos.margem, 2);
                    // Same formula as CalcularComissao; for dollar tables the amount converted
                    // with the PTAX rate replaces the plain one.
                    itemPedidoVenda.comissao = RegraPedidoVendaNegociacao.TratarDecimal(itemPedidoVenda.valorTotal * (custos.comissao / 100));
                    if (custos.isDolar)
                    {
                        itemPedidoVenda.comissao = RegraPedidoVendaNegociacao.TratarDecimal(itemPedidoVenda.valorTotal * (custos.comissao / 100) * custos.valorCotacaoPtax);
                    }

                    // The returned flag is not checked, so a false result for one item does not
                    // stop the loop.
                    await SalvarItemPedidoVenda(itemPedidoVenda);
                }
            }
        }

        /// <summary>
        /// Replaces each product's preco with the price adjusted for the current order's due date
        /// through CalculaValorUnitario. preco is both the input and the output, so running this
        /// twice on the same list applies the adjustment twice.
        /// </summary>
        internal static void AplicarCalculoAntecipacaoPostergacaoPreco(List<Produto> listProduto)
        {
            PedidoVenda pedidoVenda = RegraPedidoVendaNegociacao.pedidoVenda;
            foreach (var item in listProduto)
            {
                var parametros = new ContainerPedidoVendaParametroCalculoValorUnitario()
                {
                    IDCondicaoDePagamento = pedidoVenda.idCondicaoDePagamento.GetValueOrDefault(),
                    IDTabelaDePreco = pedidoVenda.idTabelaDePreco.GetValueOrDefault(),
                    IDProduto = item.idProduto,
                    ValorUnitario = item.preco,
                    DataVencimento = pedidoVenda.dataDeVencimentoPedido,
                    CasasDecimais = RegraPedidoVendaNegociacao.configMonetariaReal.CurrencyDecimalDigits,
                };
                item.preco = CalculaValorUnitario(parametros);
            }
        }

        /// <summary>
        /// Single-product form of the list overload, with the same in-place overwrite of preco.
        /// </summary>
        public static void AplicarCalculoAntecipacaoPostergacaoPreco(Produto produto)
        {
            PedidoVenda pedidoVenda = RegraPedidoVendaNegociacao.pedidoVenda;
            var parametros = new ContainerPedidoVendaParametroCalculoValorUnitario()
            {
                IDCondicaoDePagamento = pedidoVenda.idCondicaoDePagamento.GetValueOrDefault(),
                IDTabelaDePreco = pedidoVenda.idTabelaDePreco.GetValueOrDefault(),
                IDProduto = produto.idProduto,
                ValorUnitario = produto.preco,
                DataVencimento = pedidoVenda.dataDeVencimentoPedido,
                CasasDecimais = RegraPedidoVendaNegociacao.configMonetariaReal.CurrencyDecimalDigits,
            };
            produto.preco = CalculaValorUnitario(parametros);
        }

        /// <summary>
        /// Adjusts a unit price by simple monthly rates. The months are the day gap between the
        /// order due date and the first term's due date, divided by 30. They are multiplied by the
        /// condition's anticipation discount or postponement surcharge. Example: price 100, due 45
        /// days before the first term, with a 2 percent discount gives 100 - 100 * 1.5 * 0.02 = 97.
        /// The price is only rounded when there is no order date, no first-term date, the dates
        /// fall on the same day, or the condition uses compound calculation or lacks a rate.
        /// </summary>
        public static decimal CalculaDescontoAntecipacao_Postergacao(long IDCondicaoDePagamento, decimal valorUnitario, DateTime? dataVencimentoPedido)
        {
            CondicaoDePagamento condicao = CondicaoDePagamentoRepository.Instance.GetPostergacaoAntecipacao(IDCondicaoDePagamento);
            // The first term returned by the repository is the reference date for every comparison
            // below.
            PrazoCondicaoDePagamento prazoInicial = PrazoCondicaoDePagamentoRepository.Instance.findPrazoCondicaoDePagamento(IDCondicaoDePagamento).FirstOrDefault();
            if (!dataVencimentoPedido.HasValue)
            {
                return Math.Round(valorUnitario, RegraPedidoVendaNegociacao.configMonetariaReal.CurrencyDecimalDigits);
            }

            if (!(prazoInicial.dataVencimento.HasValue))
            {
                return Math.Round(valorUnitario, RegraPedidoVendaNegociacao.configMonetariaReal.CurrencyDecimalDigits);
            }

            if (dataVencimentoPedido.Value.Date == prazoInicial.dataVencimento.Value.Date)
            {
                return Math.Round(valorUnitario, RegraPedidoVendaNegociacao.configMonetariaReal.CurrencyDecimalDigits);
            }
            // Months may be fractional: 45 days give 1.5.
            decimal qtdMeses = Convert.ToDecimal(Math.Abs((dataVencimentoPedido.Value - prazoInicial.dataVencimento.Value).Days)) / 30;
            if (dataVencimentoPedido.Value.Date < prazoInicial.dataVencimento.Value.Date)
            {
                if (condicao.calculoCompostoAntecipacao || !condicao.descontoAntecipacao.HasValue)
                {
                    return Math.Round(valorUnitario, RegraPedidoVendaNegociacao.configMonetariaReal.CurrencyDecimalDigits);
                }
                valorUnitario -= valorUnitario * qtdMeses * (condicao.descontoAntecipacao.GetValueOrDefault() / 100);
            }
            if (dataVencimentoPedido.Value.Date > prazoInicial.dataVencimento.Value.Date)
            {
                if (condicao.calculoCompostoPostergacao || !condicao.acrescimoPostergacao.HasValue)
                {
                    return Math.Round(valorUnitario, RegraPedidoVendaNegociacao.configMonetariaReal.CurrencyDecimalDigits);
                }
                valorUnitario += valorUnitario * qtdMeses * (condicao.acrescimoPostergacao.GetValueOrDefault() / 100);
            }
            return Math.Round(valorUnitario, RegraPedidoVendaNegociacao.configMonetariaReal.CurrencyDecimalDigits);
        }

        /// <summary>
        /// Single row of totals over all classes, built from MontarCustosPorHA for rows 0 to
        /// 999999. customshare is summed across classes, not recomputed from the summed cost and
        /// potential.
        /// </summary>
        public static async Task<CustoPorAreaPedidoVenda> TotalizarCustosPorHA(long idPedidoVenda, long IDSafra, bool troca)
        {
            var listCustos = await MontarCustosPorHA(idPedidoVenda, IDSafra, troca, 0, 999999);
            return new CustoPorAreaPedidoVenda
            {
                valorTotal = listCustos.Sum(s => s.valorTotal),
                custo = listCustos.Sum(s => s.custo),
                potencial = listCustos.Sum(s => s.potencial),
                customshare = listCustos.Sum(s => s.customshare),
            };
        }

        /// <summary>
        /// Season potential for a product class. For dollar orders the stored value is divided by
        /// the PTAX rate of the order's registration date, so 10000 with rate 5 gives 2000. A zero
        /// rate or a missing potential returns 0.
        /// </summary>
        public static decimal GetPotencial(long idSafra, long idClasseDeProduto)
        {
            var potencial = ItemPedidoVendaRepository.Instance.GetPotencial(idSafra, idClasseDeProduto);

            if (RegraPedidoVendaNegociacao.pedidoVenda.dolar)
            {
                var valorCotacao = CotacaoPtaxRepository.Instance.GetCotacaoPorData(RegraPedidoVendaNegociacao.pedidoVenda.dataCadastro.Date);
                if (valorCotacao == 0)
                {
                    return 0;
                }

                return (potencial == null ? 0 : potencial.Valor) / valorCotacao;
            }
            if (potencial != null)
                return potencial.Valor;

            return 0;
        }

        /// <summary>
        /// Tells whether an item differs from its stored copy. It returns true when the item is
        /// null, no stored row is found by its id, or any listed field differs, and false only when
        /// all listed fields match. Fields outside the list, such as valorUnitarioProduto,
        /// ValorAcrescimo and PercentualAcrescimo, are not compared. A change confined to them
        /// therefore counts as unchanged, and SalvarItemPedidoVenda skips the write.
        /// </summary>
        public static async Task<bool> AlterouRegistro(ItemPedidoVenda itemPedidoVenda)
        {

            if (itemPedidoVenda == null)
            {
                return true;
            }

            // Looks up by item id alone, passing null for the order id, and takes the first row.
            ItemPedidoVenda itemPedidoVendaBase = (await ItemPedidoVendaRepository.Instance.GetItemPedidoVendaAsync(null, itemPedidoVenda.idItemPedidoVenda, 0, 900000)).FirstOrDefault();

            if (itemPedidoVendaBase == null)
            {
                return true;
            }

            if (!itemPedidoVendaBase.idClasseDeProduto.Equals(itemPedidoVenda.idClasseDeProduto))
            {
                return true;
            }

            if (!itemPedidoVendaBase.idProduto.Equals(itemPedidoVenda.idProduto))
            {
                return true;
            }

            // Decimal Equals compares numeric values, so 10.0 and 10.00 count as equal and a
            // difference in scale alone does not mark a change.
            if (!itemPedidoVendaBase.valorUnitario.Equals(itemPedidoVenda.valorUnitario))
            {
                return true;
            }

            if (!itemPedidoVendaBase.dose.Equals(itemPedidoVenda.dose))
            {
                return true;
            }

            if (!itemPedidoVendaBase.numeroAplicacao.Equals(itemPedidoVenda.numeroAplicacao))
            {
                return true;
            }

            if (!itemPedidoVendaBase.quantidade.Equals(itemPedidoVenda.quantidade))
            {
                return true;
            }

            if (!itemPedidoVendaBase.totalSemDesconto.Equals(itemPedidoVenda.totalSemDesconto))
            {
                return true;
            }

            if (!itemPedidoVendaBase.percentualDesconto.Equals(itemPedidoVenda.percentualDesconto))
            {
                return true;
            }

            if (!itemPedidoVendaBase.valorDesconto.Equals(itemPedidoVenda.valorDesconto))
            {
                return true;
            }

            if (!itemPedidoVendaBase.valorTotal.Equals(itemPedidoVenda.valorTotal))
            {
                return true;
            }

            if (!itemPedidoVendaBase.margem.Equals(itemPedidoVenda.margem))
            {
                return true;
            }

            if (!itemPedidoVendaBase.comissao.Equals(itemPedidoVenda.comissao))
            {
                return true;
            }

            if (!itemPedidoVendaBase.areaPedido.Equals(itemPedidoVenda.areaPedido))
            {
                return true;
            }

            if (!itemPedidoVendaBase.idUnidadeMedidaArea.Equals(itemPedidoVenda.idUnidadeMedidaArea))
            {
                return true;
            }

            if (!itemPedidoVendaBase.idUnidadeMedidaVenda.Equals(itemPedidoVenda.idUnidadeMedidaVenda))
            {
                return true;
            }

            if (!itemPedidoVendaBase.idUnidadeMedida.Equals(itemPedidoVenda.idUnidadeMedida))
            {
                return true;
            }

            if (!itemPedidoVendaBase.percentualDescontoCampanha.Equals(itemPedidoVenda.percentualDescontoCampanha))
            {
                return true;
            }

            if (!itemPedidoVendaBase.percentualDescontoCampanhaComplementar.Equals(itemPedidoVenda.percentualDescontoCampanhaComplementar))
            {
                return true;
            }

            if (!itemPedidoVendaBase.CustoUnitario.Equals(itemPedidoVenda.CustoUnitario))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// An item counts as saved once its id is not -1; a null item counts as unsaved.
        /// </summary>
        public static bool ItemPedidoVendaJaFoiSalvo(ItemPedidoVenda itemPedidoVenda)
        {
            return !((itemPedidoVenda?.idItemPedidoVenda ?? -1) == -1);
        }

        /// <summary>
        /// Adjusts a list price for paying earlier or later than the payment condition's first
        /// term. The price is first rounded to CasasDecimais. The day gap is the due date minus the
        /// first-term date, or the caller's NumeroDeDias when no due date is given. A negative gap
        /// selects a discount, a positive one a surcharge, and zero no change. The monthly rate
        /// comes from the condition, or from a class exception when that setting is on. It is
        /// applied per 30 days, and the adjustment is rounded before being applied. A missing
        /// condition, first term or first-term date returns the rounded price.
        /// </summary>
        public static decimal CalculaValorUnitario(ContainerPedidoVendaParametroCalculoValorUnitario parametros)
        {
            TipoCalculo TipoCalculo = TipoCalculo.NENHUM;
            var valorProduto = Math.Round(parametros.ValorUnitario, parametros.CasasDecimais);
            CondicaoDePagamento condicao = CondicaoDePagamentoRepository.Instance.GetPorID(parametros.IDCondicaoDePagamento);
            if (condicao == null)
            {
                return valorProduto;
            }
            PrazoCondicaoDePagamento prazoInicial = PrazoCondicaoDePagamentoRepository.Instance.findPrazoCondicaoDePagamento(parametros.IDCondicaoDePagamento).FirstOrDefault();

            if (parametros.DataVencimento != null)
            {
                if (prazoInicial == null)
                {
                    return valorProduto;
                }
                if (!prazoInicial.dataVencimento.HasValue)
                {
                    return valorProduto;
                }
                // Written back into the caller's parameter object, replacing any NumeroDeDias the
                // caller had set.
                parametros.NumeroDeDias = (parametros.DataVencimento.Value - prazoInicial.dataVencimento.Value).Days;
            }

            TipoCalculo = TipoCalculo.NENHUM;
            if (parametros.NumeroDeDias > 0)
            {
                TipoCalculo = TipoCalculo.ACRESCIMO;
            }
            if (parametros.NumeroDeDias < 0)
            {
                TipoCalculo = TipoCalculo.DESCONTO;
            }
            // Months may be fractional: a gap of -45 days gives 1.5.
            var quantidadeMeses = (decimal)Math.Abs(parametros.NumeroDeDias ?? 0) / 30;
            switch (TipoCalculo)
            {
                case TipoCalculo.DESCONTO:
                    decimal valorDesconto = 0;
                    var descontoAntecipacao = condicao.descontoAntecipacao.GetValueOrDefault();
                    // When this configuration value is "1", a class-specific anticipation rate for
                    // the price table replaces the condition's rate, provided the exception row
                    // has one.
                    var habilitarExcessao = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.TABELADEPRECO_HABILITAREXCECAOCLASSEDEPRODUTO)?.valor;
                    if ("1".Equals(habilitarExcessao))
                    {
                        var produto = ProdutoRepository.Instance.GetPorID(parametros.IDProduto);
                        var tabDePrecoExcecao = TabelaDePrecoExcecaoClasseDeProdutoRepository.Instance.GetListPorTabelaDePrecoEClasseDeProduto(parametros.IDTabelaDePreco, produto.idClasseProduto).FirstOrDefault();
                        if (tabDePrecoExcecao != null)
                        {
                            if (tabDePrecoExcecao.PercentualDescontoAntecipacao.HasValue)
                            {
                                descontoAntecipacao = tabDePrecoExcecao.PercentualDescontoAntecipacao.Value;
                            }
                        }
                    }

                    // A zero rate leaves the rounded price unchanged.
                    if (descontoAntecipacao == 0)
                    {
                        return valorProduto;
                    }

                    // With the date-limit setting on, and a table limit later than the order due
                    // date, the months are counted from the limit to the first term instead.
                    var habilitarDataLiteAntecipação = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.TABELADEPRECO_HABILITARDATALIMITEANTECIPACAO)?.valor;
                    if ("1".Equals(habilitarDataLiteAntecipação))
                    {
                        var tabela = TabelaPrecoRepository.Instance.GetTabelaDePreco(parametros.IDTabelaDePreco);
                        if (tabela.DataLimiteAntecipacao != null && tabela.DataLimiteAntecipacao.Value.Date > parametros.DataVencimento.Value.Date)
                        {
                            quantidadeMeses = (decimal)Math.Abs((tabela.DataLimiteAntecipacao.Value.Date - prazoInicial.dataVencimento.Value).Days) / 30;
                        }
                    }

                    // Example: price 100, 60 days early (2 months) at 1.5 percent gives a discount
                    // of 3.00 and a price of 97.00.
                    valorDesconto = valorProduto * quantidadeMeses * (descontoAntecipacao / 100);
                    valorDesconto = Math.Round(valorDesconto, parametros.CasasDecimais);
                    valorProduto -= valorDesconto;
                    return valorProduto;
                // The surcharge mirrors the discount path without the date limit: 100 at 45 days
                // late and 2 percent gives 1.5 months, 3.00, and a price of 103.00.
                case TipoCalculo.ACRESCIMO:
                    decimal valorAcrescimo = 0;
                    var acrescimoPostergacao = condicao.acrescimoPostergacao.GetValueOrDefault();
                    var habilitarExcessao2 = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.TABELADEPRECO_HABILITAREXCECAOCLASSEDEPRODUTO)?.valor;
                    if ("1".Equals(habilitarExcessao2))
                    {
                        var produto = ProdutoRepository.Instance.GetPorID(parametros.IDProduto);
                        var tabDePrecoExcecao = TabelaDePrecoExcecaoClasseDeProdutoRepository.Instance.GetListPorTabelaDePrecoEClasseDeProduto(parametros.IDTabelaDePreco, produto.idClasseProduto).FirstOrDefault();
                        if (tabDePrecoExcecao != null)
                        {
                            if (tabDePrecoExcecao.PercentualAcrescimoPostergacao.HasValue)
                            {
                                acrescimoPostergacao = tabDePrecoExcecao.PercentualAcrescimoPostergacao.Value;
                            }
                        }
                    }

                    if (acrescimoPostergacao == 0)
                    {
                        return valorProduto;
                    }
                    valorAcrescimo = valorProduto * quantidadeMeses * (acrescimoPostergacao / 100);
                    valorAcrescimo = Math.Round(valorAcrescimo, parametros.CasasDecimais);
                    valorProduto += valorAcrescimo;
                    return valorProduto;
                case TipoCalculo.NENHUM:
                default:
                    return valorProduto;
            }
        }

        /// <summary>
        /// Direction of the price adjustment in CalculaValorUnitario, chosen from the sign of the
        /// day gap.
        /// </summary>
        public enum TipoCalculo
        {
            NENHUM = 0,
            DESCONTO = 1,
            ACRESCIMO = 2,
        }

        /// <summary>
        /// Inputs for CalculaValorUnitario. CasasDecimais defaults to 3 when not set. NumeroDeDias
        /// is only read as given when DataVencimento is null, and is otherwise overwritten by that
        /// method.
        /// </summary>
        public class ContainerPedidoVendaParametroCalculoValorUnitario
        {
            public long IDCondicaoDePagamento { get; set; }
            public long IDTabelaDePreco { get; set; }
            public long IDProduto { get; set; }
            public int CasasDecimais { get; set; } = 3;
            public decimal ValorUnitario { get; set; }
            public DateTime? DataVencimento { get; set; }
            public int? NumeroDeDias { get; set; }
        }

        /// <summary>
        /// Delegates margin and cost to CampanhaBO and copies its dictionary result into a typed
        /// container. Each of the nine keys read must exist, since the IDictionary indexer throws
        /// KeyNotFoundException for a missing key. A null value leaves the container's default,
        /// which is null or 0 for CustoUnitario and ValorUnitario. Because Margem is derived from
        /// CustoUnitario and ValorUnitario, both must come back from the campaign result for a
        /// nonzero margin.
        /// </summary>
        public static async Task<ContainerPedidoVendaCalculoMargemECusto> GetMargemECustoAsync(
                                                            long IDProduto,
                                                            long IDProdutoSuperior,
                                                            long IDCondicaoDePagamento,
                                                            long IDTabelaDePreco,
                                                            decimal CustoUnitario,
                                                            DateTime? DataVencimentoPedido,
                                                            decimal ValorUnitario,
                                                            decimal ValorTotal,
                                                            decimal Quantidade)
        {
            // The returned object is cast to Task<IDictionary<string, object>>; any other type
            // makes the cast throw InvalidCastException.
            IDictionary<string, object> containerMargemCampanhaECusto = await (Task<IDictionary<string, object>>)CampanhaBO.GetMargemECustoAsync(
                                                                        IDProduto,
                                                                        IDProdutoSuperior,
                                                                        IDCondicaoDePagamento,
                                                                        IDTabelaDePreco,
                                                                        CustoUnitario,
                                                                        DataVencimentoPedido,
                                                                        ValorUnitario,
                                                                        ValorTotal,
                                                                        Quantidade);

            ContainerPedidoVendaCalculoMargemECusto containerPedidoVendaCalculoMargemECusto = new ContainerPedidoVendaCalculoMargemECusto();
            if (containerMargemCampanhaECusto["IDCampanha"] != null)
            {
                containerPedidoVendaCalculoMargemECusto.IDCampanha = Convert.ToInt64(containerMargemCampanhaECusto["IDCampanha"]);
            }

            if (containerMargemCampanhaECusto["IDCampanhaRegraDesconto"] != null)
            {
                containerPedidoVendaCalculoMargemECusto.IDCampanhaRegraDesconto = Convert.ToInt64(containerMargemCampanhaECusto["IDCampanhaRegraDesconto"]);
            }

            if (containerMargemCampanhaECusto["CustoUnitario"] != null)
            {
                containerPedidoVendaCalculoMargemECusto.CustoUnitario = Convert.ToDecimal(containerMargemCampanhaECusto["CustoUnitario"]);
            }

            if (containerMargemCampanhaECusto["PercentualDescontoCampanha"] != null)
            {
                containerPedidoVendaCalculoMargemECusto.PercentualDescontoCampanha = Convert.ToDecimal(containerMargemCampanhaECusto["PercentualDescontoCampanha"]);
            }

            if (containerMargemCampanhaECusto["ValorDescontoCampanha"] != null)
            {
                containerPedidoVendaCalculoMargemECusto.ValorDescontoCampanha = Convert.ToDecimal(containerMargemCampanhaECusto["ValorDescontoCampanha"]);
            }

            if (containerMargemCampanhaECusto["PercentualDescontoCampanhaComplementar"] != null)
            {
                containerPedidoVendaCalculoMargemECusto.PercentualDescontoCampanhaComplementar = Convert.ToDecimal(containerMargemCampanhaECusto["PercentualDescontoCampanhaComplementar"]);
            }

            if (containerMargemCampanhaECusto["ValorDescontoCampanhaComplementar"] != null)
            {
                containerPedidoVendaCalculoMargemECusto.ValorDescontoCampanhaComplementar = Convert.ToDecimal(containerMargemCampanhaECusto["ValorDescontoCampanhaComplementar"]);
            }

            if (containerMargemCampanhaECusto["QuantidadeExcedente"] != null)
            {
                containerPedidoVendaCalculoMargemECusto.QuantidadeExcedente = Convert.ToDecimal(containerMargemCampanhaECusto["QuantidadeExcedente"]);
            }

            if (containerMargemCampanhaECusto["ValorUnitario"] != null)
            {
                containerPedidoVendaCalculoMargemECusto.ValorUnitario = Convert.ToDecimal(containerMargemCampanhaECusto["ValorUnitario"]);
            }

            return containerPedidoVendaCalculoMargemECusto;
        }

        /// <summary>
        /// Typed form of the campaign margin result. Only the fields copied by GetMargemECustoAsync
        /// carry data; the remaining properties keep their defaults there.
        /// </summary>
        public class ContainerPedidoVendaCalculoMargemECusto
        {
            public long? IDCampanha { get; set; }
            public decimal Campanha
            {
                get
                {
                    // 0 only when IDCampanha equals 0, otherwise 1.
                    return IDCampanha == 0 ? 0 : 1;
                }
            }
            public long? IDCampanhaRegraDesconto { get; set; }
            /// <summary>
            /// Margin as a percentage of the selling price: a unit price of 100 with a cost of 70
            /// gives 30. Either value at 0 gives 0, which also avoids dividing by zero.
            /// </summary>
            public decimal Margem
            {
                get
                {
                    if (CustoUnitario != 0 && ValorUnitario != 0)
                    {
                        return ((ValorUnitario - CustoUnitario) / ValorUnitario) * 100;
                    }
                    return 0;
                }
            }
            public decimal CustoUnitario { get; set; }
            public decimal? PercentualDescontoCampanha { get; set; }
            public decimal? ValorDescontoCampanha { get; set; }
            public decimal? PercentualDescontoCampanhaComplementar { get; set; }
            public decimal? ValorDescontoCampanhaComplementar { get; set; }
            public decimal? QuantidadeExcedente { get; set; }
            public long IDProdutoSuperior { get; set; }
            public long IDProduto { get; set; }
            public long IDTabelaDePreco { get; set; }
            public PrazoCondicaoDePagamento PrazoCondicaoDePagamento { get; set; }
            public CondicaoDePagamento CondicaoDePagamento { get; set; }
            public DateTime? DataVencimentoPedido { get; set; }
            public decimal Quantidade { get; set; }
            public decimal ValorUnitario { get; set; }
            public decimal ValorTotal { get; set; }
        }

    }
}
