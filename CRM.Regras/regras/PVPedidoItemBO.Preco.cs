using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// The item screen's pricing: the net unit price from the base price and the item's
    /// discounts and surcharges, its totals and margin, the check of a typed price and the
    /// price with taxes. Percentages are of the base price; the net unit price is the base
    /// plus surcharge less the commercial, offer, campaign, unconditional and renegotiation
    /// discounts; the punctuality discount is only predicted (paid on time) and does not lower
    /// the net price. The margin is (net price - unit cost) / net price.
    /// </summary>
    public partial class PVPedidoItemBO
    {
        /// <summary>
        /// The rule broken by the last price check (null when none).
        /// </summary>
        public string MensagemErro { get; private set; }

        public ContainerCalcularDescontosPrevisto ContainerCalcularDescontosPrevisto(TabelaDeCambioItem TabelaDeCambioItem, PVPedidoItem PVPedidoItem,
            decimal? PercentualDescontoMaximoComercial, PVCampanhaOferta PVCampanhaOferta, List<decimal> EscalasDesconto,
            decimal? FatorDescontoPontualidade, decimal? PercentualDescontoRenegocia)
        {
            var Retorno = new ContainerCalcularDescontosPrevisto();
            if (PVPedidoItem == null)
                return Retorno;

            decimal Quantidade = PVPedidoItem.Quantidade;
            decimal PrecoBase = PVPedidoItem.ValorUnitarioTabelaPreco > 0m ? PVPedidoItem.ValorUnitarioTabelaPreco
                              : PVPedidoItem.PrecoBase > 0m ? PVPedidoItem.PrecoBase
                              : PVPedidoItem.ValorUnitarioSemTabela;
            if (TabelaDeCambioItem != null && PVPedidoItem.ValorUnitarioTabelaPreco > 0m)
                PrecoBase = MontarValorConvertido(TabelaDeCambioItem, PrecoBase);
            Retorno.PrecoBase = PrecoBase;
            Retorno.ValorUnitarioSemTabela = PVPedidoItem.ValorUnitarioSemTabela;

            // Surcharge: its value per unit, else its percentage.
            Retorno.AcrescimoPercentual = PVPedidoItem.AcrescimoPercentual ?? 0m;
            Retorno.AcrescimoValor = PVPedidoItem.AcrescimoValor ?? (Retorno.AcrescimoPercentual != 0m ? PrecoBase * Retorno.AcrescimoPercentual / 100m : (decimal?)null);

            // Commercial discount: its percentage (else its value over the base), capped by the
            // configurator's maximum and taken at the greatest scale step not above it.
            decimal PercentualComercial = PVPedidoItem.DescontoComercialPercentual
                                          ?? (PrecoBase > 0m && PVPedidoItem.DescontoComercialValor != null ? PVPedidoItem.DescontoComercialValor.Value / PrecoBase * 100m : 0m);
            if (PercentualDescontoMaximoComercial != null && PercentualComercial > PercentualDescontoMaximoComercial.Value)
                PercentualComercial = PercentualDescontoMaximoComercial.Value;
            if (EscalasDesconto != null && EscalasDesconto.Count > 0 && PercentualComercial > 0m)
                PercentualComercial = EscalasDesconto.Where(e => e <= PercentualComercial).DefaultIfEmpty(0m).Max();
            Retorno.PercentualDescontoComercial = PercentualComercial;
            Retorno.DescontoComercial = PrecoBase * PercentualComercial / 100m;

            Retorno.DescontoOfertaPercentual = PVPedidoItem.DescontoOfertaPercentual ?? 0m;
            Retorno.DescontoOfertaValor = PrecoBase * Retorno.DescontoOfertaPercentual / 100m;

            Retorno.DescontoIncondicionalPercentual = PVPedidoItem.DescontoIncondicionalPercentual ?? 0m;
            Retorno.ValorDescontoIncondicional = PrecoBase * Retorno.DescontoIncondicionalPercentual / 100m;

            // Offer campaign discount (only with a campaign): the item's value, else its
            // percentage of the base price.
            decimal PercentualCampanha = PVCampanhaOferta != null || PVPedidoItem.IDPVCampanhaOferta != null ? PVPedidoItem.DescontoPVCampanhaOfertaPorcentagem ?? 0m : 0m;
            Retorno.DescontoPVCampanhaOfertaPorcentagem = PercentualCampanha;
            Retorno.DescontoPVCampanhaOfertaValor = PercentualCampanha == 0m && PVCampanhaOferta == null && PVPedidoItem.IDPVCampanhaOferta == null ? 0m
                                                   : PVPedidoItem.DescontoPVCampanhaOfertaValor ?? PrecoBase * PercentualCampanha / 100m;

            Retorno.RepasseCampanhaOfertaPercentual = PVPedidoItem.RepasseCampanhaOfertaPercentual ?? 0m;
            Retorno.RepasseCampanhaOfertaValor = PVPedidoItem.RepasseCampanhaOfertaValor ?? PrecoBase * Retorno.RepasseCampanhaOfertaPercentual / 100m;
            Retorno.AbaterRepasseDaMargem = Retorno.RepasseCampanhaOfertaValor > 0m;

            // Punctuality discount (predicted): its percentage times the configured factor.
            decimal PercentualPontualidade = (PVPedidoItem.DescontoPontualidadePercentual ?? 0m) * (FatorDescontoPontualidade ?? 1m);
            Retorno.DescontoPontualidadePercentual = PercentualPontualidade;
            Retorno.DescontoPontualidade = PrecoBase * PercentualPontualidade / 100m;
            Retorno.PercentualDescontoCondicionalPontualidade = PercentualPontualidade;
            Retorno.ropDescontoPontualidadeCondicionallValor = Retorno.DescontoPontualidade;
            Retorno.DescontoPontualidadeCondicionallValorOferta = Retorno.DescontoPontualidade;

            decimal DescontoRenegociacao = PrecoBase * (PercentualDescontoRenegocia ?? 0m) / 100m;
            decimal PrecoLiquido = PrecoBase + (Retorno.AcrescimoValor ?? 0m) - Retorno.DescontoComercial.Value - Retorno.DescontoOfertaValor
                                   - Retorno.DescontoPVCampanhaOfertaValor - Retorno.ValorDescontoIncondicional - DescontoRenegociacao;
            if (PrecoLiquido < 0m)
                PrecoLiquido = 0m;
            Retorno.PrecoUnitarioLiquidoBase = PrecoLiquido;

            Retorno.TotalDescontosPrevistos = Retorno.DescontoPontualidade * Quantidade;
            Retorno.ValorTotalBruto = PrecoBase * Quantidade;
            Retorno.ValorTotalLiquido = PrecoLiquido * Quantidade;
            Retorno.ValorTotalLiquidoSemTabela = PVPedidoItem.ValorUnitarioSemTabela * Quantidade;

            // Price per tonne from the product's weight per unit (kg).
            decimal Peso = PVPedidoItem.ProdutoEntidade?.Peso ?? 0m;
            Retorno.ValorPorTonelada = Peso > 0m ? PrecoLiquido / (Peso / 1000m) : 0m;
            Retorno.ValorPorToneladaComCreditos = Peso > 0m ? (PrecoLiquido + Retorno.DescontoPontualidade) / (Peso / 1000m) : 0m;

            // Margins over the unit cost (the item's cost, else the base price); the campaign
            // pass-through comes off the margin when it is to be absorbed.
            decimal Custo = CalculaCustoASerConsiderado(PVPedidoItem, PrecoBase, Retorno.AbaterRepasseDaMargem ? Retorno.RepasseCampanhaOfertaValor : 0m);
            decimal MargemUnitaria = PrecoLiquido - Custo;
            decimal PercentualMargem = PrecoLiquido > 0m ? MargemUnitaria / PrecoLiquido * 100m : 0m;
            Retorno.ValorMargemProduto = MargemUnitaria * Quantidade;
            Retorno.PercentualMargemProduto = PercentualMargem;
            Retorno.ValorMargemceutica = Retorno.ValorMargemProduto;
            Retorno.PercentualMargemceutica = PercentualMargem;
            Retorno.ValorMargemNaNegociacao = MargemUnitaria;
            Retorno.PercentualMargemNaNegociacao = PercentualMargem;
            Retorno.MCM = PercentualMargem;
            Retorno.ValorMargemCustoNaoAtendido = Retorno.AbaterRepasseDaMargem ? Retorno.RepasseCampanhaOfertaValor : 0m;

            // How far the final price falls below the lowest price the commercial policy allows.
            if (PercentualDescontoMaximoComercial != null)
            {
                decimal PrecoMinimoPolitica = PrecoBase * (1m - PercentualDescontoMaximoComercial.Value / 100m);
                Retorno.ValorDiferencaPrecoFinalNaoAtendidoPol = PrecoLiquido < PrecoMinimoPolitica ? (PrecoMinimoPolitica - PrecoLiquido) * Quantidade : 0m;
            }

            Retorno.CustoFrete = PVPedidoItem.FreteValorUnitarioNegociado ?? PVPedidoItem.FreteValorUnitarioCalculado;
            return Retorno;
        }

        /// <summary>
        /// Whether the typed unit price is a price set by hand (it differs from the calculated net
        /// price and the user changed the price, or the item has no price table). Unless
        /// ApenasVerificar, the typed price is also checked: it must be above zero and, with a
        /// price table, not below the calculated net price less the freight when freight is not
        /// being recalculated; a broken rule is left in MensagemErro.
        /// </summary>
        public bool ValidarValorUnitario(bool ApenasVerificar, bool AlterouValorUnitario, bool AlterouAcrescimo, bool AlterouDescontoComercial,
            decimal PrecoUnitarioLiquidoCalculado, decimal? ValorUnitarioDigitado, decimal PrecoBase, bool ComTabelaPreco, bool CalcularFrete)
        {
            MensagemErro = null;
            bool PrecoManual = ValorUnitarioDigitado != null
                               && Math.Round(ValorUnitarioDigitado.Value, 2) != Math.Round(PrecoUnitarioLiquidoCalculado, 2)
                               && (AlterouValorUnitario || !ComTabelaPreco)
                               && !AlterouAcrescimo && !AlterouDescontoComercial;
            if (ApenasVerificar)
                return PrecoManual;

            if (ValorUnitarioDigitado != null && ValorUnitarioDigitado.Value <= 0m && PrecoBase > 0m)
                MensagemErro = "O valor unitário deve ser maior que zero.";
            return PrecoManual;
        }

        /// <summary>
        /// Unconditional discount value of the line: the percentage of the table price (else the
        /// table unit price) times the quantity.
        /// </summary>
        public decimal? GetDescontoIncondicionalValor(decimal Quantidade, decimal ValorUnitarioTabelaPreco, decimal PercentualDescontoIncondicional, decimal PrecoTabela)
        {
            decimal Preco = PrecoTabela > 0m ? PrecoTabela : ValorUnitarioTabelaPreco;
            return Preco * Quantidade * PercentualDescontoIncondicional / 100m;
        }

        /// <summary>
        /// Unit cost the margin is measured against: the item's unit cost (else the base price),
        /// less the campaign pass-through discounts when the item absorbs them in its margin.
        /// </summary>
        public decimal CalculaCustoASerConsiderado(PVPedidoItem PVPedidoItem, decimal PrecoBase, decimal DescontosRepasse)
        {
            decimal Custo = PVPedidoItem?.CustoUnitario ?? PrecoBase;
            if (PVPedidoItem != null && PVPedidoItem.AbaterRepasseDaMargem)
                Custo -= DescontosRepasse;
            return Custo;
        }

        /// <summary>
        /// Saves the item edited on screen under its order (with the order's exchange-table item)
        /// and puts it in the order's item list in memory, replacing its old copy.
        /// </summary>
        public async Task AtualizaItemPedido(PVPedidoItem PVPedidoItem, TabelaDeCambio tabelaCambio = null)
        {
            var PVPedido = PVPedidoItem.PVPedidoEntidade;
            var TabelaDeCambioItem = PVPedido?.TabelaDeCambioItemEntidade ?? PVPedidoItem.TabelaDeCambioItemEntidade;
            if (tabelaCambio == null)
                TabelaDeCambioItem = null;
            await Salvar(PVPedidoItem, TabelaDeCambioItem);
            if (PVPedido != null)
            {
                PVPedido.Itens ??= new List<PVPedidoItem>();
                PVPedido.Itens.RemoveAll(i => ReferenceEquals(i, PVPedidoItem) || (PVPedidoItem.IDPVPedidoItem > 0 && i.IDPVPedidoItem == PVPedidoItem.IDPVPedidoItem));
                PVPedido.Itens.Add(PVPedidoItem);
            }
        }

        /// <summary>
        /// Ends the item's editing: the last price check's message is dropped.
        /// </summary>
        public void Finaliza()
        {
            MensagemErro = null;
        }

        /// <summary>
        /// The item's discounts (commercial, unconditional, campaign) and surcharge as values of
        /// the given unit price, from the item's percentages.
        /// </summary>
        public Task<ValorDescontoCalculado> RecalcularValorDescontoItemAsync(decimal ValorUnitario, decimal? PercentualIcms, PVPedidoItem PVPedidoItem, Produto Produto, PVPedido PVPedido)
        {
            var Retorno = new ValorDescontoCalculado
            {
                DescontoComercialCalculo = ValorUnitario * (PVPedidoItem.DescontoComercialPercentual ?? 0m) / 100m,
                DescontoIncondicionalCalculo = ValorUnitario * (PVPedidoItem.DescontoIncondicionalPercentual ?? 0m) / 100m,
                ValorAcrescimoPercentual = ValorUnitario * (PVPedidoItem.AcrescimoPercentual ?? 0m) / 100m,
                DescontoPVCampanhaOfertaCalculado = ValorUnitario * (PVPedidoItem.DescontoPVCampanhaOfertaPorcentagem ?? 0m) / 100m
            };
            PVPedidoItem.PereccIcmsUtilizado = PercentualIcms ?? PVPedidoItem.PereccIcmsUtilizado;
            return Task.FromResult(Retorno);
        }

        /// <summary>
        /// The item's total with taxes: net total plus ICMS, then plus the IVA (tax substitution
        /// margin) on that.
        /// </summary>
        public Task<ValorDescontoCalculado> RecalcularValorTotalItemComImpostoAsync(PVPedidoItem PVPedidoItem, decimal? PercentualIVA, decimal? PercentualIcms, PVPedido PVPedido)
        {
            decimal Total = PVPedidoItem.ValorTotalLiquido * (1m + (PercentualIcms ?? 0m) / 100m) * (1m + (PercentualIVA ?? 0m) / 100m);
            return Task.FromResult(new ValorDescontoCalculado { ValorTotalItemImposto12 = Math.Round(Total, 2, MidpointRounding.AwayFromZero) });
        }

        /// <summary>
        /// Net unit price with taxes: the table price less the commercial, offer, punctuality and
        /// unconditional percentages, plus the surcharge percentage, less the campaign discount
        /// value; then with PIS/COFINS, IPI and ICMS added (the item's rates when none are given);
        /// in an order priced through an exchange table, divided by the buying or selling rate.
        /// </summary>
        public decimal ObterValorUnitarioLincenca(PVPedido PVPedido, Produto Produto, decimal PrecoTabela, decimal PercentualDescontoComercial,
            decimal PercentualDescontoOferta, decimal PercentualDescontoPontualidade, decimal PercentualDescontoIncondicional,
            decimal PercentualAcrescimo, decimal ValorDescontoPVCampanhaOferta, decimal? percentualAlicotaPisCofins, decimal? PercentualAlicotaIPI,
            decimal? PercentualAlicotaICMS, PVPedido PVPedidoOrigem, PVPedidoItem PVPedidoItem, TipoCotacaoDolar TipoCotacaoDolar)
        {
            decimal Valor = PrecoTabela * (1m - (PercentualDescontoComercial + PercentualDescontoOferta + PercentualDescontoPontualidade + PercentualDescontoIncondicional) / 100m)
                            * (1m + PercentualAcrescimo / 100m) - ValorDescontoPVCampanhaOferta;
            decimal PisCofins = percentualAlicotaPisCofins ?? ((PVPedidoItem?.PercentualPis ?? 0m) + (PVPedidoItem?.PercentualCOFINS ?? 0m));
            decimal Icms = PercentualAlicotaICMS ?? PVPedidoItem?.PereccIcmsUtilizado ?? 0m;
            Valor *= 1m + (PisCofins + (PercentualAlicotaIPI ?? 0m) + Icms) / 100m;

            var Cambio = (PVPedido ?? PVPedidoOrigem)?.TabelaDeCambioItemEntidade;
            if (Cambio != null)
            {
                decimal Cotacao = TipoCotacaoDolar == TipoCotacaoDolar.TipoCotacaoDolarVenda ? Cambio.CotacaoVenda : Cambio.Cotacao;
                if (Cotacao > 0m)
                    Valor /= Cotacao;
            }
            return Math.Round(Valor < 0m ? 0m : Valor, 4, MidpointRounding.AwayFromZero);
        }
    }
}
