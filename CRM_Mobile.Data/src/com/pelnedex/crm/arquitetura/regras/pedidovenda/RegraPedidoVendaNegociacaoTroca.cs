/*
 * Works out and keeps the barter (troca) negotiation of the sales order held in
 * RegraPedidoVendaNegociacao.pedidoVenda, a static that most methods here read instead of taking
 * the order as a parameter. GetValoresNegociacaoTroca turns the fixed commodity price into a net
 * price by taking off FUNRURAL, SENAR, FACS and FETHAB. It then derives the commodity quantity to
 * deliver from the order's product total. The Reprocessar methods recompute these values and store
 * them through SalvarPedidoVendaNegociacaoTroca. That method saves only when AlterouRegistro sees
 * a change and ValidarCommodity accepts the record, and it then rebuilds the barter due dates.
 */
using System;
using com.pelnedex.crm.domain.pedidovenda;
using com.pelnedex.crm.arquitetura.repository.pedidovenda;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.impostotroca;
using com.pelnedex.crm.arquitetura.repository.cotacaoptax;
using com.pelnedex.crm.domain.condicaotabelaprecotroca;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.arquitetura.regras.pedidovenda
{
    public class RegraPedidoVendaNegociacaoTroca
    {
        /// <summary>
        /// A null repository result or a null troca flag both count as not barter.
        /// </summary>
        public static bool IsTroca(long idCondicaoDePagamento, long idTabelaDePreco)
        {
            return PedidoVendaNegociacaoTrocaRepository.Instance.IsCondicaoTabelaPrecoIsTroca(idCondicaoDePagamento, idTabelaDePreco)?.troca ?? false;
        }
        /// <summary>
        /// Returns an object that only has totalProdutos set when no price condition is found, so
        /// callers cannot tell a real zero net value from a missing condition by the numbers alone.
        /// valorLiquidoModificado, when given, replaces the condition's fixed value as the base for
        /// the deductions.
        /// </summary>
        public static async Task<ValoresNegociacaoTroca> GetValoresNegociacaoTroca(long idCondicaoTabelaPrecoTroca, long idLocalFaturamento, long idCultura, decimal? valorLiquidoModificado = null)
        {
            var imptoTroca = await PedidoVendaNegociacaoTrocaRepository.Instance.GetImpostoTroca(idCultura, idLocalFaturamento);
            var ctpTroca = await PedidoVendaNegociacaoTrocaRepository.Instance.GetCotacao(idCondicaoTabelaPrecoTroca);

            // Product total of the current order; it is the numerator of quantidadeEntregar below.
            var totalprodutos = RegraPedidoVendaNegociacao.TratarDecimal(await RegraPedidoVendaNegociacao.GetTotalItens(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda, false));

            if (ctpTroca == null)
            {
				return new ValoresNegociacaoTroca
					{
						totalProdutos = totalprodutos
					};
            }

            // The pre-fixed value counts only when the condition has a PTAX quote; otherwise it is
            // zero. preFixadoLabel further down still carries the raw value.
            decimal preFixado = ctpTroca?.cotacaoPTAX == null ? 0 : (ctpTroca?.preFixado ?? 0);
            decimal preFixadoDollar = ctpTroca?.preFixadoDollar ?? 0;
			decimal valorFixaxaoReais = RegraPedidoVendaNegociacao.TratarDecimal(ctpTroca?.valorFixaxaoReais ?? 0);
            decimal cotacaoPtax = RegraPedidoVendaNegociacao.TratarDecimal(ctpTroca?.cotacaoPTAX ?? 0);
			decimal facs = RegraPedidoVendaNegociacao.TratarDecimal(imptoTroca?.facs ?? 0);
			decimal fetHab = RegraPedidoVendaNegociacao.TratarDecimal(imptoTroca?.fetHab ?? 0);
			decimal funRural = RegraPedidoVendaNegociacao.TratarDecimal(imptoTroca?.funRural ?? 0);
			decimal senar = RegraPedidoVendaNegociacao.TratarDecimal(imptoTroca?.senar ?? 0);
			// With no tax record, modalidade becomes -1, which is not 0, so FUNRURAL is still
			// deducted.
			var modalidade = (decimal)(imptoTroca?.modalidade ?? -1);

            // For a dollar price table, the fixed FACS and FETHAB amounts are turned into dollars
            // with the PTAX quote on the order's creation date. For example, FACS 0.50 at a quote
            // of 5 gives 0.1. A zero quote zeroes both, which avoids a division by zero.
            if (1 == PedidoVendaNegociacaoTrocaRepository.Instance.TabelaDePrecoIsDolar(RegraPedidoVendaNegociacao.pedidoVenda.idTabelaDePreco.Value))
            {
                var cotacao = CotacaoPtaxRepository.Instance.GetCotacaoPorData(RegraPedidoVendaNegociacao.pedidoVenda.dataCadastro);

                if (cotacao == 0)
                {
                    facs = 0;
                    fetHab = 0;
                }
                else
                {
                    facs = Math.Round(facs / cotacao, 5);
                    fetHab = Math.Round(fetHab / cotacao, 5);
                }
            }

            var piMin = ctpTroca.percentualInicial;
            var piMax = ctpTroca.percentualFinal;

            if (valorLiquidoModificado != null)
            {
                valorFixaxaoReais = (decimal)valorLiquidoModificado;
            }

            // Modalidade 0 exempts FUNRURAL. SENAR is charged on the value left after FUNRURAL.
            // Example: fixed 100, FUNRURAL 1.5%, SENAR 0.2%, FACS 0.5, FETHAB 0.3 gives 1.5, then
            // 98.5 × 0.002 = 0.197, and a net value of 100 − 2.497 = 97.503.
            var vpFunrural = modalidade == 0 ? 0 : Math.Round((valorFixaxaoReais * (funRural / 100m)), 5);
            var vpSenar = Math.Round(((valorFixaxaoReais - vpFunrural) * (senar / 100m)), 5);
			var valorLiquido = valorFixaxaoReais - (vpFunrural + vpSenar + facs + fetHab);

            // Deductions larger than the fixed value are clamped, so the net value is never
            // negative.
            if (valorLiquido < 0)
            {
                valorLiquido = 0;
            }

            var valorCommodity = DCUtils.Dividir(valorLiquido, cotacaoPtax);
            // Quantity to deliver is the product total over the net price, e.g. 9750.30 / 97.503 =
            // 100; a zero net value gives zero instead of dividing.
            var quantidadeEntregar = RegraPedidoVendaNegociacao.TratarDecimal(valorLiquido == 0 ? 0 : (totalprodutos / valorLiquido));

            return new ValoresNegociacaoTroca
			{
				valorCommodity = valorCommodity,
				valorFixaxaoReais = valorFixaxaoReais,
				cotacaoPtax = cotacaoPtax,
				valorLiquido = valorLiquido,
				quantidadeEntregar = quantidadeEntregar,
                preFixadoLabel = ctpTroca.preFixado,
                preFixado = preFixado,
                preFixadoDollar = preFixadoDollar,
                totalProdutos = totalprodutos
			};
        }
        /// <summary>
        /// Does nothing unless the current order is flagged as barter and has a stored negotiation.
        /// idLocalFaturamento and idCondicaoTabelaPrecoTroca must have values, or .Value throws.
        /// </summary>
        public static async Task ReprocessarQuantidadeEntregar()
        {
            PedidoVendaNegociacaoTroca vdaNegociacaoTroca = null;

            if (RegraPedidoVendaNegociacao.pedidoVenda.troca)
            {
                vdaNegociacaoTroca = await PedidoVendaNegociacaoTrocaRepository.Instance
                                                                               .GetNegociacaoTroca(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda);
            }

            if (vdaNegociacaoTroca != null)
            {
                // The stored net value, not the freshly computed one, is the divisor here; only
                // the product total comes from the recalculation.
                var valorLiquido = vdaNegociacaoTroca.valorLiquido ?? 0;
                var idLocalFaturamento = RegraPedidoVendaNegociacao.pedidoVenda.idLocalFaturamento.Value;
                var condTaxPr = vdaNegociacaoTroca.idCondicaoTabelaPrecoTroca.Value;
                var idCultura = vdaNegociacaoTroca.idCultura;

                decimal quantidadeEntregar = 0;

                var valoresNegociacaoTroca = await RegraPedidoVendaNegociacaoTroca.GetValoresNegociacaoTroca(condTaxPr, idLocalFaturamento, idCultura);

                if (valorLiquido != 0)
                {
                    quantidadeEntregar = RegraPedidoVendaNegociacao.TratarDecimal(valoresNegociacaoTroca.totalProdutos / valorLiquido);
                }

                // Writes the quantity straight through the repository, bypassing the change check
                // and validation in SalvarPedidoVendaNegociacaoTroca.
                PedidoVendaNegociacaoTrocaRepository.Instance.SalvarQuantidadeEntregar(vdaNegociacaoTroca.idPedidoVendaNegociacaoTroca, quantidadeEntregar);
            }
        }

        /// <summary>
        /// Expects the current order to already have a negotiation record; a missing record makes
        /// the property accesses below throw.
        /// </summary>
        public static async Task ReprocessarValorCommodity()
        {
            var idLocalFaturamento = RegraPedidoVendaNegociacao.pedidoVenda.idLocalFaturamento.Value;
            var pedidoVendaNegTroca = await PedidoVendaNegociacaoTrocaRepository.Instance
                                                                                .GetNegociacaoTroca(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda);
            var valoresNegociacaoTroca = await GetValoresNegociacaoTroca(pedidoVendaNegTroca.idCondicaoTabelaPrecoTroca.Value
                                                                        , idLocalFaturamento
                                                                        , pedidoVendaNegTroca.idCultura);
			// The price condition is fetched again because, without it, GetValoresNegociacaoTroca
			// returns mostly zeros, and those must not overwrite the stored record.
			if (valoresNegociacaoTroca == null || await PedidoVendaNegociacaoTrocaRepository.Instance.GetCotacao(pedidoVendaNegTroca.idCondicaoTabelaPrecoTroca.Value) == null)
			{
				return;
			}
            
            pedidoVendaNegTroca.valorCommodity = valoresNegociacaoTroca.valorCommodity;
            pedidoVendaNegTroca.valorFixado = valoresNegociacaoTroca.valorFixaxaoReais;
            pedidoVendaNegTroca.valorPtax = valoresNegociacaoTroca.cotacaoPtax;
            pedidoVendaNegTroca.valorLiquido = valoresNegociacaoTroca.valorLiquido;
            pedidoVendaNegTroca.quantidadeEntregar = valoresNegociacaoTroca.quantidadeEntregar;
            // Dollar orders keep the raw pre-fixed value (preFixadoLabel); real orders keep the
            // value that was zeroed when there is no PTAX quote.
            pedidoVendaNegTroca.preFixadoReais = RegraPedidoVendaNegociacao.pedidoVenda.dolar ? valoresNegociacaoTroca.preFixadoLabel : valoresNegociacaoTroca.preFixado;

            pedidoVendaNegTroca.preFixadoDollar = valoresNegociacaoTroca.preFixadoDollar;

            await SalvarPedidoVendaNegociacaoTroca(pedidoVendaNegTroca);
        }
		/// <summary>
		/// Deletes only when a record exists for the order.
		/// </summary>
		public static void ExcluirNegociacaoTroca(long idPedidoVenda)
		{
			if (PedidoVendaNegociacaoTrocaRepository.Instance.ExistePedidoVendaNegociacaoTrocaNoPedidoVenda(idPedidoVenda))
			{
				PedidoVendaNegociacaoTrocaRepository.Instance.Excluir(idPedidoVenda);
			}
		}
        /// <summary>
        /// A missing record shows the "inform barter negotiation" message and clears the flag that
        /// locks fields when the order is finished.
        /// </summary>
        public static async Task<bool> ValidarNegociacaoTroca(long idPedidoVenda)
        {
            var vdaNegTroca = await PedidoVendaNegociacaoTrocaRepository.Instance.GetNegociacaoTroca(idPedidoVenda);

			if (vdaNegTroca == null)
			{
                RegraPedidoVendaNegociacao.VerificaSeBloqueiaCamposAoFinalizarPedido = false;
				DCUtils.MostraMensagem("TRDZ_MSG_Pedido_InformeNegociacaoTroca");
			    return false;
			}

		    if (!(await ValidarCommodity(vdaNegTroca)))
		    {
		        return false;
		    }

		    return true;
        }
		/// <summary>
		/// Looks the record up by the current order's id and shows the same "inform" message when
		/// none is found.
		/// </summary>
		public static bool ExistePedidoVendaNegociacaoTrocaNoPedidoVenda(long idPedidoVenda)
        {
			if (!PedidoVendaNegociacaoTrocaRepository.Instance.ExistePedidoVendaNegociacaoTrocaNoPedidoVenda(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda))
			{
			    DCUtils.MostraMensagem("TRDZ_MSG_Pedido_InformeNegociacaoTroca");
				return false;
			}
            
            return true;
        }
        /// <summary>
        /// A record with no price condition passes without any check. Checks run in order and only
        /// the first failure shows its message. The fixed value must lie in a band around the
        /// condition's value: with value 100, piMin 5 and piMax 10, anything from 95 to 110 is
        /// accepted.
        /// </summary>
        private static async Task<bool> ValidarCommodity(PedidoVendaNegociacaoTroca troca)
        {
	        if (troca?.idCondicaoTabelaPrecoTroca == null)
	        {
	            return true;
	        }

	        var ctpTroca = await PedidoVendaNegociacaoTrocaRepository.Instance.GetCotacao(troca.idCondicaoTabelaPrecoTroca.Value);

	        var valorFixaxaoReais = RegraPedidoVendaNegociacao.TratarDecimal(ctpTroca?.valorFixaxaoReais ?? 0);
	        decimal piMin = ctpTroca?.percentualInicial ?? 0;
	        decimal piMax = ctpTroca?.percentualFinal ?? 0;

			var valorFixadoDigitado = troca.valorFixado;
			var valorFixaxaoReaisComPercentualMinimo = RegraPedidoVendaNegociacao.TratarDecimal(valorFixaxaoReais - (valorFixaxaoReais) * (piMin / 100));
			var valorFixaxaoReaisComPercentualMaximo = RegraPedidoVendaNegociacao.TratarDecimal( valorFixaxaoReais + (valorFixaxaoReais) * (piMax / 100));

			if (valorFixadoDigitado < valorFixaxaoReaisComPercentualMinimo)
			{
				DCUtils.MostraMensagem("TRDZ_MSG_Pedido_ValorInformadoExcedeMinimoCommodity");
				return false;
			}
			else if (valorFixadoDigitado > valorFixaxaoReaisComPercentualMaximo)
			{
				DCUtils.MostraMensagem("TRDZ_MSG_Pedido_ValorInformadoExcedeMaximoCommodity");
				return false;
			}
			else if (troca.dataInicioEntrega.Date < RegraPedidoVendaNegociacao.pedidoVenda.dataCadastro.Date)
			{
				DCUtils.MostraMensagem("TRDZ_MSG_Pedido_DataDeEntregaDaCommodityAnteriorADataDoPedidoVenda");
				return false;
			}
            else if (troca.dataFimEntrega != null && troca.dataFimEntrega.Value.Date < troca.dataInicioEntrega.Date)
            {
                DCUtils.MostraMensagem("TRDZ_MSG_Pedido_dataFimEntregaNaoPodeSerMenorQueInicio");
                return false;
            }
            else if (troca.quantidadeEntregar > 99999999)
            {
                DCUtils.MostraMensagem("TRDZ_MSG_Pedido_QuantidadeEntregarTrocaExcedida");
                 return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true without saving or rebuilding due dates when nothing changed. Any exception
        /// is sent to DCUtils.EnviaInsights and reported as false.
        /// </summary>
        public static async Task<bool> SalvarPedidoVendaNegociacaoTroca(PedidoVendaNegociacaoTroca pedidoVendaNegociacaoTroca)
        {
            try
			{
				if(!await AlterouRegistro(pedidoVendaNegociacaoTroca))
				{
					return true;
				}

				if (!(await ValidarCommodity(pedidoVendaNegociacaoTroca)))
				{
					return false;
				}

				if (!PedidoVendaNegociacaoTrocaRepository.Instance.Salvar(pedidoVendaNegociacaoTroca))
				{
					DCUtils.MostraMensagem("TRDZ_MSG_CRM_Mensagem_SalvoComErro");
					return false;
				}
				
				// The barter due dates are rebuilt only after a successful save, because they
				// depend on the stored negotiation.
				await RegraPedidoVendaVencimento.RemontarVencimentoTroca(pedidoVendaNegociacaoTroca.idPedidoVenda, false);
			}
			catch (Exception ex)
			{
				DCUtils.EnviaInsights(ex);
				return false;
			}
            return true;
        }
		/// <summary>
		/// Treats a null argument or a missing stored record as changed, so a new record goes on to
		/// validation and saving. Otherwise it compares the listed fields one by one with Equals;
		/// any field not listed can change without triggering a save.
		/// </summary>
		public static async Task<bool> AlterouRegistro(PedidoVendaNegociacaoTroca pedidoVendaNegociacaoTroca)
		{
			if (pedidoVendaNegociacaoTroca == null)
			{
				return true;
			}
			var vdaNegTroca = await PedidoVendaNegociacaoTrocaRepository.Instance.GetNegociacaoTroca(pedidoVendaNegociacaoTroca.idPedidoVenda);

			if (vdaNegTroca == null)
			{
				return true;
			}
            if (!vdaNegTroca.idCondicaoTabelaPrecoTroca.Equals(pedidoVendaNegociacaoTroca.idCondicaoTabelaPrecoTroca))
            {
                return true;
            }
            if (!vdaNegTroca.idCultura.Equals(pedidoVendaNegociacaoTroca.idCultura))
            {
                return true;
            }
			if (!vdaNegTroca.valorFixado.Equals(pedidoVendaNegociacaoTroca.valorFixado))
			{
				return true;
			}
			if (!vdaNegTroca.valorLiquido.Equals(pedidoVendaNegociacaoTroca.valorLiquido))
			{
				return true;
			}
			if (!vdaNegTroca.dataInicioEntrega.Equals(pedidoVendaNegociacaoTroca.dataInicioEntrega))
			{
				return true;
			}
			if (!vdaNegTroca.dataFimEntrega.Equals(pedidoVendaNegociacaoTroca.dataFimEntrega))
			{
				return true;
			}
			if (!vdaNegTroca.quantidadeEntregar.Equals(pedidoVendaNegociacaoTroca.quantidadeEntregar))
			{
				return true;
			}
			if (!vdaNegTroca.valorPtax.Equals(pedidoVendaNegociacaoTroca.valorPtax))
			{
				return true;
			}
			if (!vdaNegTroca.valorCommodity.Equals(pedidoVendaNegociacaoTroca.valorCommodity))
			{
				return true;
			}
            if (!vdaNegTroca.preFixadoReais.Equals(pedidoVendaNegociacaoTroca.preFixadoReais))
            {
                return true;
            }
            if (!vdaNegTroca.preFixadoDollar.Equals(pedidoVendaNegociacaoTroca.preFixadoDollar))
            {
                return true;
            }

            if (!vdaNegTroca.idLocalEntrega.Equals(pedidoVendaNegociacaoTroca.idLocalEntrega))
			{
				return true;
			}

			return false;
		}

        /// <summary>
        /// When the repository finds no valid FUNRURAL collection method for the partner, a message
        /// using the producer term for "Parceiro" is shown.
        /// </summary>
        public static bool ValidaModalidadeRecolhimentoFUNRURALVigente(long idParceiro)
        {
            var isValido = PedidoVendaNegociacaoTrocaRepository.Instance.ValidaModalidadeRecolhimentoFUNRURALVigente(idParceiro);
            if (!isValido)
            {
                DCUtils.MostraMensagem("TRDZ_MSG_Pedido_ParceiroSemModalidadeFunruralVigente", DCMessagePosition.CENTER, MobileContext.Instance.getNomenclaturaProdutor("Parceiro"));
            }

            return isValido;
        }

        /// <summary>
        /// Result of GetValoresNegociacaoTroca; when no price condition exists, every property
        /// except totalProdutos stays zero.
        /// </summary>
        public class ValoresNegociacaoTroca
		{
			public decimal valorCommodity { get; set; }
			public decimal valorFixaxaoReais { get; set; }
			public decimal cotacaoPtax { get; set; }
			public decimal valorLiquido { get; set; }
			public decimal quantidadeEntregar { get; set; }
            /// <summary>
            /// Pre-fixed value taken straight from the condition, even when there is no PTAX quote,
            /// unlike preFixado.
            /// </summary>
            public decimal preFixadoLabel { get; set; }
            public decimal preFixado { get; set; }
            public decimal preFixadoDollar { get; set; }
            public decimal totalProdutos { get; set; }
		}
	}
}
