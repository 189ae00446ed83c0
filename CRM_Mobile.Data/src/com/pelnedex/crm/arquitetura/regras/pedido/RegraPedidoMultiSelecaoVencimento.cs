/*
 * Computes, stores and validates the payment instalments of a multi-selection order, one set for
 * each pair of payment condition and delivery location. RecuperaPedidoVencimento builds an unsaved
 * list from the items total and the condition's terms, and RemontarVencimento deletes the stored
 * rows and saves that list in their place. AdicionarPedidoVencimento and ExcluirPedidoVencimento
 * split the total evenly again and rewrite every row with new ids. ajustaValorTotalVencimento
 * turns each plain share into valorTotal by adding interest or subtracting a discount. The
 * validators report problems through RegraGeral.AddMensagemValidacao and return false. Shared
 * state is the static repositories, the current order in
 * RegraPedidoMultiSelecao.pedidoMultiSelecao, which must be set before any method that stamps
 * idPedidoMultiSelecao, and RegraPedido.regraPedidoControle.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.geral;
using System.Collections.Generic;
using System.Linq;
using System;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.condicaopagamento;
using System.Globalization;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.arquitetura.repository.prazocondicaodepagamento;
using com.pelnedex.crm.domain.prazocondicaodepagamento;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.limitecreditoparceiro;
using com.pelnedex.crm.domain.limitecreditoparceiro;
using com.pelnedex.crm.arquitetura.repository.controlelimitecredito;
using com.pelnedex.crm.domain.controlelimitecredito;

namespace com.pelnedex.crm.arquitetura.regras.pedido
{
    /// <summary>
    /// All members are static, so every caller works through the same repositories and reads the
    /// same current order from RegraPedidoMultiSelecao.
    /// </summary>
    public class RegraPedidoMultiSelecaoVencimento
    {
        /// <summary>
        /// Each repository instance is read once, when the class is first used, and all the static
        /// methods below share it.
        /// </summary>
        private static ItemPedidoMultiSelecaoRepository itemPedidoMultiSelecaoDAO = ItemPedidoMultiSelecaoRepository.Instance;
        private static PedidoMultiSelecaoVencimentoRepository pedidoMultiSelecaoVencimentoDAO = PedidoMultiSelecaoVencimentoRepository.Instance;
        private static CondicaoDePagamentoRepository condicaoPagamentoDAO = CondicaoDePagamentoRepository.Instance;
        private static PrazoCondicaoDePagamentoRepository prazoCondicaoDePagamentoDAO = PrazoCondicaoDePagamentoRepository.Instance;
        private static ParceiroRepository parceiroDAO = ParceiroRepository.Instance;
        private static com.pelnedex.crm.arquitetura.repository.limitecreditoparceiro.LimiteCreditoParceiroRepository limiteCreditoparceiroDAO = com.pelnedex.crm.arquitetura.repository.limitecreditoparceiro.LimiteCreditoParceiroRepository.Instance;
        private static ControleLimiteCreditoRepository controleLimiteCreditoDAO = ControleLimiteCreditoRepository.Instance;

        /// <summary>
        /// Built again on every read from the default currency for order amounts; its
        /// CurrencyDecimalDigits sets the rounding in the validation and difference methods and the
        /// format of the amounts in the mismatch message.
        /// </summary>
        private static NumberFormatInfo configMonetaria
        {
            get
            {
                return DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.PADRAO), TipoMonetario.PEDIDO);
            }
        }

        /// <summary>
        /// Saves a single instalment and returns false with a message only when Salvar fails.
        /// Afterwards it reads back every instalment of the same condition and location. When the
        /// saved valorTotal differs from the value read back for the same id, each row read back
        /// has its own valorTotal written again through UpdateValorTotal.
        /// </summary>
        public static bool SalvarOuAtualizarPedidoMultiSelecaoVencimento(PedidoMultiSelecaoVencimento pedidoMultiSelecaoVencimento)
        {

            if (pedidoMultiSelecaoVencimento.idPedidoMultiSelecaoVencimento == -1)
            {
                // -1 marks a record that has not been saved yet; AlterouRegistros checks for the
                // same marker.
                pedidoMultiSelecaoVencimento.idPedidoMultiSelecaoVencimento = DralaTra.getInstance().getNextID("PEDIDOMULTISELECAOVENCIMENTO");
            }
            // The parent id is set unconditionally from the current order, so any value the caller
            // put here is replaced.
            pedidoMultiSelecaoVencimento.idPedidoMultiSelecao = RegraPedidoMultiSelecao.pedidoMultiSelecao.idPedidoMultiSelecao;

            if (!pedidoMultiSelecaoVencimentoDAO.Salvar(pedidoMultiSelecaoVencimento))
            {
                RegraGeral.AddMensagemValidacao("Não foi possível salvar o Vencimento.");
                return false;
            }

            // The condition id must be set here; reading .Value on a null one throws, and there is
            // no try block to catch it.
            var result = pedidoMultiSelecaoVencimentoDAO.findPedidoVencimentoPorCondicaoLocal(pedidoMultiSelecaoVencimento.idCondicaoDePagamento.Value, pedidoMultiSelecaoVencimento.idLocalEntrega);
            // FirstOrDefault gives null when the list read back lacks this id, and a set
            // valorTotal compared with null counts as a change.
            var valorTotalAnterior = result.Where(s => s.idPedidoMultiSelecaoVencimento == pedidoMultiSelecaoVencimento.idPedidoMultiSelecaoVencimento).Select(s => s.valorTotal).FirstOrDefault();
            if (!pedidoMultiSelecaoVencimento.valorTotal.Equals(valorTotalAnterior))
            {
                foreach (PedidoMultiSelecaoVencimento pedidoMultiSelecaoVencimentoF in result)
                {
                    pedidoMultiSelecaoVencimentoDAO.UpdateValorTotal(pedidoMultiSelecaoVencimentoF.idPedidoMultiSelecaoVencimento, pedidoMultiSelecaoVencimentoF.valorTotal);
                }
            }

            return true;
        }

        /// <summary>
        /// Builds the instalments from the configured terms with no manual term list. Only if that
        /// succeeds are the stored rows deleted and the new set saved. On failure the error text
        /// from the tuple becomes a validation message and the stored rows stay as they are.
        /// </summary>
        public static void RemontarVencimento(long idCondicaoDePagamento, long idLocalEntrega, long idParceiroAtendimento, DateTime dataInicioAtendimento)
        {
            Tuple<bool, List<PedidoMultiSelecaoVencimento>, string> retorno = RecuperaPedidoVencimento(idCondicaoDePagamento, idLocalEntrega, string.Empty, idParceiroAtendimento, dataInicioAtendimento);
            if (retorno == null || !retorno.Item1)
            {
                // retorno?.Item3 passes null when the tuple itself is null.
                RegraGeral.AddMensagemValidacao(retorno?.Item3);
                return;
            }
            // The delete runs before the save, so the rebuilt list replaces the stored rows
            // instead of being added to them. An empty rebuilt list therefore leaves no
            // instalments at all.
            ExcluirVencimentos(idCondicaoDePagamento, idLocalEntrega);
            SalvarVencimentos(retorno.Item2, idCondicaoDePagamento, idLocalEntrega);
        }

        /// <summary>
        /// Writes a computed list. A null or empty list succeeds with nothing written, and
        /// duplicate terms stop it with a message before any write. ExistePedidoVencimento, given
        /// the ids of the list, then chooses the path: either every stored row of the condition and
        /// location is replaced with new records, or only rows flagged novo, alterado or excluido
        /// are written.
        /// </summary>
        private static bool SalvarVencimentos(List<PedidoMultiSelecaoVencimento> listPedidoVencimento, long idCondicaoDePagamento, long idLocalEntrega)
        {

            if (listPedidoVencimento == null || listPedidoVencimento.Count == 0)
            {
                return true;
            }

            // The duplicate check runs only when at least one instalment has a term. Distinct
            // counts null as a value of its own. Example: terms 30, 60, 60 give 2 distinct values
            // for 3 rows and fail; terms 30, null, null also give 2 distinct values for 3 rows and
            // fail.
            if (!listPedidoVencimento.All(x => x.prazo == null))
            {
                var prazos = listPedidoVencimento.Select(s => s.prazo).Distinct();
                if (prazos != null && prazos.Count() > 0 && prazos.Count() != listPedidoVencimento.Count)
                {
                    RegraGeral.AddMensagemValidacao("Foram localizados prazos iguais nos vencimentos do Pedido.");
                    return false;
                }
            }

            // Read before the existence check so that the replacement branch knows which stored
            // rows to delete.
            List<PedidoMultiSelecaoVencimento> result = pedidoMultiSelecaoVencimentoDAO.findPedidoVencimentoPorCondicaoLocal(idCondicaoDePagamento, idLocalEntrega);

            // The ids go to the repository as one comma-separated string, for example "12, 13,
            // 14".
            if (!pedidoMultiSelecaoVencimentoDAO.ExistePedidoVencimento(idCondicaoDePagamento, idLocalEntrega, string.Join(", ", listPedidoVencimento.Select(s => s.idPedidoMultiSelecaoVencimento))))
            {
                // Caso o pedidoMultiSelecaoVencimento não exista na base de dados, exclui todos registros de PedidoMultiSelecaoVencimento associado a esse idPedidoMultiSelecao e insere todos os registros da caixa selecionada na carga inicial.
                foreach (PedidoMultiSelecaoVencimento pv in result)
                {
                    // Stops at the first delete that fails. Rows deleted before it stay deleted
                    // and nothing new is inserted.
                    if (!pedidoMultiSelecaoVencimentoDAO.Excluir(pv.idPedidoMultiSelecaoVencimento))
                    {
                        RegraGeral.AddMensagemValidacao("Não foi possível salvar o Pedido.");
                        return false;
                    }
                }

                foreach (var pv in listPedidoVencimento)
                {
                    pv.idPedidoMultiSelecao = RegraPedidoMultiSelecao.pedidoMultiSelecao.idPedidoMultiSelecao;
                    // Each inserted row gets a new id from getNextID, so the ids the computed list
                    // carried are dropped.
                    pv.idPedidoMultiSelecaoVencimento = DralaTra.getInstance().getNextID("PEDIDOMULTISELECAOVENCIMENTO");
                    pedidoMultiSelecaoVencimentoDAO.Salvar(pv);
                }
            }
            else
            {
                // Caso o pedidoMultiSelecaoVencimento já exista na base de dados, inserir ou atualizar apenas os registros que somente aquele idPedidoMultiSelecao.
                foreach (var pv in listPedidoVencimento.Where(s => s.novo || s.alterado || s.excluido))
                {
                    // Afterwards only novo and alterado are cleared; excluido keeps its value.
                    if (pv.excluido)
                    {
                        pedidoMultiSelecaoVencimentoDAO.Excluir(pv.idPedidoMultiSelecaoVencimento);
                    }
                    else
                    {
                        pv.idPedidoMultiSelecao = RegraPedidoMultiSelecao.pedidoMultiSelecao.idPedidoMultiSelecao;
                        // Saved in place under the id the instalment already has.
                        pedidoMultiSelecaoVencimentoDAO.Salvar(pv);
                    }
                    pv.alterado = false;
                    pv.novo = false;
                }
            }
            return true;
        }

        public static bool ExistePrazoCondicaoDePagamento(long idCondicaoDePagamento)
        {
            return prazoCondicaoDePagamentoDAO.ExistePrazoCondicaoDePagamento(idCondicaoDePagamento);
        }

        /// <summary>
        /// Builds the instalment list for a condition and location without saving it and returns
        /// (success, list, error text). It takes one of three paths: a single instalment when the
        /// partner has a term block; one instalment per comma-separated day count in
        /// numeroParcelasLocal when the condition has no fixed instalment count and no tolerance;
        /// otherwise one instalment per configured term that has a date or a day count. An
        /// exception is sent to DCUtils.EnviaInsights and returned as false with its message and
        /// whatever list had been built so far.
        /// </summary>
        public static Tuple<bool, List<PedidoMultiSelecaoVencimento>, string> RecuperaPedidoVencimento(long idCondicaoDePagamento, long idLocalEntrega, string numeroParcelasLocal, long idParceiroAtendimento, DateTime dataInicioAtendimento)
        {
            // Declared outside the try so that the catch can return the partial list.
            List<PedidoMultiSelecaoVencimento> listParcelas = null;
            try
            {
                PedidoMultiSelecaoVencimento parcela = new PedidoMultiSelecaoVencimento();
                // A missing condition makes the later member reads throw, and the catch turns that
                // into a false result.
                CondicaoDePagamento condicaoDePagamentoDTO = condicaoPagamentoDAO.GetPorID(idCondicaoDePagamento);
                List<PrazoCondicaoDePagamento> listPrazoCondicaoPagamento = prazoCondicaoDePagamentoDAO.findPrazoCondicaoDePagamento(idCondicaoDePagamento, -1);

                // With no terms the result is success with an empty list; RemontarVencimento then
                // deletes the stored rows and saves nothing.
                if (listPrazoCondicaoPagamento == null || listPrazoCondicaoPagamento.Count == 0)
                {
                    return new Tuple<bool, List<PedidoMultiSelecaoVencimento>, string>(true, new List<PedidoMultiSelecaoVencimento>(), null);
                }

                // The amount to split is the items total; despesas stays 0, so precoBase equals
                // total.
                decimal total = RegraPedidoMultiSelecao.GetTotalItens(idCondicaoDePagamento, idLocalEntrega, false);
                decimal despesas = 0;
                decimal precoBase = total + despesas;


                //Calculo Total
                DateTime dataInicio = dataInicioAtendimento;

                int? soma = null;

                bool bloqueioPrazo = parceiroDAO.BloqueioPrazo(idParceiroAtendimento);
                listParcelas = new List<PedidoMultiSelecaoVencimento>();

                // A partner under a term block gets one instalment for the whole base.
                if (bloqueioPrazo)
                {
                    decimal valor = precoBase;

                    parcela.idPedidoMultiSelecao = RegraPedidoMultiSelecao.pedidoMultiSelecao.idPedidoMultiSelecao;
                    parcela.idCondicaoDePagamento = condicaoDePagamentoDTO.idCondicaoPagamento;
                    parcela.idLocalEntrega = idLocalEntrega;
                    // The single instalment is tied to the first configured term, which exists
                    // because the empty case already returned above.
                    parcela.idPrazoCondicaoDePagamento = listPrazoCondicaoPagamento.FirstOrDefault().idPrazoCondicaoDePagamento;
                    parcela.valor = valor;
                    parcela.valorVendedor = valor;
                    parcela.valorTotal = valor;

                    // soma is still null at this point, so no days are added and the term is 0.
                    DateTime _dataVencimento = dataInicio.AddDays(Convert.ToDouble(soma.GetValueOrDefault())).Date;

                    parcela.dataVencimento = _dataVencimento;
                    parcela.dataVencimentoPCP = _dataVencimento;
                    parcela.prazo = Convert.ToDecimal(soma.GetValueOrDefault());
                    parcela.prazoPCP = Convert.ToDecimal(soma.GetValueOrDefault());
                    listParcelas.Add(parcela);
                }

                else if (!string.IsNullOrEmpty(numeroParcelasLocal) && !condicaoDePagamentoDTO.numeroParcelasFixo && condicaoDePagamentoDTO.toleranciaDiasVencimento == null)
                {
                    // Example: "30, 60,90" gives three parts, and trimming each one yields due
                    // dates 30, 60 and 90 days after dataInicio.
                    string[] sPrazo = numeroParcelasLocal.Split(',');
                    if (sPrazo.Length == 0)
                    {
                        return new Tuple<bool, List<PedidoMultiSelecaoVencimento>, string>(true, listParcelas, null);
                    }

                    // divideParcelas returns one value for each part, using the order's decimal
                    // places, and the loop reads sPrazo and valores with the same index i.
                    decimal[] valores = RegraPedido.divideParcelas(precoBase, sPrazo.Length, DCConfiguracoesMonetarias.GetQtdeCasasDecimais(TipoMonetario.PEDIDO));
                    for (int i = 0; i < valores.Length; i++)
                    {

                        // A part that is not an integer, including the empty part after a trailing
                        // comma, makes Convert.ToInt32 throw, and the catch reports the failure.
                        int totalDia = Convert.ToInt32(sPrazo[i].Trim());
                        // .Date drops the time of day, so the due date is a whole day.
                        DateTime _dataVencimento = dataInicio.AddDays(Convert.ToDouble(totalDia)).Date;
                        parcela = new PedidoMultiSelecaoVencimento();

                        parcela.idPedidoMultiSelecao = RegraPedidoMultiSelecao.pedidoMultiSelecao.idPedidoMultiSelecao;
                        parcela.idCondicaoDePagamento = condicaoDePagamentoDTO.idCondicaoPagamento;
                        parcela.idLocalEntrega = idLocalEntrega;
                        // Every instalment on this path points at the first configured term,
                        // whatever its own position.
                        parcela.idPrazoCondicaoDePagamento = listPrazoCondicaoPagamento.FirstOrDefault().idPrazoCondicaoDePagamento;
                        parcela.valor = valores[i];
                        parcela.valorVendedor = valores[i];
                        parcela.valorTotal = valores[i];
                        parcela.prazo = Convert.ToDecimal(totalDia);
                        parcela.dataVencimento = _dataVencimento;
                        parcela.prazoPCP = Convert.ToDecimal(totalDia);
                        parcela.dataVencimentoPCP = _dataVencimento;
                        listParcelas.Add(parcela);
                    }
                }
                else
                {
                    // Values are split over the terms with a date or a day count, the ones that
                    // become instalments.
                    List<PrazoCondicaoDePagamento> prazosComVencimento = listPrazoCondicaoPagamento.Where(s => s.dataVencimento != null || s.diasDeVencimento != null).ToList();
                    // Example: a base of 100.00 over three terms with dates gives three values
                    // from divideParcelas, which decides how the rounding is spread among them.
                    decimal[] valores = RegraPedido.divideParcelas(precoBase, prazosComVencimento.Count, DCConfiguracoesMonetarias.GetQtdeCasasDecimais(TipoMonetario.PEDIDO));
                    foreach (PrazoCondicaoDePagamento prazos in prazosComVencimento)
                    {
                        parcela = new PedidoMultiSelecaoVencimento();
                        parcela.idPedidoMultiSelecao = RegraPedidoMultiSelecao.pedidoMultiSelecao.idPedidoMultiSelecao;
                        parcela.idCondicaoDePagamento = condicaoDePagamentoDTO.idCondicaoPagamento;
                        parcela.idLocalEntrega = idLocalEntrega;
                        parcela.idPrazoCondicaoDePagamento = prazos.idPrazoCondicaoDePagamento;

                        // IndexOf finds where the term sits in the filtered list, which matches it
                        // to its share in valores.
                        int index = prazosComVencimento.IndexOf(prazos);

                        parcela.valor = valores[index];
                        parcela.valorVendedor = valores[index];
                        parcela.valorTotal = valores[index];

                        // When the condition sets ObrigarVencimento, the terms and dates stay null
                        // for the user to enter; until then GetPrazosPreenchidos reports them as
                        // missing.
                        if (!condicaoDePagamentoDTO.ObrigarVencimento)
                        {
                            // A fixed date wins over a day count. Example: a due date 15 days
                            // after dataInicio gives prazo 15 in both the plain field and the PCP
                            // field.
                            if (prazos.dataVencimento != null)
                            {
                                // .Days truncates toward zero, and a due date before dataInicio
                                // gives a negative term.
                                int numeroDias = (Convert.ToDateTime(prazos.dataVencimento) - dataInicio).Days;
                                DateTime _dataVencimento = prazos.dataVencimento.Value;
                                parcela.dataVencimento = _dataVencimento;
                                parcela.prazo = Convert.ToDecimal(numeroDias);
                                parcela.dataVencimentoPCP = _dataVencimento;
                                parcela.prazoPCP = Convert.ToDecimal(numeroDias);
                            }
                            else if (prazos.diasDeVencimento != null)
                            {
                                int totalDia = Convert.ToInt32(prazos.diasDeVencimento.Value);
                                // Unlike the other paths, this date keeps the time of day from
                                // dataInicio because .Date is not applied.
                                DateTime _dataVencimento = dataInicio.AddDays(Convert.ToDouble(totalDia));
                                parcela.dataVencimento = _dataVencimento;
                                parcela.prazo = Convert.ToDecimal(totalDia);
                                parcela.dataVencimentoPCP = _dataVencimento;
                                parcela.prazoPCP = Convert.ToDecimal(totalDia);
                            }
                        }

                        listParcelas.Add(parcela);
                    }
                }

                // Sets each valorTotal with interest or discount before the list is returned;
                // valor and valorVendedor keep the even split.
                ajustaValorTotalVencimento(condicaoDePagamentoDTO, listParcelas, idLocalEntrega);

                return new Tuple<bool, List<PedidoMultiSelecaoVencimento>, string>(true, listParcelas, null);
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Problemas ao recuperar os vencimentos");
                return new Tuple<bool, List<PedidoMultiSelecaoVencimento>, string>(false, listParcelas, "Problemas ao recuperar os vencimentos:" + e.Message);
            }
        }

        /// <summary>
        /// Checks the stored instalments against the order. The sum of their valor, rounded to the
        /// currency decimals, must equal the rounded items total, and every instalment must have a
        /// term. valor is compared, not valorTotal, so interest does not count. Example: items
        /// 100.00 against 33.33 + 33.33 + 33.33 = 99.99 fails, and the message shows both amounts.
        /// </summary>
        public static bool ValidarParcelasVencimento(long idCondicaoDePagamento, long idLocalEntrega)
        {

            decimal total = RegraPedidoMultiSelecao.GetTotalItens(idCondicaoDePagamento, idLocalEntrega, false);


            total = RegraGeral.ajustaValor(total, configMonetaria.CurrencyDecimalDigits);

            decimal totalVencimentos = RegraGeral.ajustaValor(GetTotalVencimentos("VALOR", idCondicaoDePagamento, idLocalEntrega), configMonetaria.CurrencyDecimalDigits);

            if (totalVencimentos != total)
            {
                RegraGeral.AddMensagemValidacao(string.Format("O valor das parcelas está diferente do valor do pedido: R$ {0} / parcelas: R$ {1}.", string.Format(configMonetaria, "{0:C}", total), string.Format(configMonetaria, "{0:C}", totalVencimentos)));
                return false;
            }

            if (!GetPrazosPreenchidos(idCondicaoDePagamento, idLocalEntrega))
            {
                RegraGeral.AddMensagemValidacao("Informe o prazo de todas as parcelas.");
                return false;

            }
            return true;
        }

        /// <summary>
        /// Sums one field of the stored instalments, chosen by name: "VALORTOTAL" sums valorTotal,
        /// "VALOR" sums valor, and any other name or a null list gives 0. Sum over nullable
        /// decimals skips the nulls.
        /// </summary>
        public static decimal GetTotalVencimentos(string campo, long idCondicaoDePagamento, long idLocalEntrega)
        {
            List<PedidoMultiSelecaoVencimento> vencs = pedidoMultiSelecaoVencimentoDAO.findPedidoVencimentoPorCondicaoLocal(idCondicaoDePagamento, idLocalEntrega);

            if (campo == "VALORTOTAL")
                return vencs?.Sum(s => s.valorTotal) ?? 0;
            else if (campo == "VALOR")
                return vencs?.Sum(s => s.valor) ?? 0;
            else
                return 0;
        }

        /// <summary>
        /// The result is positive when the instalments add up to more than the items total and
        /// negative when they add up to less. Example: instalments 100.00 against items 90.00 give
        /// 10.00.
        /// </summary>
        public static decimal GetDiferencaVencimentos(long idCondicaoDePagamento, long idLocalEntrega)
        {

            decimal? total = RegraPedidoMultiSelecao.GetTotalItens(idCondicaoDePagamento, idLocalEntrega, false);
            if (total != null)
            {
                return RegraGeral.ajustaValor((GetTotalVencimentos("VALOR", idCondicaoDePagamento, idLocalEntrega) - total.Value), configMonetaria.CurrencyDecimalDigits);
            }
            else
            {
                return decimal.Zero;
            }
        }

        /// <summary>
        /// Sums table price times quantity over the items of the condition and location, with a
        /// missing table price counted as 0.
        /// </summary>
        public static decimal GetTotalVencimentosSemDesconto(long idCondicaoDePagamento, long idLocalEntrega)
        {
            var itensPedido = itemPedidoMultiSelecaoDAO.findItemPedidoPorPorCondicaoLocal(idCondicaoDePagamento, idLocalEntrega);

            return itensPedido.Sum(ip => ip.valorItemTabelaPreco.GetValueOrDefault() * ip.quantidade);
        }

        /// <summary>
        /// Deletes every stored instalment of the condition and location and stops with a message
        /// at the first delete that fails.
        /// </summary>
        private static bool ExcluirVencimentos(long idCondicaoDePagamento, long idLocalEntrega)
        {
            foreach (PedidoMultiSelecaoVencimento pv in pedidoMultiSelecaoVencimentoDAO.findPedidoVencimentoPorCondicaoLocal(idCondicaoDePagamento, idLocalEntrega))
            {
                if (!pedidoMultiSelecaoVencimentoDAO.Excluir(pv.idPedidoMultiSelecaoVencimento))
                {
                    RegraGeral.AddMensagemValidacao("Não foi possível salvar o Pedido.");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Removes one instalment and splits the items total evenly again over the rest. All old
        /// rows are then deleted and the remaining ones saved with new ids, numbered 1 to n and
        /// linked to the term with the same number. When no instalment remains, the whole set is
        /// rebuilt from the terms through RemontarVencimento. An exception becomes a validation
        /// message and false.
        /// </summary>
        public static bool ExcluirPedidoVencimento(long idPedidoMultiSelecaoVencimento, long idCondicaoDePagamento, long idLocalEntrega, long idParceiroAtendimento, DateTime dataInicioAtendimento)
        {
            try
            {
                decimal total = RegraPedidoMultiSelecao.GetTotalItens(idCondicaoDePagamento, idLocalEntrega, false);
                decimal despesas = 0;
                decimal precoBase = total + despesas;

                List<PedidoMultiSelecaoVencimento> result = pedidoMultiSelecaoVencimentoDAO.findPedidoVencimentoPorCondicaoLocal(idCondicaoDePagamento, idLocalEntrega);
                // A copy made before the removal, so that the delete below also removes the
                // excluded row.
                List<PedidoMultiSelecaoVencimento> resultVenc = new List<PedidoMultiSelecaoVencimento>(result);

                // An id that is not in the list makes this Remove(null), which removes nothing, so
                // the even split covers all the rows.
                result.Remove(
                    result.Where(s => s.idPedidoMultiSelecaoVencimento == idPedidoMultiSelecaoVencimento).FirstOrDefault()
                    );

                if (result.Count == 0)
                {
                    RemontarVencimento(idCondicaoDePagamento, idLocalEntrega, idParceiroAtendimento, dataInicioAtendimento);
                    return true;
                }
                // Only the shares of the remaining rows are set here; their valorTotal is adjusted
                // just below.
                decimal[] valores = RegraPedido.divideParcelas(precoBase, result.Count, DCConfiguracoesMonetarias.GetQtdeCasasDecimais(TipoMonetario.PEDIDO));
                for (int i = 0; i < result.Count; i++)
                {
                    result[i].valor = valores[i];
                    result[i].valorVendedor = valores[i];
                    result[i].valorTotal = valores[i];
                }

                ajustaValorTotalVencimento(idCondicaoDePagamento, idLocalEntrega, result);

                // Runs after the new values are computed and deletes the old rows by the ids they
                // had before the save.
                ExcluirVencimentos(resultVenc);

                List<PrazoCondicaoDePagamento> listPrazoCondicaoDePagamento = prazoCondicaoDePagamentoDAO.findPrazoCondicaoDePagamento(idCondicaoDePagamento, -1);
                int parcela = 0;
                foreach (PedidoMultiSelecaoVencimento pv in result)
                {
                    pv.idPedidoMultiSelecaoVencimento = DralaTra.getInstance().getNextID("PEDIDOMULTISELECAOVENCIMENTO");
                    // The renumbering closes the gap. Example: removing instalment 2 of 1, 2, 3
                    // leaves old 1 and 3, which become 1 and 2.
                    pv.parcela = ++parcela;

                    // The term is matched by instalment number. When the condition has fewer terms
                    // than instalments, the row takes the PCP term and date of the last row in the
                    // list and gets no term id.
                    PrazoCondicaoDePagamento PrazoCondicaoDePagamento = listPrazoCondicaoDePagamento.Where(p => p.parcela == pv.parcela).FirstOrDefault();
                    long? idPrazoCondicaoDePagamento = null;
                    decimal? prazo = null;
                    System.DateTime? dataVencimento = null;

                    if (PrazoCondicaoDePagamento != null)
                    {
                        idPrazoCondicaoDePagamento = PrazoCondicaoDePagamento.idPrazoCondicaoDePagamento;
                        // Only the PCP reference fields take the configured values; the row's own
                        // prazo and dataVencimento keep what they held.
                        prazo = PrazoCondicaoDePagamento.diasDeVencimento;
                        dataVencimento = PrazoCondicaoDePagamento.dataVencimento;
                    }
                    else
                    {
                        var ultimaParcela = result?[result.Count - 1];
                        prazo = ultimaParcela.prazoPCP;
                        dataVencimento = ultimaParcela.dataVencimentoPCP;
                    }

                    pv.idCondicaoDePagamento = idCondicaoDePagamento;
                    pv.idPrazoCondicaoDePagamento = idPrazoCondicaoDePagamento;
                    pv.prazoPCP = prazo;
                    pv.dataVencimentoPCP = dataVencimento;

                    pedidoMultiSelecaoVencimentoDAO.Salvar(pv);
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
        /// Deletes the given rows by their ids and stops with a message at the first delete that
        /// fails.
        /// </summary>
        public static bool ExcluirVencimentos(List<PedidoMultiSelecaoVencimento> vencimentos)
        {
            foreach (var vencimento in vencimentos)
            {
                if (!pedidoMultiSelecaoVencimentoDAO.Excluir(vencimento.idPedidoMultiSelecaoVencimento))
                {
                    RegraGeral.AddMensagemValidacao("Não foi possível salvar o Pedido.");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Appends an instalment numbered one past the current count, splits the items total evenly
        /// over all of them, and rewrites the whole set with new ids. It refuses with a message
        /// while a stored instalment has no term, or when the condition has no terms. An exception
        /// becomes a validation message and false.
        /// </summary>
        public static bool AdicionarPedidoVencimento(long idCondicaoDePagamento, long idLocalEntrega)
        {
            try
            {
                if (!GetPrazosPreenchidos(idCondicaoDePagamento, idLocalEntrega))
                {
                    RegraGeral.AddMensagemValidacao("Não foi possível adicionar uma nova parcela, existem parcelas sem prazo.");
                    return false;
                }

                decimal total = RegraPedidoMultiSelecao.GetTotalItens(idCondicaoDePagamento, idLocalEntrega, false);
                decimal despesas = 0;
                decimal precoBase = total + despesas;

                List<PedidoMultiSelecaoVencimento> result = pedidoMultiSelecaoVencimentoDAO.findPedidoVencimentoPorCondicaoLocal(idCondicaoDePagamento, idLocalEntrega);

                // Example: two stored instalments make the new one parcela 3.
                int _parcela = result.Count + 1;

                List<PrazoCondicaoDePagamento> listPrazoCondicaoDePagamento = prazoCondicaoDePagamentoDAO.findPrazoCondicaoDePagamento(idCondicaoDePagamento, -1);
                if (listPrazoCondicaoDePagamento == null || listPrazoCondicaoDePagamento.Count == 0)
                {
                    RegraGeral.AddMensagemValidacao("Não foi possível adicionar uma nova parcela, não existe prazo cadastrado.");
                    return false;
                }
                // When no term has that number, the PCP term and date are copied from the last
                // stored row and the term id stays null. With no stored rows that index is -1,
                // which throws, and the catch returns false.
                PrazoCondicaoDePagamento PrazoCondicaoDePagamento = listPrazoCondicaoDePagamento.Where(p => p.parcela == _parcela).FirstOrDefault();

                long? idPrazoCondicaoDePagamento = null;
                decimal? prazo = null;
                System.DateTime? dataVencimento = null;

                if (PrazoCondicaoDePagamento != null)
                {
                    idPrazoCondicaoDePagamento = PrazoCondicaoDePagamento.idPrazoCondicaoDePagamento;
                    prazo = PrazoCondicaoDePagamento.diasDeVencimento;
                    dataVencimento = PrazoCondicaoDePagamento.dataVencimento;
                }
                else
                {
                    var ultimaParcela = result?[result.Count - 1];
                    prazo = ultimaParcela.prazoPCP;
                    dataVencimento = ultimaParcela.dataVencimentoPCP;
                }

                // The visible prazo and dataVencimento are filled only when a term with that
                // number exists; otherwise they stay null for the user to enter, while the PCP
                // fields still hold the reference values.
                PedidoMultiSelecaoVencimento pv = new PedidoMultiSelecaoVencimento()
                {
                    parcela = _parcela,
                    idPedidoMultiSelecao = RegraPedidoMultiSelecao.pedidoMultiSelecao.idPedidoMultiSelecao,
                    valor = default(decimal?),
                    valorVendedor = default(decimal?),
                    valorTotal = default(decimal?),
                    prazo = idPrazoCondicaoDePagamento == null ? default(decimal?) : prazo,
                    dataVencimento = idPrazoCondicaoDePagamento == null ? default(DateTime?) : dataVencimento,
                    idCondicaoDePagamento = idCondicaoDePagamento,
                    idPrazoCondicaoDePagamento = idPrazoCondicaoDePagamento,
                    idLocalEntrega = idLocalEntrega,
                    prazoPCP = prazo,
                    dataVencimentoPCP = dataVencimento,
                    novo = true
                };

                result.Add(pv);

                decimal[] valores = RegraPedido.divideParcelas(precoBase, result.Count, DCConfiguracoesMonetarias.GetQtdeCasasDecimais(TipoMonetario.PEDIDO));
                for (int i = 0; i < result.Count; i++)
                {
                    result[i].valor = valores[i];
                    result[i].valorVendedor = valores[i];
                    result[i].valorTotal = valores[i];
                }

                // Interest is computed before the rows are written, so the new valorTotal values
                // are part of the save below.
                ajustaValorTotalVencimento(idCondicaoDePagamento, idLocalEntrega, result);

                // Deletes the stored rows by their current ids; every row, old or new, is then
                // inserted again with a new id.
                ExcluirVencimentos(result);

                foreach (var parcela in result)
                {
                    parcela.idPedidoMultiSelecaoVencimento = DralaTra.getInstance().getNextID("PEDIDOMULTISELECAOVENCIMENTO");

                    pedidoMultiSelecaoVencimentoDAO.Salvar(parcela);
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
        /// Loads the condition by id and hands the list to the overload that does the work.
        /// </summary>
        public static void ajustaValorTotalVencimento(long idCondicaoDePagamento, long idLocalEntrega, List<PedidoMultiSelecaoVencimento> vencimentos)
        {
            CondicaoDePagamento condicaoDePagamentoDTO = condicaoPagamentoDAO.GetPorID(idCondicaoDePagamento);
            ajustaValorTotalVencimento(condicaoDePagamentoDTO, vencimentos, idLocalEntrega);
        }

        /// <summary>
        /// Sets valorTotal from valorVendedor, adding interest when a term is longer than its
        /// reference and subtracting a discount when it is shorter. Nothing changes for a null
        /// list, for a list whose terms are all null, or for a zero items total. With
        /// JurosSobrePrazoMedio, the average term is compared with prazoMedio and one rate applies
        /// to every row; otherwise each row's prazo is compared with its own prazoPCP.
        /// </summary>
        public static void ajustaValorTotalVencimento(CondicaoDePagamento condicaoDePagamento, List<PedidoMultiSelecaoVencimento> parcelas, long idLocalEntrega)
        {

            if (parcelas == null)
                return;

            if (parcelas.All(x => x.prazo == null))
            {
                return;
            }
            decimal total = RegraPedidoMultiSelecao.GetTotalItens(condicaoDePagamento.idCondicaoPagamento, idLocalEntrega, false);
            decimal despesas = 0;
            decimal valorBase = total + despesas;
            if (valorBase == 0)
                return;
            if (condicaoDePagamento.JurosSobrePrazoMedio)
            {
                // Average skips rows with no term, and at least one row has one because of the
                // check above. Example: terms 30 and 60 give 45.
                decimal prazo = Convert.ToDecimal(parcelas.Where(s => s.prazo != null).Average(s => s.prazo.Value));

                decimal? prazoMedio = condicaoDePagamento.prazoMedio;

                if (prazoMedio == null)
                    return;

                // The distance in days from the reference; for example, an average of 45 against a
                // prazoMedio of 30 gives 15.
                decimal acrescimos = Math.Abs(prazo - prazoMedio.Value);
                decimal valor = 0;
                decimal taxa = 0;

                // Interest applies only beyond the reference and only when acrescimoPostergacao is
                // positive; a null rate makes the comparison false.
                if (prazo > prazoMedio && condicaoDePagamento.acrescimoPostergacao > 0)
                {
                    // Tolerance days come off first, but a set PrazoInicialCobrancaJuros replaces
                    // that result with the average term minus its value. Example: average 45,
                    // prazoMedio 30, tolerance 5 and start 20 give 25 days, not 10.
                    acrescimos = acrescimos - condicaoDePagamento.toleranciaDiasVencimento.GetValueOrDefault();

                    if (condicaoDePagamento.PrazoInicialCobrancaJuros != null)
                        acrescimos = prazo - condicaoDePagamento.PrazoInicialCobrancaJuros.Value;

                    // A negative day count is raised to 0, which gives no interest.
                    if (acrescimos < 0)
                        acrescimos = 0;

                    // calculoCompostoPostergacao chooses the compound or the simple formula; both
                    // receive the rate from getTaxaJuroDiaria, the days and the whole base.
                    decimal taxaJuroDiaria = RegraPedido.getTaxaJuroDiaria(condicaoDePagamento.acrescimoPostergacao.Value);
                    valor = condicaoDePagamento.calculoCompostoPostergacao ?
                        RegraPedido.calculaJuroComposto(taxaJuroDiaria, acrescimos, valorBase) :
                        RegraPedido.calculaJuroSimples(taxaJuroDiaria, acrescimos, valorBase);

                    // The formula's result divided by the base gives a fraction that is applied to
                    // each row. Example: 3.00 on a base of 100.00 gives 0.03, so a 50.00
                    // instalment becomes 51.50.
                    taxa = valor / valorBase;
                }
                else if (prazo < prazoMedio && condicaoDePagamento.descontoAntecipacao > 0)
                {
                    //Taxa MENSAL
                    if (condicaoDePagamento.calculoComercialAntecipacao)
                    {
                        // The monthly rate is compounded per day as (1 + r/100)^(1/30) and raised
                        // to the days early, and taxa = 1/f - 1 is negative. Example: 3% for 30
                        // days early gives f = 1.03 and taxa of about -0.0291.
                        var taxaJuroMensal = Math.Pow(Math.Pow((double)(condicaoDePagamento.descontoAntecipacao.Value / 100) + 1, 1.0 / 30), (double)acrescimos);
                        taxa = Convert.ToDecimal((-1 - (-1 / taxaJuroMensal)));
                    }
                    else
                    {
                        //Taxa Proporcional
                        decimal taxaJuroDiaria = RegraPedido.getTaxaJuroDiaria(condicaoDePagamento.descontoAntecipacao.Value);
                        valor = condicaoDePagamento.calculoCompostoAntecipacao ?
                            RegraPedido.calculaJuroComposto(taxaJuroDiaria, acrescimos, valorBase) :
                            RegraPedido.calculaJuroSimples(taxaJuroDiaria, acrescimos, valorBase);

                        // Negated so that the fraction lowers the instalments; the tolerance and
                        // PrazoInicialCobrancaJuros are not applied on the discount side.
                        taxa = 0 - (valor / valorBase);
                    }

                }

                // When neither branch applies, taxa stays 0 and each valorTotal goes back to
                // valorVendedor.
                aplicaTaxaPedidoVencimento(taxa, parcelas);
            }
            else
            {
                decimal juroTotal = 0;
                foreach (PedidoMultiSelecaoVencimento parcela in parcelas)
                {
                    decimal? valorVendedor = parcela.valorVendedor;
                    decimal? prazo = parcela.prazo;
                    decimal? prazoPCP = parcela.prazoPCP;
                    // Each row is measured against its own reference term, and a null on either
                    // side counts as 0. Example: prazo 40 and prazoPCP 30 give 10 days.
                    decimal acrescimos = Math.Abs(prazo.GetValueOrDefault() - prazoPCP.GetValueOrDefault());
                    decimal valor = 0;
                    decimal taxa = 0;

                    // Equal terms skip the rate and leave taxa at 0.
                    if (acrescimos != 0)
                    {
                        if (prazo > prazoPCP && condicaoDePagamento.acrescimoPostergacao > 0)
                        {
                            acrescimos = acrescimos - condicaoDePagamento.toleranciaDiasVencimento.GetValueOrDefault();

                            // As in the average branch, a set PrazoInicialCobrancaJuros replaces
                            // the tolerance-adjusted days with this row's term minus its value.
                            if (condicaoDePagamento.PrazoInicialCobrancaJuros != null)
                                acrescimos = prazo.GetValueOrDefault() - condicaoDePagamento.PrazoInicialCobrancaJuros.Value;

                            if (acrescimos < 0)
                                acrescimos = 0;

                            decimal taxaJuroDiaria = RegraPedido.getTaxaJuroDiaria(condicaoDePagamento.acrescimoPostergacao.Value);
                            // The formula receives the whole order base, not this row's share, and
                            // the fraction that results is then applied to the row.
                            valor = condicaoDePagamento.calculoCompostoPostergacao ?
                                RegraPedido.calculaJuroComposto(taxaJuroDiaria, acrescimos, valorBase) :
                                RegraPedido.calculaJuroSimples(taxaJuroDiaria, acrescimos, valorBase);

                            taxa = valor / valorBase;

                        }
                        else if (prazo < prazoPCP && condicaoDePagamento.descontoAntecipacao > 0)
                        {
                            //Taxa MENSAL
                            if (condicaoDePagamento.calculoComercialAntecipacao)
                            {

                                var taxaJuroMensal = Math.Pow(Math.Pow((double)(condicaoDePagamento.descontoAntecipacao.Value / 100) + 1, 1.0 / 30), (double)acrescimos);
                                taxa = Convert.ToDecimal((-1 - (-1 / taxaJuroMensal)));
                            }
                            else
                            {//Taxa Proporcional
                                decimal taxaJuroDiaria = RegraPedido.getTaxaJuroDiaria(condicaoDePagamento.descontoAntecipacao.Value);
                                valor = condicaoDePagamento.calculoCompostoAntecipacao ?
                                    RegraPedido.calculaJuroComposto(taxaJuroDiaria, acrescimos, valorBase) :
                                    RegraPedido.calculaJuroSimples(taxaJuroDiaria, acrescimos, valorBase);

                                taxa = 0 - (valor / valorBase);
                            }
                        }
                    }
                    // Without distributed interest each row takes its own rate: valorTotal =
                    // valorVendedor × (1 + taxa), so 50.00 at 0.02 gives 51.00. With it, the
                    // amounts collect in juroTotal instead.
                    if (!condicaoDePagamento.JurosDistribuidos)
                    {
                        parcela.valorTotal = valorVendedor + (valorVendedor * taxa);
                    }
                    else
                        juroTotal = juroTotal + valorVendedor.GetValueOrDefault() * taxa;
                }
                if (condicaoDePagamento.JurosDistribuidos)
                {
                    // totalVenc is the target: the sum of valorVendedor plus all the interest
                    // collected.
                    var totalVenc = parcelas.AsEnumerable().Sum(p => p.valorVendedor.GetValueOrDefault());

                    totalVenc += juroTotal;

                    // Example: 1.00 of interest over 3 rows gives 0.3333… for each, which is added
                    // to valor rather than to valorVendedor.
                    decimal valorDistribuido = juroTotal / parcelas.Count;

                    foreach (var parcela in parcelas)
                    {
                        parcela.valorTotal = parcela.valor + valorDistribuido;
                    }

                    var totalRetorno = parcelas.AsEnumerable().Sum(p => p.valorTotal.GetValueOrDefault());
                    // Any gap between the target and the sum of the new totals goes on the last
                    // row.
                    if (totalVenc != totalRetorno)
                        parcelas[parcelas.Count() - 1].valorTotal += (totalVenc - totalRetorno);
                }
            }
        }

        /// <summary>
        /// True when every stored instalment has a term, and also when none are stored. A null list
        /// gives false because the null count is not equal to 0.
        /// </summary>
        private static bool GetPrazosPreenchidos(long idCondicaoDePagamento, long idLocalEntrega)
        {
            List<PedidoMultiSelecaoVencimento> result = pedidoMultiSelecaoVencimentoDAO.findPedidoVencimentoPorCondicaoLocal(idCondicaoDePagamento, idLocalEntrega);
            return result?.Where(s => s.prazo == null).Count() == 0;
        }

        /// <summary>
        /// Checks an edited instalment and stops at the first failure. First come the neighbour and
        /// maximum checks of ValidaPrazo when a maximum is given, then the condition's tolerance
        /// window for instalment number parcela. Last, its term must not be below the term of any
        /// stored instalment with a lower number.
        /// </summary>
        public static bool ValidarPedidoVencimento(PedidoMultiSelecaoVencimento pedidoVencimento, decimal? prazoDisponivel, int parcela, CondicaoDePagamento condicaoPagamento)
        {
            if (prazoDisponivel != null)
            {
                // The term must be set here, because casting a null prazo to decimal throws.
                if (!ValidaPrazo(pedidoVencimento.idCondicaoDePagamento.Value, pedidoVencimento.idLocalEntrega, pedidoVencimento.parcela, prazoDisponivel, (decimal)pedidoVencimento.prazo))
                {
                    return false;
                }
            }

            // The start date comes from the current order's dataInicio, not from a parameter.
            if (!ValidaToleranciaDiasVencimento(pedidoVencimento.prazo, parcela, condicaoPagamento, RegraPedidoMultiSelecao.pedidoMultiSelecao.dataInicio))
                return false;

            foreach (var parcelaVencimento in pedidoMultiSelecaoVencimentoDAO.findPedidoVencimentoPorCondicaoLocal(pedidoVencimento.idCondicaoDePagamento.Value, pedidoVencimento.idLocalEntrega))
            {
                if (parcelaVencimento.parcela < pedidoVencimento.parcela)
                {
                    // This compares the term with the earlier instalment's term.
                    if (pedidoVencimento.prazo < parcelaVencimento.prazo && pedidoVencimento.prazo != null)
                    {
                        RegraGeral.AddMensagemValidacao("O Prazo não pode ser menor que as parcelas anteriores.");
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Finds the configured term for the instalment number and turns it into a day count from
        /// dataInicioAtendimento. The range check applies only when the condition has a fixed
        /// instalment count and a positive tolerance: the entered term must then lie within that
        /// many days on either side. Example: term 30 with tolerance 5 accepts 25 to 35.
        /// </summary>
        private static bool ValidaToleranciaDiasVencimento(decimal? prazoVencimento, int parcela, CondicaoDePagamento condicaoDePagamento, DateTime dataInicioAtendimento)
        {

            List<PrazoCondicaoDePagamento> listPrazoCondicaoDePagamento = prazoCondicaoDePagamentoDAO.findPrazoCondicaoDePagamento(condicaoDePagamento.idCondicaoPagamento, -1);
            // Example: parcela 5 with three terms maps to index 2.
            parcela = (parcela - 1) > ((listPrazoCondicaoDePagamento.Count) - 1) ? (listPrazoCondicaoDePagamento.Count() - 1) : (parcela - 1); //pt_BR: Resolve o problema de quando a quantidade de parcelas for maior que a quantidade de prazos / en_US: it solves the problem when the amount of installments is greater than the amount of deadlines
            PrazoCondicaoDePagamento prazoCondicaoDePagamento;
            try
            {
                // The catch covers indexes that the clamp still leaves out of range, such as -1
                // for parcela 0, and LastOrDefault then takes the last term, or null when there is
                // none.
                prazoCondicaoDePagamento = listPrazoCondicaoDePagamento[(parcela)];
            }
            catch
            {
                prazoCondicaoDePagamento = listPrazoCondicaoDePagamento.LastOrDefault();
            }

            DateTime dataInicio = dataInicioAtendimento;
            int soma = 0;
            // A date wins over a day count; with neither one the reference is 0 days.
            if (prazoCondicaoDePagamento.dataVencimento != null)
            {
                soma = (Convert.ToDateTime(prazoCondicaoDePagamento.dataVencimento) - dataInicio).Days;
            }
            else if (prazoCondicaoDePagamento.diasDeVencimento != null)
            {
                soma = Convert.ToInt32(prazoCondicaoDePagamento.diasDeVencimento.Value);
            }

            if ((condicaoDePagamento.toleranciaDiasVencimento.GetValueOrDefault() > 0) && condicaoDePagamento.numeroParcelasFixo)
            {
                decimal maximoPermitido = soma + condicaoDePagamento.toleranciaDiasVencimento.GetValueOrDefault();
                decimal minimoPermitido = soma - condicaoDePagamento.toleranciaDiasVencimento.GetValueOrDefault();

                // A null entered term counts as 0.
                if ((prazoVencimento.GetValueOrDefault() > maximoPermitido || prazoVencimento.GetValueOrDefault() < minimoPermitido))
                {
                    RegraGeral.AddMensagemValidacao(string.Format("O Prazo deve estar entre {0} e {1}.", minimoPermitido, maximoPermitido));
                    return false;
                }
            }

            return true;
        }
        #region Crédito
        /// <summary>
        /// Writes the partner's credit figures into RegraPedido.regraPedidoControle.limiteCredito
        /// and returns the pending orders behind them. The used amount is the stored used value
        /// plus the sum over the pending orders, and the available amount is the limit minus the
        /// used amount. When the partner has no limit record, it returns null and leaves the shared
        /// figures as they were.
        /// </summary>
        public static List<ControleLimiteCredito> PreencherTabelaLimiteCredito(long idParceiroAtedimento)
        {
            string param = "0";
            try
            {
                // EXIBIR_LIMITECREDITO_NEGATIVO set to "1" shows negative amounts as they are; any
                // other value, or an empty one, shows them as 0, and a read that throws leaves
                // "0".
                param = DCParametro.getParameterValue("EXIBIR_LIMITECREDITO_NEGATIVO", null);
                if (param.IsNullOrEmpty())
                    param = "0";
            }
            catch
            {

            }

            LimiteCreditoParceiro limiteCredito = limiteCreditoparceiroDAO.findLimiteCredito(idParceiroAtedimento);
            if (limiteCredito == null)
                return null;
            List<ControleLimiteCredito> limitePedido = controleLimiteCreditoDAO.findPedidosPendentes(idParceiroAtedimento);

            decimal totalLimite = limiteCredito.valorLimite;
            decimal valorUtilizado = 0;
            if (limitePedido?.Count > 0)
            {
                valorUtilizado = limitePedido.Sum(s => s.valorUtilizado) + limiteCredito.valorUtilizado;
            }
            else
            {
                valorUtilizado = limiteCredito.valorUtilizado;
            }

            // Example: a limit of 1000, a stored used value of 300 and pending orders of 800 give
            // 1100 used and -100 available, shown as 0 unless the parameter is "1".
            decimal valorDisponivel = totalLimite - valorUtilizado;

            // The shared object is created the first time it is needed, and its fields are then
            // overwritten one by one.
            RegraPedido.regraPedidoControle.limiteCredito = RegraPedido.regraPedidoControle.limiteCredito ?? new LimiteCredito();

            RegraPedido.regraPedidoControle.limiteCredito.cpLimite = totalLimite;
            RegraPedido.regraPedidoControle.limiteCredito.cpDisponivel = param.Equals("1") ? valorDisponivel : (valorDisponivel < 0 ? 0 : valorDisponivel);
            RegraPedido.regraPedidoControle.limiteCredito.cpUtilizado = param.Equals("1") ? valorUtilizado : (valorUtilizado < 0 ? 0 : valorUtilizado);

            return limitePedido;
        } 
        #endregion
        /// <summary>
        /// Validates a term typed for instalment numeroParcela. Empty text passes with no date.
        /// Otherwise the method stores the condition's prazoMaximo in the shared
        /// RegraPedido.regraPedidoControle.vencimento and runs ValidaPrazo. On success it returns
        /// dataInicioAtendimento plus the term in days, with the time of day dropped.
        /// </summary>
        public static Tuple<bool, DateTime?> ValidarPrazoCliente(int numeroParcela, string prazoTxt, long idCondicaoPagamento, long idLocalEntrega, DateTime dataInicioAtendimento)
        {
            if (prazoTxt.IsNullOrEmpty())
                return new Tuple<bool, DateTime?>(true, null);

            // Convert.ToDecimal parses with the current culture, and text that is not a number
            // throws to the caller.
            decimal prazo = Convert.ToDecimal(prazoTxt);

            decimal? prazoMaximo = null;
            // A missing condition leaves the maximum null, which turns off the maximum checks.
            prazoMaximo = condicaoPagamentoDAO.GetPorID(idCondicaoPagamento)?.prazoMaximo;
            RegraPedido.regraPedidoControle.vencimento = RegraPedido.regraPedidoControle.vencimento ?? new Vencimento();
            RegraPedido.regraPedidoControle.vencimento.prazoMaximo = prazoMaximo;

            if (ValidaPrazo(idCondicaoPagamento, idLocalEntrega, numeroParcela, RegraPedido.regraPedidoControle.vencimento.prazoMaximo, prazo))
                return new Tuple<bool, DateTime?>(true, dataInicioAtendimento.AddDays(Convert.ToDouble(prazo)).Date);
            else
                return new Tuple<bool, DateTime?>(false, null);
        }

        /// <summary>
        /// Keeps the terms in non-decreasing order of instalment number and within prazoMaximo. An
        /// instalment number that no stored row has passes at once. Otherwise the entered term must
        /// be at least the term of the nearest lower-numbered row and at most the term of the
        /// nearest higher-numbered row, ignoring neighbours with no term, and the maximum is
        /// checked whether or not neighbours exist.
        /// </summary>
        private static bool ValidaPrazo(long idCondicaoPagamento, long idLocalEntrega, decimal parcela, decimal? prazoMaximo, decimal prazoInformado)
        {
            List<PedidoMultiSelecaoVencimento> prazos = pedidoMultiSelecaoVencimentoDAO.findPedidoVencimentoPorCondicaoLocal(idCondicaoPagamento, idLocalEntrega);

            // Example: stored rows 1, 2 and 3 with terms 30, 60 and 90; for row 2, an entry of 70
            // passes, 95 fails against row 3 and 20 fails against row 1.
            if (prazos.Where(s => ((decimal)s.parcela) == parcela).FirstOrDefault() == null)
            {
                return true;
            }

            PedidoMultiSelecaoVencimento prazoFundo = prazos.OrderBy(s => s.parcela).Where(s => ((decimal)s.parcela) < parcela).LastOrDefault();
            bool existePrazoFundo = prazoFundo != null;
            if (existePrazoFundo)
            {
                if (prazoFundo.prazo != null)
                {
                    if (prazoInformado < prazoFundo.prazo.GetValueOrDefault())
                    {
                        RegraGeral.AddMensagemValidacao(string.Format("O prazo informado ({0}) não pode ser menor que o prazo da parcela anterior ({1}).", prazoInformado, prazoFundo.prazo.GetValueOrDefault()));
                        return false;
                    }
                }

                if (prazoMaximo != null && (prazoInformado > prazoMaximo.GetValueOrDefault() && prazoMaximo != null))
                {
                    RegraGeral.AddMensagemValidacao(string.Format("O prazo informado não pode ser maior que {0}.", prazoMaximo.Value));
                    return false;
                }
            }

            PedidoMultiSelecaoVencimento prazoFrente = prazos.OrderBy(s => s.parcela).Where(s => ((decimal)s.parcela) > parcela).FirstOrDefault();
            bool existePrazoFrente = prazoFrente != null;
            if (existePrazoFrente)
            {
                if (prazoFrente.prazo != null)
                {
                    if (prazoInformado > prazoFrente.prazo.GetValueOrDefault())
                    {
                        RegraGeral.AddMensagemValidacao(string.Format("O prazo informado ({0}) não pode ser maior que o prazo da próxima parcela ({1}).", prazoInformado, prazoFrente.prazo.GetValueOrDefault()));
                        return false;
                    }
                }

                if (prazoMaximo != null && (prazoInformado > prazoMaximo.GetValueOrDefault() && prazoMaximo != null))
                {
                    RegraGeral.AddMensagemValidacao(string.Format("O prazo informado não pode ser maior que {0}.", prazoMaximo.Value));
                    return false;
                }
            }

            if (!existePrazoFundo && !existePrazoFrente && prazoMaximo != null)
            {
                if (prazoInformado > prazoMaximo.GetValueOrDefault() && prazoMaximo != null)
                {
                    RegraGeral.AddMensagemValidacao(string.Format("O prazo informado não pode ser maior que {0}.", prazoMaximo.Value));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Requires due-date text and rejects a date whose difference from dataInicioAtendimento,
        /// in whole days, is negative. On rejection the second value is dataInicioAtendimento; on
        /// success it is null.
        /// </summary>
        public static Tuple<bool, DateTime?> ValidaDataVencimento(string dataVencimentoTxt, DateTime dataInicioAtendimento)
        {
            DateTime dataInicio;
            DateTime? dataValidar;
            if (dataVencimentoTxt.IsNullOrEmpty())
            {
                RegraGeral.AddMensagemValidacao("Preencha o campo Data de Vencimento.");
                return new Tuple<bool, DateTime?>(false, null);
            }

            dataInicio = dataInicioAtendimento;
            dataValidar = dataVencimentoTxt.ParseDateTime();
            // Days truncates toward zero, so a date less than a full day before dataInicio still
            // passes.
            if ((dataValidar.Value.Subtract(dataInicio)).Days < 0)
            {
                RegraGeral.AddMensagemValidacao("A data da parcela deve ser maior ou igual a data do pedido.");
                return new Tuple<bool, DateTime?>(false, dataInicio);
            }
            return new Tuple<bool, DateTime?>(true, null);
        }

        /// <summary>
        /// Sets each valorTotal to valorVendedor × (1 + _taxa) and writes it through
        /// UpdateValorTotal only when it changed. A row with valor 0 gets valorTotal 0 and no
        /// database write. A null valor is not equal to 0, so that row goes through the formula.
        /// </summary>
        public static void aplicaTaxaPedidoVencimento(decimal _taxa, List<PedidoMultiSelecaoVencimento> listPedidoVencimento)
        {
            foreach (PedidoMultiSelecaoVencimento pedidoVencimento in listPedidoVencimento)
            {
                var totalTemp = pedidoVencimento.valorTotal;
                pedidoVencimento.valorTotal = 0;
                if (pedidoVencimento.valor != 0)
                {
                    pedidoVencimento.valorTotal = pedidoVencimento.valorVendedor + (pedidoVencimento.valorVendedor * _taxa);
                    if (totalTemp != pedidoVencimento.valorTotal)
                    {
                        pedidoMultiSelecaoVencimentoDAO.UpdateValorTotal(pedidoVencimento.idPedidoMultiSelecaoVencimento, pedidoVencimento.valorTotal);
                    }
                }
            }
        }

        /// <summary>
        /// Accepts an instalment value only when it is not above the items total, rounded to the
        /// order decimals, and is not zero. Example: a total of 100.004 rounds to 100.00 with two
        /// decimals, so 100.01 fails.
        /// </summary>
        public static bool ValidaValoresVencimento(PedidoMultiSelecaoVencimento pedidoVencimento)
        {
            long idCondicaoDePagamento = pedidoVencimento.idCondicaoDePagamento.Value;
            decimal totalPedido = Math.Round(RegraPedidoMultiSelecao.GetTotalItens(idCondicaoDePagamento, pedidoVencimento.idLocalEntrega, false), DCConfiguracoesMonetarias.GetQtdeCasasDecimais(TipoMonetario.PEDIDO));


            if (pedidoVencimento.valor > totalPedido)
            {
                RegraGeral.AddMensagemValidacao("O valor do Vencimento não pode ser maior que o valor do Pedido.");
                return false;
            }

            if (pedidoVencimento.valor == decimal.Zero)
            {
                RegraGeral.AddMensagemValidacao("O valor do Vencimento não pode ser menor ou igual a zero.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// True for an unsaved instalment (id -1), or when prazo, dataVencimento or valor differs
        /// from the stored copy; valorTotal and the other fields are not compared.
        /// </summary>
        public static bool AlterouRegistros(PedidoMultiSelecaoVencimento pedidoVencimento)
        {
            if (pedidoVencimento.idPedidoMultiSelecaoVencimento == -1)
                return true;

            PedidoMultiSelecaoVencimento pvJaExistente = pedidoMultiSelecaoVencimentoDAO.findPedidoVencimento(pedidoVencimento.idPedidoMultiSelecaoVencimento);

            // Equals on nullable values treats two nulls as equal and a null against a value as
            // different.
            if (!pvJaExistente.prazo.Equals(pedidoVencimento.prazo))
                return true;

            if (!pvJaExistente.dataVencimento.Equals(pedidoVencimento.dataVencimento))
                return true;

            if (!pvJaExistente.valor.Equals(pedidoVencimento.valor))
                return true;

            return false;
        }
    }
}
