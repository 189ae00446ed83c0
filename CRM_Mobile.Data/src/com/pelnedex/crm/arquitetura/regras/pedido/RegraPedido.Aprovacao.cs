/*
 * Business rules for a sales order held in the shared static pedido, together with the
 * regraPedidoControle flags that decide whether it is approved or blocked. Freight for each
 * product line is derived from a grouped freight record, in one of two calculations selected by
 * freight type. Item, installment and freight totals are lazily loaded through the DAOs into
 * pedido and compared with each other. Discount checks return "APROVA" or a "BLOQUEIA|..."
 * message. AprovarPedido and BloquearPedido read the flags, and BloquearPedido stores them in
 * pedido.regraBloqueio as text lines that AtualizarItensControleBloqueio later turns back into
 * flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.etapaprocesso;
using com.pelnedex.crm.domain.cultura;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.tabelapreco;
using com.pelnedex.crm.arquitetura.repository.tiponegociacao;
using com.pelnedex.crm.domain.etapaprocesso;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.tiponegociacao;

namespace com.pelnedex.crm.arquitetura.regras.pedido
{
    public partial class RegraPedido
    {
        /// <summary>
        /// Sets the freight value of one product line (pf) from its group (pfa). SemFrete copies
        /// the group value. The weight and quantity types price from the freight band and add the
        /// result back into pfa.Valor. PorValor, PorVolume and PesoAgrupadoProduto instead split
        /// the group value in proportion to the line's share.
        /// </summary>
        private static void CalcularFretes(PedidoFreteAgrupado pfa, PedidoFrete pf)
        {
            var ContTipoFrete = (DCTipoFrete)pf.TipoFrete;
            switch (ContTipoFrete)
            {
                case DCTipoFrete.SemFrete: //Sem Frete
                    pf.Valor = pfa.Valor;
                    break;
                case DCTipoFrete.PorPeso:
                case DCTipoFrete.PorQuantidade:
                case DCTipoFrete.PorPesoSimulacao:
                case DCTipoFrete.PorPesoVolumetrico:
                    // Falls back to the DAO when the order's items are not in memory, because the
                    // line quantity below needs them.
                    var ItemPedido = pedido.listItemPedido;
                    if (ItemPedido == null) ItemPedido = itemPedidoDAO.GetPorIDPedido(pedido.idPedido);
                    DCValidaItemPedido(ItemPedido, pfa.IDProduto, "CALCULAR POR PESO 1");

                    // With no weight or no freight band there is no basis for pricing, so the line
                    // is zero, and adding zero leaves the group total unchanged.
                    if (pfa.Peso == 0 || pfa.FaixaFrete == null)
                        pf.Valor = 0;
                    else
                    {
                        // Sums the quantity of every item for this product, with a floor of 1 so
                        // the division below cannot be by zero.
                        var qty = Math.Max(ItemPedido.Where(i => (i.idProduto == pf.IDProduto)).ToList().AsEnumerable().Sum(drip => Convert.ToDecimal(drip.quantidade)), 1);
                        // Dividing the weight by qty and multiplying back gives preco * peso /
                        // 1000 when qty >= 1. For example, preco 50, peso 2000 and qty 4 give
                        // 500/1000 = 0.5, times 50 = 25, times 4 = 100.
                        pf.Valor = RegraGeral.ajustaValor(pfa.FaixaFrete.preco * ((pf.Peso / qty) / 1000) * qty);
                    }
                    // Accumulates each weight-priced line into the group, so calling this twice
                    // for the same line counts it twice.
                    pfa.Valor = pfa.Valor + pf.Valor;
                    break;
                case DCTipoFrete.PorValor:
                    var Valor = pfa.ValorItem;
                    // Guards the division by pfa.ValorItem on the next line. Otherwise the group
                    // value is shared out by each line's item value.
                    if (Valor == 0) pf.Valor = 0;
                    else pf.Valor = RegraGeral.ajustaValor(pfa.Valor * (pf.ValorItem / pfa.ValorItem));
                    break;
                case DCTipoFrete.PorVolume:
                    var Volume = pfa.Volume;
                    // A null or zero group volume gives zero, which avoids dividing by it.
                    if (Volume.GetValueOrDefault() == 0) pf.Valor = 0;
                    else pf.Valor = RegraGeral.ajustaValor(pfa.Valor.GetValueOrDefault() * (pf.Volume.GetValueOrDefault() / Volume.Value));
                    break;
                case DCTipoFrete.PesoAgrupadoProduto:
                    // Example: group value 300, group weight 1500 and line weight 500 give 300 *
                    // (500/1500) = 100.
                    if (pfa.Peso == 0) pf.Valor = 0;
                    else pf.Valor = RegraGeral.ajustaValor(pfa.Valor.GetValueOrDefault() * (pf.Peso / pfa.Peso));
                    break;
            }
        }

        /// <summary>
        /// Prices one line directly from the band price without any prorating. When
        /// DCExtension.IsNullOrValue reports the band price as present, the line gets a per-type
        /// formula; otherwise it is zero. Only the PorPeso, PorQuantidade, PorPesoSimulacao and
        /// PorPesoVolumetrico cases add the line into pfa.Valor.
        /// </summary>
        private static void NovoCalcularFretes(PedidoFreteAgrupado pfa, PedidoFrete pf)
        {
            if (!DCExtension.IsNullOrValue(pfa?.FaixaFrete?.preco))
            {
                switch ((DCTipoFrete)pf.TipoFrete)
                {
                    case DCTipoFrete.SemFrete: //Sem Frete
                        pf.Valor = RegraGeral.ajustaValor(0);
                        break;
                    case DCTipoFrete.PorPeso:
                        if (pf.Peso == 0)
                        {
                            pf.Valor = RegraGeral.ajustaValor(0);
                        }
                        else
                        {
                            // The band price is per thousand weight units. For example, preco 80
                            // and peso 2500 give 80/1000 * 2500 = 200.
                            pf.Valor = RegraGeral.ajustaValor((pfa.FaixaFrete.preco / 1000) * pf.Peso);
                        }
                        pfa.Valor = pfa.Valor + pf.Valor;
                        break;
                    case DCTipoFrete.PorQuantidade:
                        // A flat band price for the line, whatever its weight or quantity.
                        pf.Valor = RegraGeral.ajustaValor(pfa.FaixaFrete.preco);
                        pfa.Valor = pfa.Valor + pf.Valor;
                        break;
                    case DCTipoFrete.PorPesoSimulacao:
                    case DCTipoFrete.PorPesoVolumetrico:
                        if (pf.Peso == 0)
                            pf.Valor= RegraGeral.ajustaValor(0);
                        else
                            pf.Valor = RegraGeral.ajustaValor((pfa.FaixaFrete.preco / 1000) * pf.Peso);

                        pfa.Valor = pfa.Valor + pf.Valor;
                        break;
                    case DCTipoFrete.PorValor:
                        if (pf.ValorItem == 0)
                        {
                            pf.Valor = RegraGeral.ajustaValor(0);
                        }
                        else
                        {
                            // The band price is a percentage of the item value. For example, preco
                            // 2 and ValorItem 5000 give 100.
                            pf.Valor = RegraGeral.ajustaValor((pfa.FaixaFrete.preco / 100) * pf.ValorItem);
                        }
                        break;
                    case DCTipoFrete.PorVolume:
                        if (pf.Volume == 0)
                        {
                            pf.Valor = RegraGeral.ajustaValor(0);
                        }
                        else
                            pf.Valor = RegraGeral.ajustaValor(pfa.FaixaFrete.preco * pf.Volume);
                        break;
                    case DCTipoFrete.PesoAgrupadoProduto:
                        if (pf.Peso == 0)
                            pf.Valor = RegraGeral.ajustaValor(0);
                        else
                            pf.Valor = RegraGeral.ajustaValor((pfa.FaixaFrete.preco / 1000) * pf.Peso);
                        break;
                    // Freight types not listed above get no freight.
                    default:
                        pf.Valor = RegraGeral.ajustaValor(0);
                        break;
                }
            }
            else
            {
                pf.Valor = RegraGeral.ajustaValor(0);
            }
        }

        /// <summary>
        /// Sums the items' totalSemDesconto after loading the item list into pedido if it is still
        /// null.
        /// </summary>
        public static decimal GetTotalVencimentosSemDesconto()
        {
            if (pedido.listItemPedido == null) pedido.listItemPedido = itemPedidoDAO.GetPorIDPedido(pedido.idPedido);
            return pedido.listItemPedido.Sum(ip => ip.totalSemDesconto);
        }

        /// <summary>
        /// Returns the installment total of the field named by campo: "VALOR" sums valor and
        /// "VALORTOTAL" sums valorTotal. Any other name gives 0.
        /// </summary>
        public static decimal GetTotalVencimentos(string campo = "VALOR")
        {
            if (pedido.listPedidoVencimento == null)
            {
                pedido.listPedidoVencimento = pedidoVencimentoDAO.GetPorIDPedido(pedido.idPedido);

                // When the DAO has no installments stored, they are rebuilt from the payment
                // condition. A list that is already loaded but empty is not reloaded, because only
                // null enters this block.
                if (pedido.listPedidoVencimento == null || pedido.listPedidoVencimento.Count == 0)
                {
                    recuperaPedidoVencimento(pedido.idCondicaoPagamento);
                }
            }


            switch (campo)
            {
                case "VALORTOTAL":
                    return pedido.listPedidoVencimento?.Sum(s => s.valorTotal) ?? 0;
                case "VALOR":
                    return pedido.listPedidoVencimento?.Sum(s => s.valor) ?? 0;

                default:
                    return 0;
            }

        }


        /// <summary>
        /// True only when the installments are in memory and every one has a prazo. It does not
        /// load from the DAO, so a null list gives false, while an empty list gives true.
        /// </summary>
        public static bool GetPrazosPreenchidos()
        {
            var pedidoVencimento = pedido.listPedidoVencimento;
            if (pedidoVencimento == null) return false;

            return pedidoVencimento.Where(s => !s.prazo.HasValue).Count() == 0;
        }

        /// <summary>
        /// Sums item totals. forcarAtualizacao discards the in-memory list and reloads it, passing
        /// it through recuperaItemPedido, so the totals reflect stored data.
        /// </summary>
        public static decimal GetTotalItens(bool forcarAtualizacao = false)
        {
            if (pedido.listItemPedido == null || forcarAtualizacao)
            {
                pedido.listItemPedido = itemPedidoDAO.GetPorIDPedido(pedido.idPedido);
                pedido.listItemPedido = recuperaItemPedido(pedido.listItemPedido);
            }

            var ip = pedido.listItemPedido;

            return ip?.Sum(i => i.total) ?? 0;
        }
        /// <summary>
        /// Installment total minus items plus freight, each adjusted to the currency's decimal
        /// digits. Items 1000 and freight 50 give 1050, and installments of 1040 give -10. A
        /// negative value means the installments fall short of the order total.
        /// </summary>
        public static decimal GetDiferencaVencimentos()
        {
            // Forces a reload of the items so the comparison does not use a stale in-memory list.
            decimal d = RegraPedido.GetTotalItens(true);
            decimal f = RegraPedido.GetTotalFrete();

            decimal f1 = d + f;
            f1 = RegraGeral.ajustaValor(f1, configMonetaria.CurrencyDecimalDigits);

            return RegraGeral.ajustaValor(RegraGeral.ajustaValor(RegraPedido.GetTotalVencimentos("VALOR"), configMonetaria.CurrencyDecimalDigits) - f1, configMonetaria.CurrencyDecimalDigits);
        }


        /// <summary>
        /// Rebuilds the installments from the payment condition only when none are in memory, so
        /// existing entries are kept.
        /// </summary>
        private static void PreencherTabelaVencimentos()
        {
            if (pedido.listPedidoVencimento == null || pedido.listPedidoVencimento.Count == 0)
            {
                recuperaPedidoVencimento(pedido.idCondicaoPagamento);
            }
        }

        /// <summary>
        /// Compares the stored order with the one being edited and returns true at the first field
        /// that differs. A missing stored record or an order being repeated always counts as
        /// changed.
        /// </summary>
        public static bool AlterouRegistro()
        {
            var ped = pedidoDAO.GetPorID(pedido.idPedido);

            if (ped == null || pedido.repetindoPedido) return true;

            if (!ped.idLocalFaturamento.Equals(pedido.idLocalFaturamento))
                return true;

            if (!ped.idLocalEntrega.Equals(pedido.idLocalEntrega))
                return true;

            if (!ped.idParceiroEntrega.Equals(pedido.idParceiroEntrega))
                return true;

            if (!ped.idTipoNegociacao.Equals(pedido.idTipoNegociacao))
                return true;

            if (!ped.idCondicaoPagamento.Equals(pedido.idCondicaoPagamento))
                return true;

            if (!ped.idTipoDocumentoCobranca.Equals(pedido.idTipoDocumentoCobranca))
                return true;

            // An idSafra of -1 in memory means no harvest, so it is compared as null against the
            // stored value.
            if (!ped.idSafra.Equals(pedido.idSafra == -1 ? null : pedido.idSafra))
                return true;

            if (!ped.dataEntrega.Equals(pedido.dataEntrega))
                return true;

            if (!ped.freteCif.Equals(pedido.freteCif))
                return true;

            if (!ped.vencimentoNoFaturamento.Equals(pedido.vencimentoNoFaturamento))
                return true;

            // Text fields treat null and empty as equal, so clearing an empty observation does not
            // count as a change.
            if (!(ped.observacao ?? string.Empty).Equals(pedido.observacao ?? string.Empty))
                return true;
            if (!(ped.ordemDeCompra ?? string.Empty).Equals(pedido.ordemDeCompra ?? string.Empty))
                return true;

            if (!ped.finalizado.Equals(pedido.finalizado))
                return true;

            if (!ped.naoAplicarJuros.Equals(pedido.naoAplicarJuros))
                return true;

            if (!(ped.commoditecontrato ?? string.Empty).Equals(pedido.commoditecontrato ?? string.Empty))
                return true;
            if (!(ped.commoditecultura ?? string.Empty).Equals(pedido.commoditecultura ?? string.Empty))
                return true;
            // Nullable commodity amounts treat null as zero for the same reason.
            if (!(ped.commoditevalorcompra ?? decimal.Zero).Equals(pedido.commoditevalorcompra ?? decimal.Zero))
                return true;
            if (!(ped.commoditevalorfrete ?? decimal.Zero).Equals(pedido.commoditevalorfrete ?? decimal.Zero))
                return true;
            if (!(ped.commoditevalorvenda ?? decimal.Zero).Equals(pedido.commoditevalorvenda ?? decimal.Zero))
                return true;

            return false;
        }


        /// <summary>
        /// Loads the approval-process settings and the credit-limit switch into
        /// regraPedidoControle. Each lookup swallows its own exceptions, so a failure leaves the
        /// earlier value or the fallback set in its catch.
        /// </summary>
        public static void VerificaParametros(bool completo = true)
        {
            MobileContext mc = MobileContext.Instance;
            long? idFilial = mc.getIdFilial();
            string nomeFilial = mc.getFilialDescricao();



            #region AprovacaoPedidos & EtapaObrigatoria
            Configuracao configAprovacao = null;
            try
            {
                configAprovacao = configuracaoDAO.GetConfiguracao(DCConfiguracao.PARAM_IDPROCESSO_APROVACAOPEDIDOS, null);

                if (configAprovacao != null)
                {
                    // A configured process id enables the discount and mandatory-step lookups
                    // below. With no configuration, the id is set to null and those lookups are
                    // skipped, so descontoMinimo and temEtapaObrigatoria keep their earlier
                    // values.
                    regraPedidoControle.aprovacao.idProcesso = DCExtension.ToLong(configAprovacao.valor);
                }
                else
                {
                    regraPedidoControle.aprovacao.idProcesso = null;
                }
            }
            catch { }

            if (regraPedidoControle.aprovacao.idProcesso.HasValue)
            {
                try
                {
                    regraPedidoControle.aprovacao.descontoMinimo = etapaProcessoDAO.findDescontoMinimoPorIDProcesso(regraPedidoControle.aprovacao.idProcesso.Value);
                }
                catch { }

                try
                {


                    EtapaProcesso etapaAvencimentoObrigatoria = etapaProcessoDAO.GetEtapaObrigatoriaPorProcesso(regraPedidoControle.aprovacao.idProcesso.Value);
                    // A process counts as having a mandatory step when the DAO returns any step
                    // for it. An exception is treated as having none.
                    regraPedidoControle.aprovacao.temEtapaObrigatoria = (etapaAvencimentoObrigatoria != null);

                }
                catch
                {
                    regraPedidoControle.aprovacao.temEtapaObrigatoria = false;
                }
            }

            #endregion

            #region Verificar Limite de Crédito
            try
            {
                // Only the exact value "1" enables the credit-limit check. Any other value, or an
                // error, disables it.
                regraPedidoControle.verificarLimiteCredito = DCParametro.getParameterValue("VERIFICAR_LIMITE_CREDITO").Equals("1");
            }
            catch
            {
                regraPedidoControle.verificarLimiteCredito = false;
            }
            #endregion
        }

        /// <summary>
        /// Checks one item's discount plus its punctuality discount against the item's
        /// descontoMaximo, with a null maximum taken as 0. In "PEDIDO" mode both sides are turned
        /// into money by the same unit price times quantity. When that product is positive the
        /// outcome matches the percentage comparison; when it is zero, both sides are zero and the
        /// item passes.
        /// </summary>
        public static string AvaliarMargemDeLucro(ItemPedido itemPedido)
        {
            string regra = RecuperaMargemLucro();
            decimal descontoMax = 0;

            if (regra == "PEDIDO")
            {
                decimal descontoMaxPedido = 0;
                decimal descontoPedido = 0;
                decimal descontoMaximo = itemPedido.percentualDesconto;
                decimal descontoMaximoPontualidade = itemPedido.percentualDescontoPontualidade;
                try
                {
                    descontoMax = itemPedido.descontoMaximo ?? 0;
                }
                catch
                {
                    descontoMax = 0;
                }

                descontoMaxPedido += (descontoMax / 100) * itemPedido.valorLiquidoUnitario * itemPedido.quantidade;
                descontoPedido += ((descontoMaximo + descontoMaximoPontualidade) / 100) * itemPedido.valorLiquidoUnitario * itemPedido.quantidade;

                if (descontoPedido > descontoMaxPedido)
                {
                    return "BLOQUEIA|Pedido sujeito a aprovação. Desconto acima do permitido.";
                }
            }
            else
            {
                descontoMax = 0;
                decimal descontoMaximo = itemPedido.percentualDesconto;
                decimal descontoMaximoPontualidade = itemPedido.percentualDescontoPontualidade;
                try
                {
                    descontoMax = itemPedido.descontoMaximo ?? 0;
                }
                catch
                {
                    descontoMax = 0;
                }

                // Example: a maximum of 10 with a discount of 8 plus 3 for punctuality gives 11 >
                // 10, so the order is blocked.
                if ((descontoMaximo + descontoMaximoPontualidade) > descontoMax)
                {
                    return "BLOQUEIA|Pedido sujeito a aprovação. Desconto acima do permitido.";
                }

            }
            return "APROVA";
        }


        public static bool TipoNegociacaoObrigaObservacao(TipoNegociacao tipoNegociacaoSelecionado)
        {
            if (tipoNegociacaoSelecionado.obrigarobservacao == 1.0M)
            {
                if (pedido.observacao == null || pedido.observacao.Equals(string.Empty))
                {
                    RegraGeral.AddMensagemValidacao("Este tipo de negociação exige a digitação de uma observação.");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks the whole list using percentualDesconto only, without the punctuality discount.
        /// In item mode it returns at the first item over its maximum. An item whose descontoMaximo
        /// is null never blocks here, because comparing a decimal with null is false.
        /// </summary>
        private static string AvaliarMargemDeLucro(List<ItemPedido> listItemPedido)
        {
            string regra = RecuperaMargemLucro();
            decimal? descontoMax = 0;
            if (regra != "PEDIDO")
            {
                foreach (ItemPedido itemPedido in listItemPedido)
                {
                    decimal descontoMaximo = itemPedido.percentualDesconto;
                    try
                    {
                        descontoMax = itemPedido.descontoMaximo;
                    }
                    catch
                    {
                        descontoMax = 0;
                    }


                    if (descontoMaximo > descontoMax)
                    {
                        return "BLOQUEIA|Pedido sujeito a aprovação. Desconto acima do permitido.";
                    }
                }
            }
            else
            {
                decimal descontoMaxPedido = 0;
                decimal descontoPedido = 0;

                // In order mode the allowed and the used discount amounts are summed over all
                // items, so one item's excess can be covered by another's unused allowance.
                foreach (ItemPedido itemPedido in listItemPedido)
                {
                    decimal descontoMaximo = itemPedido.percentualDesconto;
                    try
                    {
                        descontoMax = itemPedido.descontoMaximo;
                    }
                    catch
                    {
                        descontoMax = 0;
                    }

                    descontoMaxPedido += ((descontoMax ?? 0) / 100) * itemPedido.valorLiquidoUnitario * itemPedido.quantidade;
                    descontoPedido += (descontoMaximo / 100) * itemPedido.valorLiquidoUnitario * itemPedido.quantidade;
                }

                // Example: item A allows 5% of 1000 (50) but uses 8% (80); item B allows 10% of
                // 1000 (150 in total with A) and uses 0. The sums are 80 used against 150 allowed,
                // so the order is approved.
                if (descontoPedido > descontoMaxPedido)
                {
                    return "BLOQUEIA|Pedido sujeito a aprovação. Desconto acima do permitido.";
                }

            }
            return "APROVA";
        }

        /// <summary>
        /// Returns "ITEM" or "PEDIDO". The per-item parameter takes priority, and when neither
        /// parameter reads exactly "1" (or a lookup fails) the answer is "ITEM".
        /// </summary>
        public static string RecuperaMargemLucro()
        {
            bool isPorItem = false;
            try
            {
                isPorItem = DCParametro.getParameterValue("MARGEM_LUCRO_POR_ITEM").Equals("1");
            }
            catch { }

            if (isPorItem)
                return "ITEM";

            bool isPorPedido = false;
            try
            {
                isPorPedido = DCParametro.getParameterValue("MARGEM_LUCRO_POR_PEDIDO").Equals("1");
            }
            catch { }

            if (isPorPedido)
                return "PEDIDO";

            return "ITEM";

        }

        public static bool AprovarPedido()
        {
            // An order that is already approved is left unchanged and reported as not newly
            // approved.
            if (pedido.aprovado) return false;

            // bloqueadoPorDescontoMaximo is part of this check, so on its own it also
            // prevents approval.
            if (regraPedidoControle.bloqueadoPorParametro ||
                regraPedidoControle.bloqueadoPorLimiteDeCredito ||
                regraPedidoControle.bloqueadoPorItens ||
                regraPedidoControle.bloqueadoPorPremiacao ||
                regraPedidoControle.bloqueadoPorDesconto ||
                regraPedidoControle.bloqueadoPorDescontoMaximo ||
                regraPedidoControle.bloqueadoPorProcesso ||
                regraPedidoControle.bloqueadoPorEtapaObrigatoria)
            {
                pedido.status = "BLOQUEADO";
                return false;
            }

            // Clearing bloqueado and regraBloqueio here keeps an approved order from carrying
            // older block reasons.
            pedido.aprovado = true;
            pedido.bloqueado = false;
            pedido.status = "APROVADO";
            pedido.regraBloqueio = "";
            return true;
        }

        /// <summary>
        /// Marks the order blocked, clears expedido and records one text line for each raised flag
        /// in regraBloqueio. It always returns false.
        /// </summary>
        public static bool BloquearPedido()
        {

            pedido.aprovado = false;
            pedido.bloqueado = true;
            pedido.expedido = null;



            string[] quebras = { "\r\n" };
            List<string> stringBloqueios = new List<string>();
            if (!string.IsNullOrEmpty(pedido.regraBloqueio) && pedido.regraBloqueio.Trim().Length > 0)
            {
                // Keeps the reasons already stored so that new ones are added to them rather than
                // replacing them.
                stringBloqueios = pedido.regraBloqueio.Trim().Split(quebras, StringSplitOptions.None).ToList();
            }


            if (regraPedidoControle.bloqueadoPorParametro)
                stringBloqueios.Add("PARÂMETRO PEDIDO_BLOQUEADO HABILITADO");

            if (regraPedidoControle.bloqueadoPorLimiteDeCredito)
                stringBloqueios.Add("LIMITE DE CRÉDITO EXCEDIDO");

            if (regraPedidoControle.bloqueadoPorItens)
                stringBloqueios.Add("MARGEM DE LUCRO EXCEDIDA");

            if (regraPedidoControle.bloqueadoPorDesconto)
                stringBloqueios.Add("ITEM COM DESCONTO SOB ANÁLISE");

            if (regraPedidoControle.bloqueadoPorProcesso)
                stringBloqueios.Add("TIPO DE NEGOCIAÇÃO REQUER APROVAÇÃO");

            if (regraPedidoControle.bloqueadoPorDescontoMaximo)
                stringBloqueios.Add("ITEM COM DESCONTO SUPERIOR AO MÁXIMO DA TABELA DE PREÇO");

            if (regraPedidoControle.bloqueadoPorPremiacao)
                stringBloqueios.Add("ITEM COM PREMIAÇÃO SUPERIOR AO ESTIPULADO NA TABELA DE PREÇO");

            if (regraPedidoControle.bloqueadoPorEtapaObrigatoria)
                stringBloqueios.Add("ETAPA DO PROCESSO OBRIGATÓRIA");


            // Distinct drops repeated lines, so blocking again with the same flags does not
            // duplicate reasons. The labels must match AtualizarItensControleBloqueio's checks
            // exactly for the round trip to work.
            pedido.regraBloqueio = string.Join(quebras[0], stringBloqueios.Distinct());
            pedido.status = "BLOQUEADO";



            return false;
        }

        /// <summary>
        /// Restores control flags from the reason lines saved in regraBloqueio, so a reloaded order
        /// can be blocked again with the same reasons. It only sets flags to true and never clears
        /// them, and each line must match a label exactly.
        /// </summary>
        public static void AtualizarItensControleBloqueio()
        {
            string[] quebras = { "\r\n" };
            List<string> bloqueios = new List<string>();

            if (!string.IsNullOrEmpty(pedido.regraBloqueio) && pedido.regraBloqueio.Trim().Length > 0)
            {
                bloqueios = pedido.regraBloqueio.Trim().Split(quebras, StringSplitOptions.None).ToList();
            }

            if (bloqueios.Contains("PARÂMETRO PEDIDO_BLOQUEADO HABILITADO"))
                regraPedidoControle.bloqueadoPorParametro = true;

            if (bloqueios.Contains("LIMITE DE CRÉDITO EXCEDIDO"))
                regraPedidoControle.bloqueadoPorLimiteDeCredito = true;

            if (bloqueios.Contains("MARGEM DE LUCRO EXCEDIDA"))
                regraPedidoControle.bloqueadoPorItens = true;

            if (bloqueios.Contains("ITEM COM DESCONTO SOB ANÁLISE"))
                regraPedidoControle.bloqueadoPorDesconto = true;

            if (bloqueios.Contains("ITEM COM DESCONTO SUPERIOR AO MÁXIMO DA TABELA DE PREÇO"))
                regraPedidoControle.bloqueadoPorDescontoMaximo = true;

            if (bloqueios.Contains("TIPO DE NEGOCIAÇÃO REQUER APROVAÇÃO"))
                regraPedidoControle.bloqueadoPorProcesso = true;

            if (bloqueios.Contains("ITEM COM PREMIAÇÃO SUPERIOR AO ESTIPULADO NA TABELA DE PREÇO"))
                regraPedidoControle.bloqueadoPorPremiacao = true;
        }

        /// <summary>
        /// Only sellers may add or edit orders, and only when the current service's partner is not
        /// blocked. Each failure adds a validation message and returns false, and the seller check
        /// comes first.
        /// </summary>
        public static bool PermiteAdicionarEditarPedido()
        {
            if (!MobileContext.Instance.getIsVendedor())
            {
                RegraGeral.AddMensagemValidacao("Somente Vendedores podem realizar Pedidos.");
                return false;
            }

            if (RegraAtendimento.atendimento.parceiro_bloqueado)
            {
                RegraGeral.AddMensagemValidacao(
                    "O " + MobileContext.Instance.getNomenclaturaProdutor("Parceiro") + " selecionado está bloqueado.");
                return false;
            }

            return true;
        }

    }

}
