/*
 * Keeps the installments (vencimentos) of the order held in RegraPedido.pedido consistent: saving
 * a single installment, adding or removing one and re-splitting the order total, and validating
 * terms, dates and amounts against the payment condition and the service start date in
 * RegraAtendimento.atendimento. Add and remove both read the stored installments, delete them all
 * through RegraPedido.ExcluirVencimentos and save the whole list again under fresh ids. Validation
 * failures add text to RegraGeral's validation messages and return false, and exceptions raised
 * inside add and remove are reported the same way. Credit limit figures are written into
 * RegraPedido.regraPedidoControle. Many methods read the current order from RegraPedido.pedido, so
 * it must be set before they are called.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.geral;
using com.pelnedex.crm.arquitetura.repository.condicaopagamento;
using com.pelnedex.crm.arquitetura.repository.controlelimitecredito;
using com.pelnedex.crm.arquitetura.repository.limitecreditoparceiro;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.prazocondicaodepagamento;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.domain.controlelimitecredito;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.prazocondicaodepagamento;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.regras.pedido
{
    public class RegraPedidoVencimento
    {
        /// <summary>
        /// Shared repository singletons used by the static methods; other lines reach the same
        /// Instance properties directly.
        /// </summary>
        private static CotacaoVencimentoRepository pedidoVencimentoDAO = CotacaoVencimentoRepository.Instance;
        private static PrazoCondicaoDePagamentoRepository prazoCondicaoDePagamentoDAO = PrazoCondicaoDePagamentoRepository.Instance;

        /// <summary>
        /// Persists one installment only when AlterouRegistros sees a change, and otherwise returns
        /// true without touching storage. A -1 id marks a new record, which gets the next DralaTra
        /// id for key PEDIDOVENCIMENTO. The installment is tied to the current order before saving,
        /// and a failed save adds a validation message and returns false.
        /// </summary>
        public static bool SalvarOuAtualizar(PedidoVencimento pedidoVencimento)
        {
            if (!AlterouRegistros(pedidoVencimento))
            {
                return true;
            }

            if (pedidoVencimento.idPedidoVencimento == -1)
            {
                pedidoVencimento.idPedidoVencimento = DralaTra.getInstance().getNextID("PEDIDOVENCIMENTO");
            }

            pedidoVencimento.idPedido = RegraPedido.pedido.idPedido;

            if (!CotacaoVencimentoRepository.Instance.Salvar(pedidoVencimento))
            {
                RegraGeral.AddMensagemValidacao("Não foi possível salvar o Vencimento.");
                return false;
            }

            // Reads the total held for this id in the current order's in-memory list; when no
            // entry matches, FirstOrDefault yields null, so any non-null new total counts as
            // changed. When the totals differ, every in-memory installment's valorTotal is written
            // back through UpdateValorTotal so stored totals follow the list.
            decimal? valorTotalAntigoDoVencimento = RegraPedido.pedido.listPedidoVencimento.Where(s => s.idPedidoVencimento == pedidoVencimento.idPedidoVencimento).Select(s => s.valorTotal).FirstOrDefault();
            if (pedidoVencimento.valorTotal.Equals(valorTotalAntigoDoVencimento) == false)
            {
                foreach (PedidoVencimento pv in RegraPedido.pedido.listPedidoVencimento)
                {
                    CotacaoVencimentoRepository.Instance.UpdateValorTotal(pv.idPedidoVencimento, pv.valorTotal);
                }
            }

            return true;
        }

        /// <summary>
        /// Removes one installment and re-splits the order total (items plus freight) over the
        /// remaining ones. Example: with three stored installments, removing parcela 2 leaves two,
        /// which get new ids, parcela numbers 1 and 2 and values from divideParcelas over two
        /// parts.
        /// </summary>
        public static bool RemoverPedidoVencimento(long idPedidoVencimento)
        {
            try
            {
                decimal totalItens = RegraPedido.GetTotalItens();
                decimal totalFrete = RegraPedido.GetTotalFrete();
                decimal valorTotalPedido = totalItens + totalFrete;

                List<PedidoVencimento> listPedidoVencimento = pedidoVencimentoDAO.GetPorIDPedido(RegraPedido.pedido.idPedido);
                // The copy is taken before Remove so ExcluirVencimentos can delete every stored
                // row, including the removed one. If no id matches, Remove(null) removes nothing
                // and the rest runs over the full list.
                List<PedidoVencimento> listPedidoVencimentoOld = new List<PedidoVencimento>(listPedidoVencimento);
                listPedidoVencimento.Remove(listPedidoVencimento.Where(s => s.idPedidoVencimento == idPedidoVencimento).FirstOrDefault());

                // Removing the last installment deletes all stored rows and rebuilds the schedule
                // through RegraPedido.RemontarVencimento rather than splitting over zero parts.
                if (listPedidoVencimento.Count == 0)
                {
                    RegraPedido.ExcluirVencimentos(listPedidoVencimentoOld);
                    RegraPedido.RemontarVencimento();
                    return true;
                }

                // One value per remaining installment, in list order, using the decimal places
                // configured for order money; valor and valorTotal both receive the same share.
                decimal[] listRateioVencimento = RegraPedido.divideParcelas(valorTotalPedido, listPedidoVencimento.Count, DCConfiguracoesMonetarias.GetQtdeCasasDecimais(TipoMonetario.PEDIDO));

                for (int i = 0; i < listPedidoVencimento.Count; i++)
                {
                    listPedidoVencimento[i].valor = listRateioVencimento[i];
                    listPedidoVencimento[i].valorTotal = listRateioVencimento[i];
                }

                // Old rows are deleted before saving so the renumbered list replaces them instead
                // of adding to them.
                RegraPedido.ExcluirVencimentos(listPedidoVencimentoOld);

                // Terms of the order's payment condition, matched below by parcela number.
                var listPrazoCondPagto = prazoCondicaoDePagamentoDAO.findPrazoCondicaoDePagamento(RegraPedido.pedido.idCondicaoPagamento, -1);

                int parcela = 0;

                foreach (PedidoVencimento pv in listPedidoVencimento)
                {
                    // Each kept installment gets a new id and a consecutive parcela number
                    // starting at 1, so the gap left by the removal closes.
                    pv.idPedidoVencimento = DralaTra.getInstance().getNextID("PEDIDOVENCIMENTO");
                    pv.parcela = ++parcela;

                    var prazoCondPagto = listPrazoCondPagto.Where(p => p.parcela == pv.parcela).FirstOrDefault();

                    long? idPrazoCondicaoDePagamento = null;
                    decimal? diasDeVencimento = null;
                    DateTime? dataVencimento = null;

                    // When the condition defines a term for this parcela number, its id, days and
                    // date are used; otherwise idPrazoCondicaoDePagamento stays null and the days
                    // and date are copied from the PCP fields of the last installment in the list.
                    // Example: with two condition terms and three installments left, parcela 3
                    // takes the last installment's PCP values.
                    if (prazoCondPagto != null)
                    {
                        idPrazoCondicaoDePagamento = prazoCondPagto.idPrazoCondicaoDePagamento;
                        diasDeVencimento = prazoCondPagto.diasDeVencimento;
                        dataVencimento = prazoCondPagto.dataVencimento;
                    }
                    else
                    {
                        PedidoVencimento ultimaParcela = listPedidoVencimento?[listPedidoVencimento.Count - 1];
                        diasDeVencimento = ultimaParcela.prazoPCP;
                        dataVencimento = ultimaParcela.dataVencimentoPCP;
                    }

                    pv.idCondicaoDePagamento = RegraPedido.pedido.idCondicaoPagamento;
                    pv.idPrazoCondicaoDePagamento = idPrazoCondicaoDePagamento;
                    pv.prazoPCP = diasDeVencimento;
                    pv.dataVencimentoPCP = dataVencimento;
                }

                // Runs after values, numbers and terms are set, with bolAlteraValorParcela true,
                // so the adjustment sees the final list.
                RegraPedido.ajustaValorTotalVencimento(RegraPedido.pedido.idCondicaoPagamento, listPedidoVencimento, bolAlteraValorParcela: true);

                // A failed save throws, so the catch below reports the message as a validation
                // message and returns false.
                foreach (PedidoVencimento pv in listPedidoVencimento)
                {
                    if (!pedidoVencimentoDAO.Salvar(pv))
                        throw new Exception("Erro ao Salvar Vencimento do Pedido.");
                }

                // The in-memory order now holds the new list, so later SalvarOuAtualizar lookups
                // find the new ids.
                RegraPedido.pedido.listPedidoVencimento = listPedidoVencimento;

                return true;
            }
            catch (Exception e)
            {
                RegraGeral.AddMensagemValidacao(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Appends one installment and re-splits items plus freight over all of them. It is refused
        /// with a message while RegraPedido.GetPrazosPreenchidos reports installments without a
        /// term.
        /// </summary>
        public static bool AdicionarPedidoVencimento()
        {
            try
            {
                if (!RegraPedido.GetPrazosPreenchidos())
                {
                    RegraGeral.AddMensagemValidacao("Não foi possível adicionar uma nova parcela, existem parcelas sem prazo.");
                    return false;
                }

                decimal totalItens = RegraPedido.GetTotalItens();
                decimal totalFrete = RegraPedido.GetTotalFrete();
                decimal valorTotalPedido = totalItens + totalFrete;

                var listPedidoVencimento = pedidoVencimentoDAO.GetPorIDPedido(RegraPedido.pedido.idPedido);
                // The new installment takes the next parcela number; for example, three stored
                // installments give parcela 4.
                var parcela = listPedidoVencimento.Count + 1;

                var listPrazoCondPagto = prazoCondicaoDePagamentoDAO.findPrazoCondicaoDePagamento(RegraPedido.pedido.idCondicaoPagamento, -1);
                var prazoCondPagto = listPrazoCondPagto.Where(p => p.parcela == parcela).FirstOrDefault();

                long? idPrazoCondicaoDePagamento = null;
                decimal? diasDeVencimento = null;
                DateTime? dataVencimento = null;

                // prazo and dataVencimento of the new installment are filled only when the
                // condition defines a term for its parcela; otherwise only the PCP fields are
                // copied from the last stored installment. With no stored installments and no
                // matching term the index is -1, which throws and is reported by the catch.
                if (prazoCondPagto != null)
                {
                    idPrazoCondicaoDePagamento = prazoCondPagto.idPrazoCondicaoDePagamento;
                    diasDeVencimento = prazoCondPagto.diasDeVencimento;
                    dataVencimento = prazoCondPagto.dataVencimento;
                }
                else
                {
                    PedidoVencimento ultimaParcela = listPedidoVencimento?[listPedidoVencimento.Count - 1];
                    diasDeVencimento = ultimaParcela.prazoPCP;
                    dataVencimento = ultimaParcela.dataVencimentoPCP;
                }

                // valor and valorTotal start null and are filled by the split below.
                var pedidoVencimento = new PedidoVencimento
                {
                    parcela = parcela,
                    idPedido = RegraPedido.pedido.idPedido,
                    valor = null,
                    valorTotal = null,
                    prazo = idPrazoCondicaoDePagamento == null ? null : diasDeVencimento,
                    dataVencimento = idPrazoCondicaoDePagamento == null ? null : dataVencimento,
                    idCondicaoDePagamento = RegraPedido.pedido.idCondicaoPagamento,
                    idPrazoCondicaoDePagamento = idPrazoCondicaoDePagamento,
                    prazoPCP = diasDeVencimento,
                    dataVencimentoPCP = dataVencimento,
                    novo = true
                };

                listPedidoVencimento.Add(pedidoVencimento);

                decimal[] listRateioVencimento = RegraPedido.divideParcelas(valorTotalPedido, listPedidoVencimento.Count, DCConfiguracoesMonetarias.GetQtdeCasasDecimais(TipoMonetario.PEDIDO));

                for (int i = 0; i < listPedidoVencimento.Count; i++)
                {
                    listPedidoVencimento[i].valor = listRateioVencimento[i];
                    listPedidoVencimento[i].valorTotal = listRateioVencimento[i];
                }

                // Totals are adjusted without bolAlteraValorParcela, unlike removal; then all
                // stored rows are deleted and the full list, new entry included, is saved under
                // fresh ids.
                RegraPedido.ajustaValorTotalVencimento(RegraPedido.pedido.idCondicaoPagamento, listPedidoVencimento);
                RegraPedido.ExcluirVencimentos(listPedidoVencimento);

                foreach (PedidoVencimento pv in listPedidoVencimento)
                {
                    pv.idPedidoVencimento = DralaTra.getInstance().getNextID("PEDIDOVENCIMENTO");

                    if (!pedidoVencimentoDAO.Salvar(pv))
                        throw new Exception("Erro ao Salvar Vencimento do Pedido.");
                }

                return true;
            }
            catch (Exception e)
            {
                RegraGeral.AddMensagemValidacao(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Checks an edited term in three steps: neighbour order and maximum through ValidaPrazo
        /// when prazoDisponivel is given, the condition's tolerance window, then that no earlier
        /// stored installment has a larger term. prazo must have a value when prazoDisponivel is
        /// given, since .Value is read. ValidaPrazo uses the installment's own parcela while the
        /// tolerance check uses the parcela argument.
        /// </summary>
        public static bool ValidarPedidoVencimento(PedidoVencimento pedidoVencimento, decimal? prazoDisponivel, int parcela, CondicaoDePagamento condicaoPagamento)
        {
            if (prazoDisponivel != null)
            {
                if (!ValidaPrazo(pedidoVencimento.idPedido, pedidoVencimento.parcela, prazoDisponivel, pedidoVencimento.prazo.Value))
                    return false;
            }

            if (!ValidaToleranciaDiasVencimento(pedidoVencimento.prazo, parcela, condicaoPagamento))
                return false;

            var pedidosVencimento = pedidoVencimentoDAO.GetPorIDPedido(RegraPedido.pedido.idPedido);
            foreach (PedidoVencimento pv in pedidosVencimento)
            {
                // With a null prazo on either side the lifted comparison is false, so that
                // installment does not block.
                if (pv.parcela < pedidoVencimento.parcela && pedidoVencimento.prazo < pv.prazo)
                {
                    RegraGeral.AddMensagemValidacao("O Prazo não pode ser menor que as parcelas anteriores.");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Accepts prazoVencimento within plus or minus toleranciaDiasVencimento days of the
        /// condition term for the parcel; the window applies only when the tolerance is positive
        /// and numeroParcelasFixo is true, and otherwise the check passes.
        /// </summary>
        private static bool ValidaToleranciaDiasVencimento(decimal? prazoVencimento, int parcela, CondicaoDePagamento condicaoDePagamento)
        {
            var listPrazoCondPagto = PrazoCondicaoDePagamentoRepository.Instance.findPrazoCondicaoDePagamento(RegraPedido.pedido.idCondicaoPagamento, -1);
            // Turns the 1-based parcela into a list index, clamped to the last term. Example: with
            // three terms, parcela 5 gives index 2 and parcela 2 gives index 1. With no terms the
            // index becomes -1, the indexer throws, LastOrDefault gives null and the check passes.
            parcela = (parcela - 1) > (listPrazoCondPagto.Count - 1) ? listPrazoCondPagto.Count() - 1 : parcela - 1;
            PrazoCondicaoDePagamento prazoCondPagto;
            try { prazoCondPagto = listPrazoCondPagto[parcela]; }
            catch { prazoCondPagto = listPrazoCondPagto.LastOrDefault(); }
            if (prazoCondPagto == null)
                return true;

            var dtbase = RegraAtendimento.atendimento.dataInicio;

            // Expected days come from the term's date measured from the service start date, else
            // from its day count, and stay 0 with neither. Example: a term date 30 days after
            // dataInicio with tolerance 5 gives a window of 25 to 35; a null prazoVencimento
            // counts as 0.
            var qtdedias = 0;
            if (prazoCondPagto.dataVencimento != null)
                qtdedias = (Convert.ToDateTime(prazoCondPagto.dataVencimento) - dtbase).Days;
            else if (prazoCondPagto.diasDeVencimento != null)
                qtdedias = Convert.ToInt32(prazoCondPagto.diasDeVencimento.Value);

            if ((condicaoDePagamento.toleranciaDiasVencimento ?? 0) > 0 && condicaoDePagamento.numeroParcelasFixo)
            {
                decimal maximaQtdeDias = qtdedias + (condicaoDePagamento.toleranciaDiasVencimento ?? 0);
                decimal minimaQtdeDias = qtdedias - (condicaoDePagamento.toleranciaDiasVencimento ?? 0);

                if ((prazoVencimento ?? 0) > maximaQtdeDias || (prazoVencimento ?? 0) < minimaQtdeDias)
                {
                    RegraGeral.AddMensagemValidacao($"O Prazo deve estar entre {minimaQtdeDias} e {maximaQtdeDias}.");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Computes limit, used and available credit for the partner into
        /// RegraPedido.regraPedidoControle.limiteCredito and returns the pending orders list. It
        /// returns null when the partner has no limit record, leaving the control values as they
        /// were.
        /// </summary>
        public static List<ControleLimiteCredito> PreencherTabelaLimiteCredito(long idParceiroAtendimento)
        {

            // With parameter EXIBIR_LIMITECREDITO_NEGATIVO equal to "1", negative figures are
            // shown as they are; any other value, an empty value reset to "0", or a failed lookup
            // keeping the default "0" clamps them to 0.
            string strExibirLimiteCreditoNegativo = "0";
            try
            {
                strExibirLimiteCreditoNegativo = DCParametro.getParameterValue("EXIBIR_LIMITECREDITO_NEGATIVO", null);
                if (strExibirLimiteCreditoNegativo.IsNullOrEmpty())
                {
                    strExibirLimiteCreditoNegativo = "0";
                }
            }
            catch { }
            var limiteCredito = LimiteCreditoParceiroRepository.Instance.findLimiteCredito(idParceiroAtendimento);
            if (limiteCredito == null)
            {
                return null;
            }

            var controleLimiteCredito = ControleLimiteCreditoRepository.Instance.findPedidosPendentes(idParceiroAtendimento);

            decimal valorLimite = limiteCredito.valorLimite;
            decimal sumValorInformado = 0;

            // Used credit is the limit record's own used value plus the used values of pending
            // orders. Example: limit 1000, record used 300, pending 400 and 500 give used 1200 and
            // available -200, shown as 0 unless the parameter is "1".
            if ((controleLimiteCredito?.Count ?? 0) > 0)
            {
                sumValorInformado = controleLimiteCredito.Sum(s => s.valorUtilizado) + limiteCredito.valorUtilizado;
            }
            else
            {
                sumValorInformado = limiteCredito.valorUtilizado;
            }

            decimal valorDisponivel = valorLimite - sumValorInformado;

            // Creates the control's LimiteCredito on first use, then overwrites its three figures.
            RegraPedido.regraPedidoControle.limiteCredito = RegraPedido.regraPedidoControle.limiteCredito ?? new LimiteCredito();
            RegraPedido.regraPedidoControle.limiteCredito.cpLimite = valorLimite;
            RegraPedido.regraPedidoControle.limiteCredito.cpDisponivel = strExibirLimiteCreditoNegativo.Equals("1") ? valorDisponivel : valorDisponivel < 0 ? 0 : valorDisponivel;
            RegraPedido.regraPedidoControle.limiteCredito.cpUtilizado = strExibirLimiteCreditoNegativo.Equals("1") ? sumValorInformado : sumValorInformado < 0 ? 0 : sumValorInformado;

            return controleLimiteCredito;
        }

        /// <summary>
        /// Editing is refused when the condition is not found, when it has fixed parcels with
        /// tolerance exactly 0, or when ReprocessarPrecoBaseVencimentos is true. A null tolerance
        /// does not block here, unlike in PermiteAdicionarRemoverVencimento. Without an argument
        /// the current order's condition is used.
        /// </summary>
        public static bool PermitirEdicaoPedidoVencimento(long? idCondicaoPagamento = null)
        {
            var condicaoPagamento = CondicaoDePagamentoRepository.Instance.GetPorID(idCondicaoPagamento ?? RegraPedido.pedido.idCondicaoPagamento);

            if (condicaoPagamento == null)
                return false;

            if (condicaoPagamento != null && condicaoPagamento.toleranciaDiasVencimento == 0 && condicaoPagamento.numeroParcelasFixo == true)
                return false;

            if (condicaoPagamento.ReprocessarPrecoBaseVencimentos == true)
                return false;

            return true;
        }

        /// <summary>
        /// Adding or removing is refused when the partner's BloqueioPrazo is set, the condition has
        /// fixed parcels, any tolerance is set (even 0) or ReprocessarPrecoBaseVencimentos is true.
        /// </summary>
        public static bool PermiteAdicionarRemoverVencimento(long idCondicaoPagamento, string condPag_descricao, long idParceiro)
        {
            var condicaoDePagamento = CondicaoDePagamentoRepository.Instance.GetPorID(idCondicaoPagamento);
            bool bloqueiPrazo = ParceiroRepository.Instance.BloqueioPrazo(idParceiro);
            bool numeroParcelasFixo = condicaoDePagamento.numeroParcelasFixo;
            int? toleranciaDiasVencimentos = condicaoDePagamento.toleranciaDiasVencimento;
            var ReprocessarPrecoBase = condicaoDePagamento.ReprocessarPrecoBaseVencimentos;

            if (bloqueiPrazo || numeroParcelasFixo || toleranciaDiasVencimentos != null || ReprocessarPrecoBase)
                return false;

            return true;
        }

        /// <summary>
        /// Validates typed days for a parcel and returns the due date as the service start date
        /// plus those days, date part only; for example, a start at 14:00 with "30" gives midnight
        /// 30 days later. Empty text passes with no date, and non-numeric text makes
        /// Convert.ToDecimal throw. The condition's prazoMaximo is stored in
        /// regraPedidoControle.vencimento before ValidaPrazo reads it from there.
        /// </summary>
        public static Tuple<bool, DateTime?> ValidarPrazoCliente(int numeroParcela, string prazoTxt, long idCondicaoPagamento)
        {
            if (prazoTxt.IsNullOrEmpty())
                return new Tuple<bool, DateTime?>(true, null);

            var prazoInformado = Convert.ToDecimal(prazoTxt);

            var condPag = CondicaoDePagamentoRepository.Instance.GetPorID(idCondicaoPagamento)?.prazoMaximo;
            decimal? prazoMaximo = condPag == null ? (decimal?)null : (decimal)condPag;

            RegraPedido.regraPedidoControle.vencimento = RegraPedido.regraPedidoControle.vencimento ?? new Vencimento();
            RegraPedido.regraPedidoControle.vencimento.prazoMaximo = prazoMaximo;

            if (ValidaPrazo(RegraPedido.pedido.idPedido, numeroParcela, RegraPedido.regraPedidoControle.vencimento.prazoMaximo, prazoInformado))
            {
                var isValid = true;
                var dataVencimento = RegraAtendimento.atendimento.dataInicio;
                dataVencimento = dataVencimento.AddDays(Convert.ToDouble(prazoInformado));
                return new Tuple<bool, DateTime?>(isValid, dataVencimento.Date);
            }
            return new Tuple<bool, DateTime?>(false, null);
        }

        /// <summary>
        /// Checks a term against its stored neighbours: not below the nearest lower parcela's term,
        /// not above the nearest higher one's, and not above prazoMaximo. A parcela with no stored
        /// installment passes without any check, and null neighbour terms count as 0. Example: with
        /// terms 30, 60 and 90 for parcels 1 to 3, editing parcel 2 to 95 fails against 90 and
        /// editing it to 20 fails against 30.
        /// </summary>
        private static bool ValidaPrazo(long idPedido, decimal parcela, decimal? prazoMaximo, decimal prazoInformado)
        {
            var listPedidoVencimento = pedidoVencimentoDAO.GetPorIDPedido(idPedido);

            PedidoVencimento pedidoVencimentoAtual = listPedidoVencimento.Where(s => (decimal)s.parcela == parcela).FirstOrDefault();

            if (pedidoVencimentoAtual == null)
            {
                return true;
            }

            // After ordering by parcela, the last lower entry is the nearest previous parcel.
            PedidoVencimento pedidoVencimentoMaior = listPedidoVencimento.OrderBy(s => s.parcela).Where(s => (decimal)s.parcela < parcela).LastOrDefault();

            bool existeAnterior = (pedidoVencimentoMaior != null);

            if (existeAnterior)
            {
                if (prazoInformado < (pedidoVencimentoMaior.prazo ?? 0))
                {
                    RegraGeral.AddMensagemValidacao("O prazo informado ({0}) não pode ser menor que o prazo da parcela anterior ({1}).".SFormatCrm(
                        prazoInformado, pedidoVencimentoMaior.prazo ?? 0));
                    return false;
                }


                if (prazoMaximo != null && prazoInformado > prazoMaximo && prazoMaximo != null)
                {
                    RegraGeral.AddMensagemValidacao("O prazo informado não pode ser maior que {0}.".SFormatCrm(prazoMaximo.Value));
                    return false;
                }
            }

            // After ordering by parcela, the first higher entry is the nearest next parcel.
            PedidoVencimento pedidoVencimentoMenor = listPedidoVencimento.OrderBy(s => s.parcela).Where(s => (decimal)s.parcela > parcela).FirstOrDefault();

            bool existePosterior = (pedidoVencimentoMenor != null);

            if (existePosterior)
            {
                if (prazoInformado > (pedidoVencimentoMenor.prazo ?? 0))
                {
                    RegraGeral.AddMensagemValidacao("O prazo informado ({0}) não pode ser maior que o prazo da próxima parcela ({1}).".SFormatCrm(
                        prazoInformado, pedidoVencimentoMenor.prazo ?? 0));
                    return false;
                }

                if (prazoMaximo != null && prazoInformado > prazoMaximo && prazoMaximo != null)
                {
                    RegraGeral.AddMensagemValidacao("O prazo informado não pode ser maior que {0}.".SFormatCrm(prazoMaximo.Value));
                    return false;
                }
            }

            // With no neighbours only the maximum applies; with a previous parcel the maximum was
            // already checked in that branch, so every case that reaches this point has been
            // checked against prazoMaximo.
            if (!existeAnterior && !existePosterior && prazoMaximo != null && prazoInformado > prazoMaximo && prazoMaximo != null)
            {
                RegraGeral.AddMensagemValidacao("O prazo informado não pode ser maior que {0}.".SFormatCrm(prazoMaximo.Value));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requires a date not earlier than the service start date, comparing whole days of the
        /// difference, so a date less than a full day before the start passes. A date before that
        /// returns false together with the start date; success returns no date, and empty text
        /// fails with a message.
        /// </summary>
        public static Tuple<bool, DateTime?> ValidaDataVencimento(string dataVencimentoTxt, DateTime dataInicioAtendimento)
        {
            var dtbase = dataInicioAtendimento;

            if (dataVencimentoTxt.IsNullOrEmpty())
            {
                RegraGeral.AddMensagemValidacao("Preencha o campo Data de Vencimento.");
                return new Tuple<bool, DateTime?>(false, null);

            }

            var dataVencimento = dataVencimentoTxt.ParseDateTime();

            if (((DateTime)dataVencimento).Subtract(dtbase).Days < 0)
            {
                RegraGeral.AddMensagemValidacao("A data da parcela deve ser maior ou igual a data do pedido.");
                return new Tuple<bool, DateTime?>(false, dtbase);
            }

            return new Tuple<bool, DateTime?>(true, null);
        }

        /// <summary>
        /// The amount must be above zero and not above items plus freight rounded to the order's
        /// decimal places; for example, a total of 100.004 with 2 decimals rounds to 100.00, so
        /// 100.01 is refused. A null valor passes both checks because lifted comparisons with null
        /// are false.
        /// </summary>
        public static bool ValidaValoresVencimento(PedidoVencimento pedidoVencimento)
        {
            decimal totalItens = RegraPedido.GetTotalItens(false);
            decimal totalFrete = RegraPedido.GetTotalFrete();
            decimal valorTotal = Math.Round(totalItens + totalFrete, DCConfiguracoesMonetarias.GetQtdeCasasDecimais(TipoMonetario.PEDIDO));

            if (pedidoVencimento.valor > valorTotal)
            {
                RegraGeral.AddMensagemValidacao("O valor do Vencimento não pode ser maior que o valor do Pedido.");
                return false;
            }

            if (pedidoVencimento.valor <= 0)
            {
                RegraGeral.AddMensagemValidacao("O valor do Vencimento não pode ser menor ou igual a zero.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// A -1 id counts as changed. Otherwise the stored record is compared on prazo,
        /// dataVencimento, valor and valorTotal; Nullable Equals treats two nulls as equal, so only
        /// a real difference triggers a save.
        /// </summary>
        private static bool AlterouRegistros(PedidoVencimento pedidoVencimento)
        {
            if (pedidoVencimento.idPedidoVencimento == -1) return true;

            PedidoVencimento old = pedidoVencimentoDAO.GetPorID(pedidoVencimento.idPedidoVencimento);

            if (old.prazo.Equals(pedidoVencimento.prazo) == false) return true;

            if (old.dataVencimento.Equals(pedidoVencimento.dataVencimento) == false) return true;

            if (old.valor.Equals(pedidoVencimento.valor) == false) return true;

            if (old.valorTotal.Equals(pedidoVencimento.valorTotal) == false) return true;

            return false;
        }
    }
}
