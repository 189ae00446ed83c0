/*
 * Validates, builds, redistributes and saves the payment instalments of a sales order, and works
 * out the partner's credit-limit figures. Existing instalments are read back from
 * PedidoVendaVencimentoRepository by order id. Edits mostly delete the stored rows and save a new
 * set under fresh ids from DralaTra. The order total is split evenly by divideParcelas, so the
 * last instalment takes up the rounding remainder. Much of the input comes from static state on
 * RegraPedidoVendaNegociacao: pedidoVenda supplies the order id, payment condition, due date and
 * troca flag, and regraPedidoControle receives the maximum term and the credit-limit figures.
 * Rejections are shown to the user through DCUtils.MostraMensagem and returned as false.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.cotacaoptax;
using com.pelnedex.crm.arquitetura.repository.controlelimitecredito;
using com.pelnedex.crm.arquitetura.repository.limitecreditoparceiro;
using com.pelnedex.crm.arquitetura.repository.condicaopagamento;
using com.pelnedex.crm.arquitetura.repository.pedidovenda;
using com.pelnedex.crm.arquitetura.repository.prazocondicaodepagamento;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.domain.controlelimitecredito;
using com.pelnedex.crm.domain.limitecreditoparceiro;
using com.pelnedex.crm.domain.pedidovenda;
using com.pelnedex.crm.domain.prazocondicaodepagamento;
using OsmSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace com.pelnedex.crm.arquitetura.regras.pedidovenda
{
    /// <summary>
    /// Has no fields, and every method is static. Methods that read
    /// RegraPedidoVendaNegociacao.pedidoVenda or regraPedidoControle expect that shared state to
    /// describe the order being edited.
    /// </summary>
    public class RegraPedidoVendaVencimento
    {       

        #region Validações

        /// <summary>
        /// Valida Data Vencimento
        /// </summary>
        /// <param name="dataVencimentoTxt">Texto da Data de Vencimento</param>
        /// <param name="dataInicioAtendimento">Data de Inicio do Atendimento</param>
        /// <returns>Tuple</returns>
        public static Tuple<bool, DateTime?> ValidaDataVencimento(string dataVencimentoTxt, DateTime dataInicioAtendimento)
        {
            DateTime dataInicio = dataInicioAtendimento;
            // Returns a pair. Item1 says whether the date is accepted. Item2 carries the
            // attendance start date only on the too-early failure; an empty text and a success
            // both give null.
            if (string.IsNullOrEmpty(dataVencimentoTxt))
            {
                DCUtils.MostraMensagem("Preencha o campo Data de Vencimento.", DCMessagePosition.CENTER);
                return new Tuple<bool, DateTime?>(false, null);
            }

            DateTime dataVenc = dataVencimentoTxt.ParseDateTime().Value;

            // TimeSpan.Days is the whole-day part, truncated toward zero, so only a due date at
            // least one full day before the start is rejected. With the start at 14:00 and the due
            // date at midnight of the same day, the difference is -14 hours, Days is 0, and the
            // date passes.
            if (dataVenc.Subtract(dataInicio).Days < 0)
            {
                DCUtils.MostraMensagem("A data da parcela deve ser maior ou igual a data do pedido.", DCMessagePosition.CENTER);
                return new Tuple<bool, DateTime?>(false, dataInicio);
            }

            return new Tuple<bool, DateTime?>(true, null);
        }

        /// <summary>
        /// Validar o prazo do Cliente
        /// </summary>
        /// <param name="numeroParcela"></param>
        /// <param name="prazoInformado"></param>
        /// <param name="idPedidoVenda"></param>
        /// <param name="idCondicaoPagamento"></param>
        /// <param name="dataInicioAtendimento"></param>
        /// <returns></returns>
        public static async Task<Tuple<bool, DateTime?>> ValidarPrazoCliente(int numeroParcela, decimal? prazoInformado, long idPedidoVenda, long idCondicaoPagamento, DateTime dataInicioAtendimento)
        {
            // A missing term skips every check and returns no date.
            if (!prazoInformado.HasValue)
                return new Tuple<bool, DateTime?>(true, null);

            // The condition's prazoMaximo becomes the upper bound. If the condition is not found,
            // the ?. yields null and ValidaPrazo applies no maximum.
            decimal? prazoMaximo = CondicaoDePagamentoRepository.Instance.GetPorID(idCondicaoPagamento)?.prazoMaximo;

            // The shared vencimento object is created on first use so the assignment below has an
            // object to write to. The maximum handed to ValidaPrazo is then read back from it.
            RegraPedidoVendaNegociacao.regraPedidoControle.pedidoVendaVencimento = RegraPedidoVendaNegociacao.regraPedidoControle.pedidoVendaVencimento ?? new PedidoVendaVencimento();
            RegraPedidoVendaNegociacao.regraPedidoControle.pedidoVendaVencimento.prazoMaximo = prazoMaximo;

            // On success the due date is the attendance start plus the term in days, with the time
            // cut off. A start at 14:30 and a term of 30 gives midnight thirty days later; a term
            // of 30.5 adds the half day, and Date then truncates it.
            if (await ValidaPrazo(idPedidoVenda, numeroParcela, RegraPedidoVendaNegociacao.regraPedidoControle.pedidoVendaVencimento.prazoMaximo, prazoInformado.Value))
                return new Tuple<bool, DateTime?>(true, dataInicioAtendimento.AddDays(Convert.ToDouble(prazoInformado)).Date);

            return new Tuple<bool, DateTime?>(false, null);
        }

        /// <summary>
        /// Valida o Prazo
        /// </summary>
        /// <param name="idPedidoVenda"></param>
        /// <param name="parcela"></param>
        /// <param name="prazoMaximo"></param>
        /// <param name="prazoInformado"></param>
        /// <returns></returns>
        private static async Task<bool> ValidaPrazo(long idPedidoVenda, decimal parcela, decimal? prazoMaximo, decimal prazoInformado)
        {
            // Checks a term against the stored instalments of the order. It must not be below the
            // term of the nearest earlier instalment, not above the term of the nearest later one,
            // and not above prazoMaximo when one is given. Equal values pass every check.
            List<PedidoVendaVencimento> otherVencimentos = await PedidoVendaVencimentoRepository.Instance.GetPedidoVendaVencimentosAsync(idPedidoVenda);

            // If no stored instalment has this number, the term is accepted without any of the
            // checks below, so they only run for an instalment that is already saved.
            if (otherVencimentos.Where(s => s.parcela == parcela).FirstOrDefault() == null)
                return true;

            // Validar se o prazo esta maior que o prazo anterior.
            var previousVencimento = otherVencimentos.Where(s => s.parcela < parcela).OrderBy(s => s.parcela).LastOrDefault();
            // previousVencimento is the stored instalment with the highest number below this one,
            // and nextVencimento the one with the lowest number above it; a null stored term
            // counts as 0. Example: with terms 30, 60 and 90 for instalments 1 to 3, editing
            // instalment 2 to 95 passes the check against 30 but fails the check against 90.
            if (previousVencimento != null)
            {
                if (prazoInformado < previousVencimento.prazo.GetValueOrDefault())
                {
                    DCUtils.MostraMensagem(string.Format("O prazo informado ({0}) não pode ser menor que o prazo da parcela anterior ({1}).", prazoInformado, previousVencimento.prazo.GetValueOrDefault()), DCMessagePosition.CENTER);
                    return false;
                }

                // The maximum is checked in each neighbour branch that runs. With neighbours on
                // both sides it is tested twice with the same result, and the first failure
                // returns.
                if (prazoMaximo.HasValue && (prazoInformado > prazoMaximo) && prazoMaximo != null)
                {
                    DCUtils.MostraMensagem(string.Format("O prazo informado não pode ser maior que {0}.", prazoMaximo.Value), DCMessagePosition.CENTER);
                    return false;
                }
            }

            var nextVencimento = otherVencimentos.Where(s => s.parcela > parcela).OrderBy(s => s.parcela).FirstOrDefault();
            if (nextVencimento != null)
            {
                if (prazoInformado > nextVencimento.prazo.GetValueOrDefault())
                {
                    DCUtils.MostraMensagem(string.Format("O prazo informado ({0}) não pode ser maior que o prazo da próxima parcela ({1}).", prazoInformado, nextVencimento.prazo.GetValueOrDefault()), DCMessagePosition.CENTER);
                    return false;
                }

                if (prazoMaximo.HasValue && prazoInformado > prazoMaximo && prazoMaximo != null)
                {
                    DCUtils.MostraMensagem(string.Format("O prazo informado não pode ser maior que {0}.", prazoMaximo.Value), DCMessagePosition.CENTER);
                    return false;
                }
            }

            // With no neighbours only the maximum applies, so the term can be anything up to
            // prazoMaximo, or anything at all when prazoMaximo is null.
            if (previousVencimento == null && nextVencimento == null)
            {
                if (prazoMaximo.HasValue && prazoInformado > prazoMaximo && prazoMaximo != null)
                {
                    DCUtils.MostraMensagem(string.Format("O prazo informado não pode ser maior que {0}.", prazoMaximo.Value), DCMessagePosition.CENTER);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Remover Pedido Venda Vencimento
        /// </summary>
        /// <param name="pedidoVendaVencimento"></param>
        /// <returns></returns>
        public static async Task<bool> RemoverPedidoVendaVencimento(PedidoVendaVencimento pedidoVendaVencimento)
        {
            // Removes one instalment by rebuilding the whole set. The remaining instalments get
            // the order total split evenly, every stored row is deleted, and the survivors are
            // saved again under new ids, renumbered from 1.
            try
            {
                // The second argument to GetTotalItens is the order's troca flag, the same flag
                // that picks the rebuild path when the list becomes empty.
                decimal totalPedido = await RegraPedidoVendaNegociacao.GetTotalItens(pedidoVendaVencimento.idPedidoVenda, RegraPedidoVendaNegociacao.pedidoVenda.troca);

                List<PedidoVendaVencimento> vencimentos = await PedidoVendaVencimentoRepository.Instance.GetPedidoVendaVencimentosAsync(pedidoVendaVencimento.idPedidoVenda);
                // The copy is taken before the removal so that ExcluirVencimentos deletes every
                // stored row, including the one being removed.
                List<PedidoVendaVencimento> vencimentosAnteriores = new List<PedidoVendaVencimento>(vencimentos);

                // Removal matches by id. If no row matches, FirstOrDefault gives null, Remove
                // finds nothing, and the list keeps all its rows.
                vencimentos.Remove(vencimentos.Where(s => s.idPedidoVendaVencimento == pedidoVendaVencimento.idPedidoVendaVencimento).FirstOrDefault());

                // When the last instalment is removed, the set is rebuilt from the payment
                // condition instead: through the exchange path or the regular path, depending on
                // the order's troca flag.
                if (vencimentos.Count == 0)
                {
                    if (RegraPedidoVendaNegociacao.pedidoVenda.troca)
                        await RemontarVencimentoTroca(pedidoVendaVencimento.idPedidoVenda);
                    else
                        await RemontarVencimento(pedidoVendaVencimento.idPedidoVenda);

                    return true;
                }

                // Example: a total of 90.00 over 2 remaining instalments with 2 decimal places
                // gives 45.00 and 45.00.
                decimal[] valorDividido = divideParcelas(totalPedido, vencimentos.Count, DCConfiguracoesMonetarias.GetQtdeCasasDecimais(TipoMonetario.PEDIDO));

                for (int i = 0; i < vencimentos.Count; i++)
                {
                    vencimentos[i].valor = valorDividido[i];
                    vencimentos[i].valorTotal = valorDividido[i];
                }

                // The deletion runs before any new id is assigned. If a delete fails, the method
                // returns false with the message ExcluirVencimentos has already shown.
                if (!ExcluirVencimentos(vencimentosAnteriores))
                    return false;

                // Recupera os Prazos da CondicaoPagamento
                List<PrazoCondicaoDePagamento> prazos = PrazoCondicaoDePagamentoRepository.Instance.findPrazoCondicaoDePagamento(pedidoVendaVencimento.idCondicaoDePagamento.Value, -1);

                // Numbering restarts at 1 in list order. Each instalment is then matched to the
                // condition's term with the same number.
                int parcela = 0;
                foreach (PedidoVendaVencimento pv in vencimentos)
                {
                    // Each row gets a new id from DralaTra, because its old row was deleted above.
                    pv.idPedidoVendaVencimento = DralaTra.getInstance().getNextID("PEDIDOVENDAVENCIMENTO");
                    pv.parcela = ++parcela;

                    var prazoCondicaoPagamento = prazos.Where(p => p.parcela == pv.parcela).FirstOrDefault();
                    long? idPrazoCondicaoPagamento = null;
                    decimal? prazoPCP = null;
                    DateTime? dataPCP = null;

                    if (prazoCondicaoPagamento != null)
                    {
                        idPrazoCondicaoPagamento = prazoCondicaoPagamento.idPrazoCondicaoDePagamento;
                        prazoPCP = prazoCondicaoPagamento.diasDeVencimento;
                        dataPCP = prazoCondicaoPagamento.dataVencimento;
                    }
                    else
                    {
                        // Without a matching term, prazoPCP and dataVencimentoPCP are copied from
                        // the last instalment in the list, and idPrazoCondicaoDePagamento stays
                        // null.
                        var ultimoVencimento = vencimentos[vencimentos.Count - 1];
                        prazoPCP = ultimoVencimento.prazoPCP;
                        dataPCP = ultimoVencimento.dataVencimentoPCP;
                    }

                    pv.idCondicaoDePagamento = pedidoVendaVencimento.idCondicaoDePagamento;
                    pv.idPrazoCondicaoDePagamento = idPrazoCondicaoPagamento;
                    pv.prazoPCP = prazoPCP;
                    pv.dataVencimentoPCP = dataPCP;
                }

                foreach (PedidoVendaVencimento pv in vencimentos)
                {
                    // A failed save throws, so the catch below reports it. Rows saved before it
                    // stay saved, and the deleted rows stay deleted.
                    if (!PedidoVendaVencimentoRepository.Instance.Salvar(pv))
                        throw new Exception("Erro ao Salvar Vencimento do Pedido.");
                }

                return true;
            }
            catch (Exception exception)
            {
                // Any exception is sent through EnviaInsights and shown to the user, and the
                // method returns false.
                DCUtils.EnviaInsights(exception);
                DCUtils.MostraMensagem(exception.Message, DCMessagePosition.CENTER);
                return false;
            }
        }

        /// <summary>
        /// Validar se a soma das parcelas esta igual do pedido
        /// </summary>
        /// <param name="idPedidoVenda"></param>
        /// <returns></returns>
        public static async Task<bool> ValidarParcelasVencimento(long idPedidoVenda)
        {
            // Fails when the order has no stored instalments. The totals then come from
            // RegraPedidoVendaNegociacao.GetTotais, which takes no id and works on the shared
            // order.
            List<PedidoVendaVencimento> pedidoVendaVencimentos = await PedidoVendaVencimentoRepository.Instance.GetPedidoVendaVencimentosAsync(idPedidoVenda);

            if (pedidoVendaVencimentos == null || pedidoVendaVencimentos.Count == 0)
            {
                DCUtils.MostraMensagem("Nenhuma parcela foi encontrada para este Pedido Venda.", DCMessagePosition.CENTER);
                return false;
            }

            RegraPedidoVendaNegociacao.TotaisPedidoVenda totaisPedido = await RegraPedidoVendaNegociacao.GetTotais();

            // Any non-zero diferenca fails. The message shows totalVencimentos, formatted
            // according to the order's troca flag.
            if (totaisPedido.diferenca != 0)
            {
                DCUtils.MostraMensagem("O valor total das parcelas está diferente do valor do pedido de venda: " + RegraPedidoVendaNegociacao.simboloMonetarioReal + " " + RegraPedidoVendaNegociacao.GetValorFormatado(RegraPedidoVendaNegociacao.pedidoVenda.troca, totaisPedido.totalVencimentos) + ".",
                    DCMessagePosition.CENTER);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Valida os valores do Vencimento
        /// </summary>
        /// <param name="pedidoVendaVencimento"></param>
        /// <returns></returns>
        public static async Task<bool> ValidaValoresVencimento(PedidoVendaVencimento pedidoVendaVencimento)
        {
            // The total is read with true as the second GetTotalItens argument. It is rounded to
            // the configured number of order decimals before the comparison: a total of 99.996
            // with 2 decimals becomes 100.00, and an instalment of 100.00 passes.
            decimal total = await RegraPedidoVendaNegociacao.GetTotalItens(pedidoVendaVencimento.idPedidoVenda, true);
            total = Math.Round(total, DCConfiguracoesMonetarias.GetQtdeCasasDecimais(TipoMonetario.PEDIDO));

            if (pedidoVendaVencimento.valor > total)
            {
                DCUtils.MostraMensagem("O valor do Vencimento não pode ser maior que o valor do Pedido.", DCMessagePosition.CENTER);
                return false;
            }

            // A value above the total is checked first, then a value of exactly zero.
            if (pedidoVendaVencimento.valor == 0)
            {
                DCUtils.MostraMensagem("O valor do Vencimento não pode ser menor ou igual a zero.", DCMessagePosition.CENTER);
                return false;
            }

            return true;
        }

        #endregion

        #region Operações com valores Vencimento
        /// <summary>
        /// Recriar os Vencimentos
        /// </summary>
        /// <param name="idPedidoVenda"></param>
        /// <param name="removerTodos"></param>
        /// <returns></returns>
        public static async Task RemontarVencimento(long idPedidoVenda, bool removerTodos = false)
        {
            // Deletes the stored instalments, in one call or row by row depending on removerTodos,
            // then builds a fresh set from the payment condition. When
            // RecuperaPedidoVendaVencimento returns null or an empty list, SalvarVencimentos saves
            // nothing and the order is left without instalments.
            await ExcluirVencimentos(idPedidoVenda, removerTodos);

            List<PedidoVendaVencimento> vencimentos = await RecuperaPedidoVendaVencimento();
            await SalvarVencimentos(vencimentos, idPedidoVenda);
        }

        /// <summary>
        /// Recriar os Vencimentos de Troca
        /// </summary>
        /// <param name="idPedidoVenda"></param>
        /// <param name="removerTodos"></param>
        /// <returns></returns>
        public static async Task RemontarVencimentoTroca(long idPedidoVenda, bool removerTodos = false)
        {
            // Same sequence as RemontarVencimento, but the new set comes from
            // RecuperaPedidoVendaVencimentoTroca, which returns null when the order has no
            // condition or no due date.
            await ExcluirVencimentos(idPedidoVenda, removerTodos);

            List<PedidoVendaVencimento> vencimentos = await RecuperaPedidoVendaVencimentoTroca();
            await SalvarVencimentos(vencimentos, idPedidoVenda);
        }

        /// <summary>
        /// Excluir todos os Vencimentos do Pedido
        /// </summary>
        /// <param name="excluirTodos"></param>
        /// <returns></returns>
        private static async Task<bool> ExcluirVencimentos(long idPedidoVenda, bool excluirTodos = false)
        {
            // Stops at the first failed delete, shows a message and returns false. Rows deleted
            // before it stay deleted.
            if (excluirTodos)
            {
                if (!PedidoVendaVencimentoRepository.Instance.ExcluirTodos(idPedidoVenda))
                {
                    DCUtils.MostraMensagem("Não foi possível salvar.", DCMessagePosition.CENTER);
                    return false;
                }
            }
            else
            {
                var vencimentos = await PedidoVendaVencimentoRepository.Instance.GetPedidoVendaVencimentosAsync(idPedidoVenda);
                foreach (PedidoVendaVencimento pedidoVendaVencimento in vencimentos)
                {
                    if (!PedidoVendaVencimentoRepository.Instance.Excluir(pedidoVendaVencimento.idPedidoVendaVencimento))
                    {
                        DCUtils.MostraMensagem("Não foi possível salvar.", DCMessagePosition.CENTER);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Deletes each given row by its idPedidoVendaVencimento; the list itself is not changed.
        /// The first failure stops the loop with a message and false.
        /// </summary>
        public static bool ExcluirVencimentos(List<PedidoVendaVencimento> vencimentos)
        {
            foreach (PedidoVendaVencimento pedidoVendaVencimento in vencimentos)
            {
                if (!PedidoVendaVencimentoRepository.Instance.Excluir(pedidoVendaVencimento.idPedidoVendaVencimento))
                {
                    DCUtils.MostraMensagem("Não foi possível salvar.", DCMessagePosition.CENTER);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Salvar Vencimentos
        /// </summary>
        /// <param name="listPedidoVencimento"></param>
        /// <returns></returns>
        private static async Task<bool> SalvarVencimentos(List<PedidoVendaVencimento> listPedidoVencimento, long idPedidoVenda)
        {
            // Null or empty input does nothing and reports success.
            if (listPedidoVencimento == null || listPedidoVencimento.Count == 0)
                return true;

            var vencimentosAtuais = await PedidoVendaVencimentoRepository.Instance.GetPedidoVendaVencimentosAsync(idPedidoVenda);

            // The ids of the given list are joined as text, for example 12, 13.
            // ExistePedidoVendaVencimento then picks the path. When it returns false, the list is
            // treated as a new set that replaces every stored row; when it returns true, only
            // flagged rows are written.
            if (!PedidoVendaVencimentoRepository.Instance.ExistePedidoVendaVencimento(idPedidoVenda, String.Join(", ", listPedidoVencimento.Select(s => s.idPedidoVendaVencimento))))
            {
                foreach (PedidoVendaVencimento pedidoVendaVencimento in vencimentosAtuais)
                {
                    if (!PedidoVendaVencimentoRepository.Instance.Excluir(pedidoVendaVencimento.idPedidoVendaVencimento))
                    {
                        DCUtils.MostraMensagem("Não foi possível salvar o Pedido.", DCMessagePosition.CENTER);
                        return false;
                    }
                }

                foreach (PedidoVendaVencimento pedidoVendaVencimento in listPedidoVencimento)
                {
                    // Rows take the id of the shared pedidoVenda. The idPedidoVenda parameter is
                    // only used for reading and for the existence check.
                    pedidoVendaVencimento.idPedidoVenda = RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda;
                    // Each row gets a fresh id before it is saved.
                    pedidoVendaVencimento.idPedidoVendaVencimento = DralaTra.getInstance().getNextID("PEDIDOVENDAVENCIMENTO");
                    PedidoVendaVencimentoRepository.Instance.Salvar(pedidoVendaVencimento);
                }
            }
            else
            {
                // Only rows marked novo, alterado or excluido are touched. Excluded rows are
                // deleted by id and the rest are saved.
                foreach (PedidoVendaVencimento pedidoVendaVencimento in listPedidoVencimento
                    .Where(s => s.novo || s.alterado || s.excluido))
                {
                    if (pedidoVendaVencimento.excluido)
                        PedidoVendaVencimentoRepository.Instance.Excluir(pedidoVendaVencimento.idPedidoVendaVencimento);
                    else
                    {
                        pedidoVendaVencimento.idPedidoVenda = RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda;
                        PedidoVendaVencimentoRepository.Instance.Salvar(pedidoVendaVencimento);
                    }
                    // The flags are cleared after writing so a later call with the same objects
                    // does not write them again. The excluido flag is left as it is.
                    pedidoVendaVencimento.alterado = false;
                    pedidoVendaVencimento.novo = false;
                }
            }
                        
            return true;
        }

        /// <summary>
        /// Adiciona um novo PedidoVendaVencimento
        /// </summary>
        /// <param name="idPedidoVenda"></param>
        /// <returns></returns>
        public static async Task<bool> AdicionarPedidoVencimento(long idPedidoVenda)
        {
            try
            {
                List<PedidoVendaVencimento> vencimentos = await PedidoVendaVencimentoRepository.Instance.GetPedidoVendaVencimentosAsync(idPedidoVenda);
                // The new instalment's number is one past the stored count: with instalments 1 and
                // 2 stored, it becomes 3.
                int parcela = vencimentos.Count + 1;

                // Recupera os Prazos da CondicaoPagamento
                var condicpagamentoPgto = RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento.Value;
                // The payment condition comes from the shared pedidoVenda and its Value is read
                // directly. An order without a condition therefore throws here, and the catch
                // returns false.
                List<PrazoCondicaoDePagamento> prazos = PrazoCondicaoDePagamentoRepository.Instance.findPrazoCondicaoDePagamento(condicpagamentoPgto, -1);
                
                // The condition must have at least one term.
                if (prazos == null || prazos.Count == 0)
                {
                    DCUtils.MostraMensagem("Não foi possível adicionar uma nova parcela, não existe prazo cadastrado na Condição de Pagamento.", DCMessagePosition.CENTER);
                    return false;
                }

                // A term with the same number supplies the id, the days and the date. Otherwise
                // the days and date are copied from the last stored instalment.
                var prazoCondicaoPagamento = prazos.Where(p => p.parcela == parcela).FirstOrDefault();
                long? idPrazoCondicaoPagamento = null;
                decimal? prazoPCP = null;
                DateTime? dataPCP = null;

                if (prazoCondicaoPagamento != null)
                {
                    idPrazoCondicaoPagamento = prazoCondicaoPagamento.idPrazoCondicaoDePagamento;
                    prazoPCP = prazoCondicaoPagamento.diasDeVencimento;
                    dataPCP = prazoCondicaoPagamento.dataVencimento;
                }
                else
                {
                    // When nothing is stored yet and no term has the new number, LastOrDefault
                    // gives null. Reading its fields throws, and the catch shows the exception
                    // message and returns false.
                    var pagamentoAnterior = vencimentos?.LastOrDefault();
                    prazoPCP = pagamentoAnterior.prazoPCP;
                    dataPCP = pagamentoAnterior.dataVencimentoPCP;
                }

                // prazo and dataVencimento are filled only when a condition term matched; copied
                // values go only into prazoPCP and dataVencimentoPCP. valor starts at 0 and is
                // replaced by the split below.
                PedidoVendaVencimento pedidoVencimento = new PedidoVendaVencimento
                {
                    parcela = parcela,
                    idPedidoVenda = RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda,
                    valor = 0,
                    valorTotal = 0,
                    prazo = (idPrazoCondicaoPagamento != null ? prazoPCP : null),
                    dataVencimento = (idPrazoCondicaoPagamento != null ? dataPCP : null),
                    idCondicaoDePagamento = condicpagamentoPgto,
                    idPrazoCondicaoDePagamento = idPrazoCondicaoPagamento,
                    prazoPCP = prazoPCP,
                    dataVencimentoPCP = dataPCP,
                    novo = true
                };

                vencimentos.Add(pedidoVencimento);

                // The total, read with true as the second GetTotalItens argument, is split again
                // over all instalments, including the new one.
                decimal totalPedido = await RegraPedidoVendaNegociacao.GetTotalItens(idPedidoVenda, true);

                decimal[] valorDividido = RegraPedidoVendaVencimento.divideParcelas(totalPedido, vencimentos.Count, DCConfiguracoesMonetarias.GetQtdeCasasDecimais(TipoMonetario.PEDIDO));

                for (int i = 0; i < vencimentos.Count; i++)
                {
                    vencimentos[i].valor = valorDividido[i];
                    vencimentos[i].valorTotal = valorDividido[i];
                }

                // All stored rows are deleted one by one before the full list, old and new, is
                // saved again under fresh ids.
                await ExcluirVencimentos(idPedidoVenda);

                foreach (PedidoVendaVencimento pedidoVendaVencimento in vencimentos)
                {
                    pedidoVendaVencimento.idPedidoVendaVencimento = DralaTra.getInstance().getNextID("PEDIDOVENDAVENCIMENTO");
                    PedidoVendaVencimentoRepository.Instance.Salvar(pedidoVendaVencimento);
                }

                return true;
            }
            catch (Exception exception)
            {
                DCUtils.MostraMensagem(exception.Message, DCMessagePosition.CENTER);
                return false;
            }
        }

        /// <summary>
        /// Verifica se o pedidoVendaVencimento foi alterado
        /// </summary>
        /// <param name="pedidoVendaVencimento"></param>
        /// <returns></returns>
        public static async Task<bool> AlterouRegistro(PedidoVendaVencimento pedidoVendaVencimento)
        {
            // Reports a change in four cases: the argument is null, the row is not stored, or
            // prazo, dataVencimento, valor or valorTotal differ from the stored row. Equals on
            // nullable values treats two nulls as equal, and decimals compare by value, so 1.0 and
            // 1.00 count as the same.
            if (pedidoVendaVencimento == null)
                return true;

            PedidoVendaVencimento pedidoVendaVencimentoBancoDados = await PedidoVendaVencimentoRepository.Instance.GetPedidoVendaVencimentoAsync(pedidoVendaVencimento.idPedidoVendaVencimento);

            if (pedidoVendaVencimentoBancoDados == null)
                return true;

            if (!pedidoVendaVencimentoBancoDados.prazo.Equals(pedidoVendaVencimento.prazo))
                return true;

            if (!pedidoVendaVencimentoBancoDados.dataVencimento.Equals(pedidoVendaVencimento.dataVencimento))
                return true;

            if (!pedidoVendaVencimentoBancoDados.valor.Equals(pedidoVendaVencimento.valor))
                return true;

            if (!pedidoVendaVencimentoBancoDados.valorTotal.Equals(pedidoVendaVencimento.valorTotal))
                return true;

            return false;
        }

        /// <summary>
        /// Recupera PedidoVendaVencimento
        /// </summary>
        /// <returns></returns>
        public static async Task<List<PedidoVendaVencimento>> RecuperaPedidoVendaVencimento()
        {
            // Builds an unsaved instalment list from the terms of the order's payment condition.
            // There is one instalment per term that has a date or a number of days. Each is due on
            // the order's due date, has no term in days, and takes an even share of the total.
            List<PedidoVendaVencimento> listPedidoMultiSelecaoVencimento = null;

            // Without a condition, -1 is used as the id. When the lookup finds no terms, null is
            // returned.
            long idCondicaoPagamento = (RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento != null) ? RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento.Value : -1;
            long idPedidoVenda = RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda;
            DateTime? dataVencimentoPedido = null;
            if (RegraPedidoVendaNegociacao.pedidoVenda.dataDeVencimentoPedido != null)
                dataVencimentoPedido = RegraPedidoVendaNegociacao.pedidoVenda.dataDeVencimentoPedido.Value;
            try
            {
                PedidoVendaVencimento pedidoMultiselecaoVencimento = new PedidoVendaVencimento();
                List<PrazoCondicaoDePagamento> prazos = PrazoCondicaoDePagamentoRepository.Instance.findPrazoCondicaoDePagamento(idCondicaoPagamento, -1);
                if (prazos == null || prazos.Count == 0)
                    return null;

                // The total is read with false as the second GetTotalItens argument.
                decimal totalPedido = await RegraPedidoVendaNegociacao.GetTotalItens(idPedidoVenda, false);

                listPedidoMultiSelecaoVencimento = new List<PedidoVendaVencimento>();
                // The split uses only the terms that have a date or days, which are the ones the
                // loop below turns into instalments.
                List<PrazoCondicaoDePagamento> prazosValidos = prazos.Where(s => s.dataVencimento != null || s.diasDeVencimento != null).ToList();
                // If every term lacks both date and days, divideParcelas receives 0 and returns
                // null. The loop then has nothing to iterate, and an empty list is returned.
                decimal[] valorDividido = divideParcelas(totalPedido, prazosValidos.Count, DCConfiguracoesMonetarias.GetQtdeCasasDecimais(TipoMonetario.PEDIDO));
                foreach (PrazoCondicaoDePagamento pcp in prazosValidos)
                {
                    pedidoMultiselecaoVencimento = new PedidoVendaVencimento();
                    pedidoMultiselecaoVencimento.idPedidoVenda = idPedidoVenda;
                    pedidoMultiselecaoVencimento.idCondicaoDePagamento = pcp.idCondicaoDePagamento;
                    pedidoMultiselecaoVencimento.idPrazoCondicaoDePagamento = pcp.idPrazoCondicaoDePagamento;
                    // The index comes from the filtered list of terms.
                    // This keeps each value tied to the same position the split was made over.
                    int index = prazosValidos.IndexOf(pcp);
                    pedidoMultiselecaoVencimento.valor = valorDividido[index];
                    pedidoMultiselecaoVencimento.valorTotal = valorDividido[index];

                    // dataVencimento and dataVencimentoPCP both take the order's due date, which
                    // is null when the order has none. prazo and prazoPCP are left null.
                    pedidoMultiselecaoVencimento.dataVencimento = dataVencimentoPedido;
                    pedidoMultiselecaoVencimento.prazo = null;
                    pedidoMultiselecaoVencimento.dataVencimentoPCP = dataVencimentoPedido;
                    pedidoMultiselecaoVencimento.prazoPCP = null;
                    listPedidoMultiSelecaoVencimento.Add(pedidoMultiselecaoVencimento);
                }
                return listPedidoMultiSelecaoVencimento;
            }
            catch (Exception ex)
            {
                // On failure the exception is reported and the list built so far is returned. That
                // is null if the failure came before the list was created, otherwise the
                // instalments added up to that point.
                DCUtils.EnviaInsights(ex, "Problemas ao recuperar os vencimentos");
                DCUtils.MostraMensagem("Problemas ao recuperar os vencimentos", DCMessagePosition.CENTER);
                return listPedidoMultiSelecaoVencimento;
            }
        }

        /// <summary>
        /// Recupera PedidoVendaVencimento
        /// </summary>
        /// <returns></returns>
        private static async Task<List<PedidoVendaVencimento>> RecuperaPedidoVendaVencimentoTroca()
        {
            List<PedidoVendaVencimento> listPedidoMultiSelecaoVencimento = null;

            // Unlike the regular path, this one needs both a payment condition and an order due
            // date, and returns null without either.
            if (RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento == null || RegraPedidoVendaNegociacao.pedidoVenda.dataDeVencimentoPedido == null)
                return null;

            long idCondicaoPagamento = RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento.Value;
            long idPedidoVenda = RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda;
            DateTime dataVencimentoPedido = RegraPedidoVendaNegociacao.pedidoVenda.dataDeVencimentoPedido.Value;
            try
            {
                PedidoVendaVencimento pedidoMultiselecaoVencimento = new PedidoVendaVencimento();
                List<PrazoCondicaoDePagamento> prazos = PrazoCondicaoDePagamentoRepository.Instance.findPrazoCondicaoDePagamento(idCondicaoPagamento, -1);
                
                if (prazos == null || prazos.Count == 0)
                    return null;

                // The total is read with true as the second argument, where
                // RecuperaPedidoVendaVencimento passes false. The rest of the construction is the
                // same.
                decimal totalPedido = await RegraPedidoVendaNegociacao.GetTotalItens(idPedidoVenda, true);

                listPedidoMultiSelecaoVencimento = new List<PedidoVendaVencimento>();
                // This split has the same rule as the non-exchange path. It divides by the terms
                // with a date or days, the ones that become instalments.
                List<PrazoCondicaoDePagamento> prazosValidos = prazos.Where(s => s.dataVencimento != null || s.diasDeVencimento != null).ToList();
                decimal[] valorDividido = divideParcelas(totalPedido, prazosValidos.Count, DCConfiguracoesMonetarias.GetQtdeCasasDecimais(TipoMonetario.PEDIDO));
                foreach (PrazoCondicaoDePagamento pcp in prazosValidos)
                {
                    pedidoMultiselecaoVencimento = new PedidoVendaVencimento();
                    pedidoMultiselecaoVencimento.idPedidoVenda = idPedidoVenda;
                    pedidoMultiselecaoVencimento.idCondicaoDePagamento = pcp.idCondicaoDePagamento;
                    pedidoMultiselecaoVencimento.idPrazoCondicaoDePagamento = pcp.idPrazoCondicaoDePagamento;
                    int index = prazosValidos.IndexOf(pcp);
                    pedidoMultiselecaoVencimento.valor = valorDividido[index];
                    pedidoMultiselecaoVencimento.valorTotal = valorDividido[index];
                    
                    // The due date is never null here, because of the guard before the try.
                    pedidoMultiselecaoVencimento.dataVencimento = dataVencimentoPedido;
                    pedidoMultiselecaoVencimento.prazo = null;
                    pedidoMultiselecaoVencimento.dataVencimentoPCP = dataVencimentoPedido;
                    pedidoMultiselecaoVencimento.prazoPCP = null;
                    listPedidoMultiSelecaoVencimento.Add(pedidoMultiselecaoVencimento);
                }
                return listPedidoMultiSelecaoVencimento;
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Problemas ao recuperar os vencimentos");
                DCUtils.MostraMensagem("Problemas ao recuperar os vencimentos", DCMessagePosition.CENTER);
                return listPedidoMultiSelecaoVencimento;
            }
        }

        /// <summary>
        /// Salvar VendaVencimento
        /// </summary>
        /// <param name="pedidoVendaVencimento"></param>
        /// <returns></returns>
        public static async Task<bool> SalvarVendaVencimento(PedidoVendaVencimento pedidoVendaVencimento)
        {
            try
            {
                // A row that AlterouRegistros judges unchanged is not saved and counts as a
                // success.
                if (!await AlterouRegistros(pedidoVendaVencimento))
                    return true;

                // A save that reports false is shown to the user and returns false, without
                // touching the other rows.
                if (!PedidoVendaVencimentoRepository.Instance.Salvar(pedidoVendaVencimento))
                {
                    DCUtils.MostraMensagem("TRDZ_MSG_CRM_Mensagem_SalvoComErro", DCMessagePosition.CENTER);
                    return false;
                }

                // After the save, the rows of the shared order are read back. valorAnterior is the
                // stored valorTotal of this row, or null if the row is not among them.
                var vencimentosAtuais = await PedidoVendaVencimentoRepository.Instance.GetPedidoVendaVencimentosAsync(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda);
                decimal? valorAnterior = vencimentosAtuais.Where(s => s.idPedidoVendaVencimento == pedidoVendaVencimento.idPedidoVendaVencimento).Select(s => s.valorTotal).FirstOrDefault();

                // When the in-memory valorTotal differs from that value, UpdateValorTotal is
                // called for every row of the order, each with the valorTotal it was read with.
                if (!pedidoVendaVencimento.valorTotal.Equals(valorAnterior))
                {
                    foreach (var vencAtualizar in vencimentosAtuais)
                    {
                        PedidoVendaVencimentoRepository.Instance.UpdateValorTotal(vencAtualizar.idPedidoVendaVencimento, vencAtualizar.valorTotal);
                    }
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.CENTER);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validar PedidoVencimento
        /// </summary>
        /// <param name="pedidoVencimento"></param>
        /// <param name="prazoDisponivel"></param>
        /// <param name="parcela"></param>
        /// <returns></returns>
        public static async Task<bool> ValidarPedidoVencimento(PedidoVendaVencimento pedidoVencimento, decimal? prazoDisponivel, int parcela, CondicaoDePagamento condicaoPagamento)
        {
            // A non-null prazoDisponivel is passed to ValidaPrazo as the maximum. prazo.Value is
            // read for that call, so the instalment is expected to have a term.
            if (prazoDisponivel != null)
            {
                if (!await ValidaPrazo(pedidoVencimento.idPedidoVenda, pedidoVencimento.parcela, prazoDisponivel, pedidoVencimento.prazo.Value))
                    return false;
            }

            // Rows are read by the shared order's id, not by pedidoVencimento.idPedidoVenda.
            var otherVencimentos = await PedidoVendaVencimentoRepository.Instance.GetPedidoVendaVencimentosAsync(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda);

            // A lifted < on nullable decimals is false when either term is null, so instalments
            // without a term never fail this check.
            foreach (var outroVencimento in otherVencimentos)
            {
                // The term is compared with the term of each earlier instalment.
                if (outroVencimento.parcela < pedidoVencimento.parcela
                    && pedidoVencimento.prazo < outroVencimento.prazo)
                {
                    DCUtils.MostraMensagem("O Prazo não pode ser menor que as parcelas anteriores.", DCMessagePosition.CENTER);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Alterou Registros
        /// </summary>
        /// <param name="pedidoVendaVencimento"></param>
        /// <returns></returns>
        private static async Task<bool> AlterouRegistros(PedidoVendaVencimento pedidoVendaVencimento)
        {
            // An id of -1 counts as a row not yet stored, so it reports a change and the caller
            // saves it.
            if (pedidoVendaVencimento.idPedidoVendaVencimento == -1)
                return true;

            // The stored row is used without a null check. A missing row throws, and
            // SalvarVendaVencimento's catch shows the message and returns false.
            PedidoVendaVencimento vencimentoAtual = await PedidoVendaVencimentoRepository.Instance.GetPedidoVendaVencimentoAsync(pedidoVendaVencimento.idPedidoVendaVencimento);
            // The same four fields as in AlterouRegistro are compared, in the same way.
            if (!vencimentoAtual.prazo.Equals(pedidoVendaVencimento.prazo))
                return true;

            if (!vencimentoAtual.dataVencimento.Equals(pedidoVendaVencimento.dataVencimento))
                return true;

            if (!vencimentoAtual.valor.Equals(pedidoVendaVencimento.valor))
                return true;

            if (!vencimentoAtual.valorTotal.Equals(pedidoVendaVencimento.valorTotal))
                return true;

            return false;
        }

        #endregion
        #region Utils

        /// <summary>
        /// Splits total into numParcelas equal parts, each rounded to qtdCasasDecimais with
        /// Math.Round's default banker's rounding. The rounding difference goes to the last part,
        /// so the parts add up exactly to total. Zero parts gives null.
        /// </summary>
        public static decimal[] divideParcelas(decimal total, int numParcelas, int qtdCasasDecimais)
        {
            if (numParcelas == 0)
                return null;

            decimal[] valoresEmReais = new decimal[numParcelas];
            decimal totalEmReais = 0.0M;
            for (int i = 0; i < numParcelas; i++)
            {
                valoresEmReais[i] = Math.Round(total / numParcelas, qtdCasasDecimais);
                totalEmReais += valoresEmReais[i];
            }

            // Example: 100 over 3 with 2 decimals gives 33.33 three times, a sum of 99.99, so the
            // last part becomes 33.34. 200 over 3 gives 66.67 three times, a sum of 200.01, so the
            // last part becomes 66.66.
            if (total != totalEmReais)
                valoresEmReais[numParcelas - 1] = valoresEmReais[numParcelas - 1] + (total - totalEmReais);

            return valoresEmReais;
        }


        /// <summary>
        /// Tabela de Limites de Credito
        /// </summary>
        /// <returns></returns>
        public static List<ControleLimiteCredito> PreencherTabelaLimiteCredito(long idParceiroAtendimento)
        {
            #region Exibir valor negativo de Credito
            // The EXIBIR_LIMITECREDITO_NEGATIVO parameter decides whether negative figures are
            // shown. A failed read or an empty value leaves 0, and only the exact text 1 enables
            // negative display.
            string exibirCreditoNegativo = "0";

            try
            {
                exibirCreditoNegativo = DCParametro.getParameterValue("EXIBIR_LIMITECREDITO_NEGATIVO", null, true);

                if (String.IsNullOrEmpty(exibirCreditoNegativo))
                    exibirCreditoNegativo = "0";
            }
            catch { }

            #endregion

            // The partner's limit record and the open orders are both loaded by the partner id.
            LimiteCreditoParceiro limiteCreditoParceiro = LimiteCreditoParceiroRepository.Instance.findLimiteCredito(idParceiroAtendimento);

            var limitePedibocodigos = ControleLimiteCreditoRepository.Instance.GetPedidoVendasAbertos(idParceiroAtendimento);

            // Recupera o Dólar e converte para Real
            limitePedibocodigos.ForEach(s => { s.valorUtilizado = s.dolar ? (s.valorUtilizado * CotacaoPtaxRepository.Instance.GetCotacaoPorData(s.dataCadastro.Date)) : s.valorUtilizado; });

            // Orders flagged dolar have just had their valorUtilizado multiplied by the rate
            // CotacaoPtaxRepository returns for their registration date; this changes the objects
            // in the returned list as well. A missing limit record counts as a limit of 0 and a
            // used value of 0.
            decimal limiteTotal = limiteCreditoParceiro?.valorLimite ?? 0;
            decimal limiteUtilizado = 0;

            // Used credit is the sum over the open orders plus the limit record's own
            // valorUtilizado.
            if (limitePedibocodigos?.Count > 0)
                limiteUtilizado = limitePedibocodigos.Sum(s => s.valorUtilizado) + (limiteCreditoParceiro?.valorUtilizado ?? 0);
            else
                limiteUtilizado = limiteCreditoParceiro?.valorUtilizado ?? 0;

            // Example: a limit of 10,000, record usage of 4,000 and open orders of 7,000 give
            // 11,000 used and -1,000 available. With the parameter at 1 the available figure stays
            // -1,000, otherwise it is clamped to 0. Used stays 11,000 either way, because it is
            // only clamped when negative.
            decimal limiteCredito = limiteTotal - limiteUtilizado;

            // The figures go into the shared regraPedidoControle.limiteCredito, which is created
            // on first use. cpLimite is never clamped.
            RegraPedidoVendaNegociacao.regraPedidoControle.limiteCredito = RegraPedidoVendaNegociacao.regraPedidoControle.limiteCredito ?? new regras.pedido.LimiteCredito();
            RegraPedidoVendaNegociacao.regraPedidoControle.limiteCredito.cpLimite = limiteTotal;
            RegraPedidoVendaNegociacao.regraPedidoControle.limiteCredito.cpDisponivel = exibirCreditoNegativo.Equals("1") ? limiteCredito : (limiteCredito < 0 ? 0 : limiteCredito);
            RegraPedidoVendaNegociacao.regraPedidoControle.limiteCredito.cpUtilizado = exibirCreditoNegativo.Equals("1") ? limiteUtilizado : (limiteUtilizado < 0 ? 0 : limiteUtilizado);

            // The returned list holds the open orders with their converted values.
            return limitePedibocodigos;
        }

        #endregion
    }
}
