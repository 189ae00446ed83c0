/*
 * Builds the due-date installments of the shared static order `pedido` and then adds interest to
 * each installment's total. `recuperaPedidoVencimento` reads the payment condition and its terms
 * and computes a base amount from the item total, adding freight unless the FOB rule excludes it.
 * It then fills `pedido.listPedidoVencimento` in one of three ways: one immediate installment when
 * the partner is term-blocked, a comma-separated list of local days, or the condition's own terms.
 * Amounts are split by `divideParcelas`, and `ajustaValorTotalVencimento` then fills `valorTotal`
 * from `valor`, either at one average-term rate via `aplicaTaxaPedidoVencimento` or at a rate per
 * installment.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.condicaopagamento;
using com.pelnedex.crm.arquitetura.repository.prazocondicaodepagamento;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.prazocondicaodepagamento;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.parceiro;

namespace com.pelnedex.crm.arquitetura.regras.pedido
{
    public partial class RegraPedido
    {

        /// <summary>
        /// Returns (success, code, message) and writes the installments into
        /// `pedido.listPedidoVencimento`. Any exception inside, such as an unparsable day in
        /// `numeroParcelasLocal`, ends in the catch and yields false with a message.
        /// </summary>
        public static System.Tuple<Boolean, DCPedido, String> recuperaPedidoVencimento(long idCondicaoDePagamento, String numeroParcelasLocal = "")
        {
            try
            {
                PedidoVencimento pedidoVencimento = new PedidoVencimento();
                CondicaoDePagamento condicaoDePagamento = condicaoPagamentoDAO.GetPorID(idCondicaoDePagamento);

                // The -1 argument is passed as given; every term found here is a candidate
                // installment.
                List<PrazoCondicaoDePagamento> prazoCondicaoDePagamento = prazoCondicaoPagamentoDAO.findPrazoCondicaoDePagamento(idCondicaoDePagamento, -1);

                //criar vencimento
                if (prazoCondicaoDePagamento == null || prazoCondicaoDePagamento.Count == 0)
                    return new System.Tuple<Boolean, DCPedido, String>(true, DCPedido.SUCESSO, null);

                //valor total pedido - valor do frete sem ajuste
                Decimal valorTotalPedidoSemFrete = GetTotalItens(true);
                // `GetTotalFrete` runs before the FOB test below because it may load
                // `pedido.listPedidoFrete` on first use; that test reads the list directly.
                Decimal valorTotalPedido = valorTotalPedidoSemFrete + GetTotalFrete();

                Decimal valorTotalPedidoCondicaoPagamento;

                //Se FOB e produto industrializado o valor do frete não entra no total base para os vencimentos
                if (VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB && !pedido.freteCif && pedido.listPedidoFrete != null && pedido.listPedidoFrete.Count() > 0)
                    valorTotalPedidoCondicaoPagamento = valorTotalPedidoSemFrete;
                else
                    valorTotalPedidoCondicaoPagamento = valorTotalPedido;

                // All due dates and term lengths count days from the order's registration date.
                DateTime dtProcessamentoVencimentoPedido = pedido.dataCadastro;

                Decimal prazo;
                prazo = 0;

                // The list is replaced only after the early return above, so an order whose
                // condition has no terms keeps whatever installments it already had.
                pedido.listPedidoVencimento = new List<PedidoVencimento>();

                // Term-blocked partner: a single installment for the whole base amount, due on the
                // registration day itself with term 0.
                if (parceiroDAO.BloqueioPrazo(RegraAtendimento.atendimento.idParceiro))
                {
                    Decimal valorTotal = valorTotalPedidoCondicaoPagamento;
                    DateTime dataVencimento;

                    //preenche demais campos de vencimento
                    pedidoVencimento.idPedido = pedido.idPedido;
                    // Links the single installment to the first term only, however many terms the
                    // condition has.
                    pedidoVencimento.idPrazoCondicaoDePagamento = prazoCondicaoDePagamento.First().idPrazoCondicaoDePagamento;
                    pedidoVencimento.valor = valorTotal;
                    pedidoVencimento.valorTotal = valorTotal;

                    dataVencimento = dtProcessamentoVencimentoPedido.AddDays(((double)prazo)).Date;

                    pedidoVencimento.dataVencimento = dataVencimento;
                    pedidoVencimento.dataVencimentoPCP = dataVencimento;

                    pedidoVencimento.prazo = prazo;
                    pedidoVencimento.prazoPCP = prazo;

                    pedido.listPedidoVencimento.Add(pedidoVencimento);
                }
                else
                {
                    Boolean vencimentosPorParcelasLocais = false;

                    // Local days are used only when a non-empty string is given, the condition
                    // does not fix the installment count, and it has no due-day tolerance;
                    // otherwise the condition's terms are used.
                    if (!DCExtension.IsNullOrEmpty(numeroParcelasLocal) && !condicaoDePagamento.numeroParcelasFixo)
                    {

                        if (condicaoDePagamento.toleranciaDiasVencimento == null)
                        {
                            // Recupera as parcelas
                            var dias = numeroParcelasLocal.Split(',');
                            if (dias.Length == 0)
                            {
                                return new System.Tuple<Boolean, DCPedido, String>(true, DCPedido.SUCESSO, null);
                            }

                            var valoresParcelas = divideParcelas(valorTotalPedidoCondicaoPagamento, dias.Length, DCConfiguracoesMonetarias.GetQtdeCasasDecimais(TipoMonetario.PEDIDO));

                            for (int i = 0; i < valoresParcelas.Length; i++)
                            {
                                // Each entry is trimmed, so "30, 60" works, but an empty entry as
                                // in "30,,60" makes `Convert.ToInt32` throw and the whole call
                                // fail. Example: "30, 60, 90" with a base of 300 at two decimals
                                // gives three installments of 100, due 30, 60 and 90 days after
                                // registration.
                                int diasDeVencimento = Convert.ToInt32(dias[i].Trim());

                                DateTime dataVencimento = dtProcessamentoVencimentoPedido.AddDays(((double)diasDeVencimento)).Date;

                                pedidoVencimento = new PedidoVencimento();

                                pedidoVencimento.idPedido = pedido.idPedido;
                                pedidoVencimento.idCondicaoDePagamento = condicaoDePagamento.idCondicaoPagamento;
                                // Every local installment points to the first term of the
                                // condition, since the days come from the caller rather than from
                                // the terms.
                                pedidoVencimento.idPrazoCondicaoDePagamento = prazoCondicaoDePagamento.First().idPrazoCondicaoDePagamento;
                                pedidoVencimento.valor = valoresParcelas[i];
                                pedidoVencimento.valorTotal = valoresParcelas[i];
                                pedidoVencimento.prazo = (Decimal)diasDeVencimento;
                                pedidoVencimento.dataVencimento = dataVencimento;
                                pedidoVencimento.prazoPCP = (Decimal)diasDeVencimento;
                                pedidoVencimento.dataVencimentoPCP = dataVencimento;

                                pedido.listPedidoVencimento.Add(pedidoVencimento);
                            }

                            vencimentosPorParcelasLocais = true;
                        }
                    }

                    if (!vencimentosPorParcelasLocais)
                    {
                        // Terms with neither a fixed date nor a day count are dropped and do not
                        // count in the division, so 3 terms with one empty one split the amount in
                        // two.
                        List<PrazoCondicaoDePagamento> prazosComVencimento = prazoCondicaoDePagamento.Where(s => s.dataVencimento != null || s.diasDeVencimento != null).ToList();
                        // `divideParcelas` returns null for zero terms, but then the loop below
                        // does not run and the list stays empty.
                        var valorParcelaOrigem = divideParcelas(valorTotalPedidoCondicaoPagamento, prazosComVencimento.Count, DCConfiguracoesMonetarias.GetQtdeCasasDecimais(TipoMonetario.PEDIDO));

                        //loop na lista de vencimento do pagamento
                        foreach (PrazoCondicaoDePagamento prazoCpo in prazosComVencimento)
                        {
                            //para cada vencimento criar um pedidoVencimento
                            pedidoVencimento = new PedidoVencimento();

                            pedidoVencimento.idPedido = pedido.idPedido;
                            pedidoVencimento.idCondicaoDePagamento = condicaoDePagamento.idCondicaoPagamento;
                            pedidoVencimento.idPrazoCondicaoDePagamento = prazoCpo.idPrazoCondicaoDePagamento;

                            //Correção quando com resto de divisão se joga na última parcela
                            int index = prazosComVencimento.IndexOf(prazoCpo);

                            // `index` keeps the term and the split array aligned, so the rounding
                            // remainder that `divideParcelas` puts in the last slot lands on the
                            // last dated term.
                            pedidoVencimento.valor = valorParcelaOrigem[index];
                            pedidoVencimento.valorTotal = valorParcelaOrigem[index];

                            if (prazoCpo.dataVencimento != null)
                            {
                                // A fixed date overrides the day count; the term is the whole days
                                // between registration and that date, and it is negative when the
                                // date is earlier.
                                int prazo2 = Convert.ToInt32((Convert.ToDateTime(prazoCpo.dataVencimento) - dtProcessamentoVencimentoPedido).Days);

                                DateTime dataVencimento = prazoCpo.dataVencimento.Value;

                                pedidoVencimento.dataVencimento = dataVencimento;
                                pedidoVencimento.prazo = (Decimal)prazo2;

                                pedidoVencimento.dataVencimentoPCP = dataVencimento;
                                pedidoVencimento.prazoPCP = (Decimal)prazo2;
                            }
                            else if (prazoCpo.diasDeVencimento != null)
                            {
                                // Unlike the local-days branch, this date keeps the time of day of
                                // the registration date.
                                int diasDeVencimento = Convert.ToInt32(prazoCpo.diasDeVencimento.Value);

                                DateTime dataVencimento = dtProcessamentoVencimentoPedido.AddDays(((double)diasDeVencimento));

                                pedidoVencimento.dataVencimento = dataVencimento;
                                pedidoVencimento.prazo = (Decimal)diasDeVencimento;

                                pedidoVencimento.dataVencimentoPCP = dataVencimento;
                                pedidoVencimento.prazoPCP = (Decimal)diasDeVencimento;
                            }

                            pedido.listPedidoVencimento.Add(pedidoVencimento);
                        }
                    }
                }

                // With this flag the first installment takes `dataVencimentoParcelaUnica` and its
                // term is recomputed, and interest adjustment is skipped. `.Value` throws on an
                // empty value, which lands in the catch.
                if (condicaoDePagamento.ReprocessarPrecoBaseVencimentos)
                {
                    pedido.listPedidoVencimento[0].dataVencimento = dataVencimentoParcelaUnica;
                    pedido.listPedidoVencimento[0].prazo = dataVencimentoParcelaUnica.Value.Subtract(dtProcessamentoVencimentoPedido).Days;
                    return new System.Tuple<Boolean, DCPedido, String>(true, DCPedido.SUCESSO, null);
                }

                //Ajusta juros caso necessário com base na condição de pagamento
                ajustaValorTotalVencimento(condicaoDePagamento, pedido.listPedidoVencimento, false);

                return new System.Tuple<Boolean, DCPedido, String>(true, DCPedido.SUCESSO, null);
            }
            catch (Exception e)
            {

                // Reports the exception before building the failure tuple.
                DCUtils.EnviaInsights(e, "Problemas ao recuperar os vencimentos", null, null);

                return new System.Tuple<Boolean, DCPedido, String>(false, DCPedido.SUCESSO, "Problemas ao recuperar os vencimentos:" + e.Message);
            }
        }

       

        /// <summary>
        /// Loads the order's freight rows on first use and caches them on `pedido`;
        /// `RemontarFreteVencimento` runs only when rows are found. If the lookup returns null, the
        /// list stays null, 0 is returned and the next call queries again. Null freight values
        /// count as 0.
        /// </summary>
        public static Decimal GetTotalFrete()
        {
            if (pedido.listPedidoFrete == null)
            {
                pedido.listPedidoFrete = pedidoFreteDAO.findPedidoFretePorPedido(pedido.idPedido);

                if (pedido.listPedidoFrete != null && pedido.listPedidoFrete.Count > 0)
                    RemontarFreteVencimento();
            }

            List<PedidoFrete> frete = pedido.listPedidoFrete;
            if (frete == null)
                return Decimal.Zero;
            return frete.Sum(s => s.Valor.GetValueOrDefault());
        }

        /// <summary>
        /// Splits `total` into equal rounded shares and adds any rounding difference to the last
        /// one, so the shares always add up to `total`. Example: 100 in 3 at 2 decimals gives 33.33
        /// and 33.33, and the last becomes 33.33 + 0.01 = 33.34. Zero installments returns null.
        /// </summary>
        public static Decimal[] divideParcelas(Decimal total, int numParcelas, int qtdCasasDecimais)
        {
            if (numParcelas == 0)
                return null;

            Decimal[] parcelas = new Decimal[numParcelas];
            Decimal somatorioParcelas;
            somatorioParcelas = 0;
            for (int i = 0; i < numParcelas; i++)
            {
                parcelas[i] = Math.Round((total / numParcelas), qtdCasasDecimais);
                somatorioParcelas = somatorioParcelas + parcelas[i];
            }

            if (total != somatorioParcelas)
                parcelas[numParcelas - 1] = parcelas[numParcelas - 1] + (total - somatorioParcelas);

            return parcelas;
        }

        /// <summary>
        /// Loads the condition by id and delegates; an empty list returns before that lookup.
        /// </summary>
        public static void ajustaValorTotalVencimento(Int64 IDCondicaoDePagamento, List<PedidoVencimento> parcelas, bool bolAlteraValorParcela = false)
        {
            if (parcelas == null || parcelas.Count() == 0)
                return;

            ajustaValorTotalVencimento(condicaoPagamentoDAO.GetPorID(IDCondicaoDePagamento), parcelas, bolAlteraValorParcela);
        }

        /// <summary>
        /// Fills each installment's `valorTotal` from its `valor` plus interest. Nothing changes
        /// for an empty list, for conditions that reprocess prices (their totals were already set),
        /// or for an order whose items plus freight total zero.
        /// </summary>
        public static void ajustaValorTotalVencimento(CondicaoDePagamento condicaoDePagamento, List<PedidoVencimento> parcelas, bool totalSemAjuste)
        {
            //Se não tem itens no pedido não tem nada que fazer
            if (parcelas == null || parcelas.Count == 0)
                return;

            //caso condição de pagamento seja reprocessar percentuais, foi calculado anteriormente
            if (condicaoDePagamento.ReprocessarPrecoBaseVencimentos)
                return;

            //Total dos itens do pedido
            Decimal totalItens = GetTotalItens(true);

            //total do frete
            Decimal totalFrete = GetTotalFrete();

            //se não existirem itens, não tem o que corrigir
            if ((totalItens + totalFrete) == 0)
                return;

            //Verifica se o Juros é sobre o prazo médio
            if (condicaoDePagamento.JurosSobrePrazoMedio)
            {
                //Calcula o preco total do pedido utilizando o prazoMedio da condicaoDePagamento
                decimal prazoMedio = Convert.ToDecimal(parcelas.Where(s => s.prazo != null).Average(s => s.prazo));

                // The average term is computed before this check. Installments with a null term
                // are left out of it, and if all are null the average converts to 0.
                if (condicaoDePagamento.prazoMedio == null)
                    return;

                //calcula novo valor total sobre o prazoMedio
                decimal totalFinanceiro = Convert.ToDecimal(getTaxaAjustePorPrazoMedio(condicaoDePagamento, prazoMedio));

                //Recalcula o Pedido Vencimento a partir da taxa do prazo médio
                aplicaTaxaPedidoVencimento(parcelas, totalFinanceiro, condicaoDePagamento.JurosDistribuidos);
            }
            else
            {
                Decimal juroDistribuido;
                juroDistribuido = 0;

                foreach (PedidoVencimento parcela in parcelas)
                {
                    decimal? valorParcela = parcela.valor;
                    decimal? prazoOrigem = parcela.prazo;

                    decimal? prazoPCP = parcela.prazoPCP;
                    decimal taxa;

                    taxa = Convert.ToDecimal(getTaxaAjustePorParcela(condicaoDePagamento, prazoPCP, prazoOrigem));

                    //Nao distribui o calculo para as parcelas
                    if (!condicaoDePagamento.JurosDistribuidos)
                    {
                        // Without distribution each installment bears its own interest; a null
                        // `valor` leaves `valorTotal` null.
                        parcela.valorTotal = (valorParcela * taxa) + valorParcela;
                    }
                    else
                        juroDistribuido += valorParcela.GetValueOrDefault() * taxa;
                }

                // With distribution the summed interest is split equally over all installments
                // whatever their size. Example: `valor` 100 and 200 with interest 10 and 5 gives
                // 15, so both get 7.5: 107.5 and 207.5.
                if (condicaoDePagamento.JurosDistribuidos)
                {
                    decimal totalVencimento = parcelas.AsEnumerable().Sum(p => p.valor.GetValueOrDefault());
                    totalVencimento += juroDistribuido;

                    // The count includes installments with a null `valor`, which still take a
                    // share.
                    Decimal fracao = juroDistribuido / parcelas.Count;
                    foreach (PedidoVencimento parcela in parcelas)
                    {
                        parcela.valorTotal = parcela.valor + fracao;
                    }

                    Decimal somaVencimentoCalcDistribuido = parcelas.AsEnumerable().Sum(p => p.valorTotal.GetValueOrDefault());

                    // Any difference left by the division is moved onto the last installment so
                    // the totals match the principal plus interest.
                    if (totalVencimento != somaVencimentoCalcDistribuido)
                    {
                        //Nao tem motivo para comparar com 0.01, se tiver diferente sempre correcao
                        parcelas[parcelas.Count - 1].valorTotal = parcelas[parcelas.Count - 1].valorTotal.Value + (totalVencimento - somaVencimentoCalcDistribuido);
                    }
                }
            }
        }

        /// <summary>
        /// Raises 1 + taxa/100 to the power 0.0333… and subtracts 1, using double arithmetic. The
        /// result is a fraction, not a percentage: an input of 3 gives about 0.000986.
        /// </summary>
        public static Decimal getTaxaJuroDiaria(Decimal taxa)
        {
            double txt = (double)taxa;
            double taxaJuroDiaria = Convert.ToDouble(Math.Pow(1 + (txt / 100), 0.03333333333333333) - 1);
            return Convert.ToDecimal(taxaJuroDiaria);
        }

        [Obsolete]
        public static Decimal calculaJuroComposto(Decimal taxaJuroDiaria, Decimal numeroDeDias, Decimal valorTotal)
        {
            //Calcula o juro composto
            double valorTotalPedidoCalculado = (double)valorTotal * getTaxaJuroComposto(taxaJuroDiaria, numeroDeDias);
            //Calcula o juro financeiro
            double juroFinanceiro = valorTotalPedidoCalculado - (double)valorTotal;

            return Convert.ToDecimal(juroFinanceiro);
        }
        [Obsolete]
        public static Decimal calculaJuroSimples(Decimal taxaJuroDiaria, Decimal numeroDeDias, Decimal valorTotal)
        {
            //Calcula o juro simples
            double valorTotalPedidoCalculado = (double)valorTotal * getTaxaJuroSimples(taxaJuroDiaria, numeroDeDias);
            //Calcula o juro financeiro
            double juroFinanceiro = valorTotalPedidoCalculado - (double)valorTotal;

            return Convert.ToDecimal(juroFinanceiro);
        }

        /// <summary>
        /// Applies one rate to all installments. Every product and sum is rounded to 5 decimals,
        /// and installments with a null `valor` end with a null `valorTotal`.
        /// </summary>
        public static void aplicaTaxaPedidoVencimento(List<PedidoVencimento> parcelas, decimal taxa, bool jurosDistribuidos)
        {
            // The rate itself is rounded first, so rates that differ only after the fifth decimal
            // give the same totals.
            taxa = Math.Round(taxa, 5);

            if (!jurosDistribuidos)
            {
                //Cada vencimento recebe o total + o acrescimo
                foreach (PedidoVencimento parcela in parcelas)
                {
                    parcela.valorTotal = null;
                    if (parcela.valor != null)
                    {
                        decimal p = parcela.valor.Value;
                        // Example: `valor` 100 at rate 0.015 gives 100 + 1.5 = 101.5.
                        p = p + (p * taxa);
                        p = Math.Round(p, 5);
                        parcela.valorTotal = p;
                    }
                }
            }
            else
            {
                // In distributed mode the interest of all installments is pooled and shared
                // equally instead of staying with each installment.
                decimal totalJurosCorrecao = 0;

                foreach (PedidoVencimento parcela in parcelas)
                {
                    parcela.valorTotal = null;
                    if (parcela.valor != null)
                    {
                        decimal p = parcela.valor.Value;
                        p = p * taxa;
                        p = Math.Round(p, 5);

                        totalJurosCorrecao += p;
                    }
                }

                decimal totalOriginal;
                totalOriginal = parcelas.AsEnumerable().Sum(p => p.valor.GetValueOrDefault());
                totalOriginal = totalOriginal + totalJurosCorrecao;
                totalOriginal = Math.Round(totalOriginal, 5);

                // Example: three installments of 100 with pooled interest 1 give 0.33333 each. The
                // expected total is 301 but the recalculated total is 300.99999, so the check
                // below adds 0.00001 to the last installment.
                decimal valorParcelaComCorrecao = totalJurosCorrecao / parcelas.Count;
                valorParcelaComCorrecao = Math.Round(valorParcelaComCorrecao, 5);

                foreach (PedidoVencimento parcela in parcelas)
                {
                    if (parcela.valor != null)
                    {
                        decimal p = parcela.valor.Value;
                        p = p + valorParcelaComCorrecao;
                        p = Math.Round(p, 5);
                        parcela.valorTotal = p;
                    }
                }

                decimal totalRecalculado = parcelas.AsEnumerable().Sum(p => p.valorTotal.GetValueOrDefault());
                totalRecalculado = Math.Round(totalRecalculado, 5);

                if (totalOriginal != totalRecalculado)
                {
                    // The last installment absorbs the rounding difference so the sum of
                    // `valorTotal` matches the principal plus the pooled interest.
                    parcelas[parcelas.Count - 1].valorTotal = parcelas[parcelas.Count - 1].valorTotal.Value + (totalOriginal - totalRecalculado);
                }
            }
        }
    }
}
