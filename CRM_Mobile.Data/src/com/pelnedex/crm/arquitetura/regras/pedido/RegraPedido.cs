/*
 * Keeps the order being edited in the static pedido property and applies the save, validation and
 * delete rules for that order, its freight rows and its payment due dates (vencimentos). It
 * persists through the DAO objects and reports problems through RegraGeral.AddMensagemValidacao.
 * Nearly every method reads or writes the shared pedido, so it must be assigned before they are
 * called, and LimparMemoria clears it. SalvarOuAtualizar saves the current atendimento, then runs
 * ValidaPedido, optional finalization checks and a status update before saving the order. The
 * Remontar methods reload freights and due dates, recompute the due dates with
 * RecalculaVencimentos and write them back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.condicaopagamento;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.arquitetura.regras.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.domain.configuracao;

namespace com.pelnedex.crm.arquitetura.regras.pedido
{
    public partial class RegraPedido
    {
        /// <summary>
        /// Shared order state for every rule in the class. Because it is static, only one order is
        /// in play at a time.
        /// </summary>
        public static com.pelnedex.crm.domain.pedido.Pedido pedido { get; set; }
        /// <summary>
        /// Set to true by RemontarFreteVencimento after freights are rebuilt, and cleared by
        /// LimparMemoria.
        /// </summary>
        public static bool deveVerificarValorFreteCif { get; set; }
        /// <summary>
        /// Null until CarregaConfiguradores loads it. The nullable lets the configuration be read
        /// once and then reused for the rest of the process.
        /// </summary>
        private static bool? AjustarCalculosFrete;

        public static bool PEDIDO_FINALIZAR_DIGITACAO
        {
            get
            {
                // Read from the parameter store on every access for the current filial. Only the
                // exact string "1" yields true, so null, "0" or any other value means false.
                return "1".Equals(DCParametro.getParameterValue("PEDIDO_FINALIZAR_DIGITACAO", MobileContext.Instance.getIdFilial(), false));
            }
        }

        public static bool VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB
        {
            get
            {
                // Read the same way on every access. When true, AtualizarFreteVencimento drops
                // industrialized freight rows from non-CIF orders.
                return "1".Equals(DCParametro.getParameterValue("VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB", MobileContext.Instance.getIdFilial(), false));
            }
        }

        private static System.Globalization.NumberFormatInfo configMonetaria
        {
            get
            {
                // A new formatter is built on each access, from the default currency and the
                // PEDIDO monetary type.
                return DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.PADRAO), TipoMonetario.PEDIDO);
            }
        }

        private static CondicaoDePagamento condicaoDePagamento
        {
            get
            {
                // With no order there is no condition. Otherwise the condition is fetched by id on
                // every access with no caching, so each read goes to storage.
                if (pedido == null)
                    return null;
                return condicaoPagamentoDAO.GetPorID(pedido.idCondicaoPagamento);
            }
        }

        public static bool descontoSobreValorLiquidoUnitario
        {
            // Yields false when there is no order or no condition is found for its
            // idCondicaoPagamento, through the null-conditional and the ?? fallback.
            get { return condicaoDePagamento?.ReprocessarPrecoBaseVencimentos ?? false; }
        }

        private static void CarregaConfiguradores()
        {
            // The HasValue check makes the load happen once. After the first call the stored
            // value, true or false, is kept even if the configuration later changes.
            if (!AjustarCalculosFrete.HasValue)
            {
                try
                {
                    // True only when the configuration exists and its value is exactly "1". A
                    // missing entry gives false.
                    AjustarCalculosFrete = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.PARAM_AJUSTAR_CALCULOS_FRETE)?.valor == "1";
                }
                catch
                {
                    // Any exception while reading is swallowed and stored as false, so the read is
                    // never retried.
                    AjustarCalculosFrete = false;
                }
            }
        }

        public static bool SalvarOuAtualizar(long idAtendimento, long idParceiroAtendimento, DateTime dataInicioAtendimento, bool deveFinalizar = false, bool pedidoMultiSelecao = false)
        {
            bool result;
            // In multi-selection mode, or when there is no current atendimento, the idAtendimento
            // argument is used as given.
            if (!pedidoMultiSelecao && RegraAtendimento.atendimento != null)
            {
                // A null id from the insert or update is mapped to -1, which the next check treats
                // as failure.
                idAtendimento = atendimentoDAO.InsertOrUpdateAtendimento(RegraAtendimento.atendimento) ?? -1;

                if (idAtendimento == -1)
                {
                    RegraGeral.AddMensagemValidacao("Não foi possível salvar o Pedido.");
                    return false;
                }
            }

            // The date checks run on the in-memory order before anything about it is written. A
            // failing check has already added its own message.
            result = ValidaPedido(pedido, dataInicioAtendimento);
            if (!result)
                return result;

            result = true;

            // An order that is not multi-selection, not new and not editable per
            // PedidoPodeSerEditado(true) is rejected, and this method adds no message for it.
            if (!pedido.multiSelecaoPedido && !PedidoPodeSerEditado(true) && !pedido.novo) return false;

            if (deveFinalizar)
            {
                // The finalized flag is set on the in-memory order before it is validated, and
                // its previous value is restored when ValidaPedidoFinalizado returns false.
                bool finalizadoAnterior = pedido.finalizado;
                pedido.finalizado = true;

                if (!ValidaPedidoFinalizado(pedido))
                {
                    pedido.finalizado = finalizadoAnterior;
                    return false;
                }
            }

            Configuracao configuracaoProcesso = configuracaoDAO.GetConfiguracao(DCConfiguracao.PARAM_IDPROCESSO_APROVACAOPEDIDOS);
            long? idProcessoPedidoAprovado = null;
            // The approval process id is optional. It is taken only when the configuration exists
            // and has a non-empty value, and Convert.ToInt32 throws on a non-numeric value.
            if (configuracaoProcesso != null && !DCExtension.IsNullOrEmpty(configuracaoProcesso.valor))
                idProcessoPedidoAprovado = Convert.ToInt32(configuracaoProcesso.valor);
            // For an approved order under an approval process, expedido and integrado are zeroed.
            // In every case the current pair is written by the next call, separately from the full
            // save below.
            if (idProcessoPedidoAprovado.HasValue && pedido.aprovado)
            {
                pedido.expedido = 0;
                pedido.integrado = 0;
            }
            pedidoDAO.AtualizaStatusExpedidoIntegrado(pedido.idPedido, pedido.expedido, pedido.integrado);

            // The full save happens only when AlterouRegistro reports a change. Otherwise the
            // method returns true after the status update alone.
            if (AlterouRegistro())
            {
                // These fields are set in memory just before persisting, so they stay set even if
                // the save below fails.
                pedido.sincronizado = false;
                pedido.idAtendimento = idAtendimento;
                pedido.idParceiro = idParceiroAtendimento;

                if (!pedidoDAO.Salvar(pedido))
                {
                    RegraGeral.AddMensagemValidacao("Não foi possível salvar o Pedido.");
                    return false;
                }
            }

            return result;
        }

        public static bool ExcluirPedido(long idPedido)
        {
            // Deleting an order that does not exist counts as success.
            if (!pedidoDAO.ExistePedido(idPedido))
                return true;

            return pedidoDAO.Excluir(idPedido);
        }

        /// <summary>
        /// Returns true, after adding a message, when the CIF freight value is mandatory and some
        /// row with TipoFrete other than -1 has no Valor. Rows of type -1 are skipped, and with no
        /// list passed the current order's stored rows are loaded. Example: a row with TipoFrete 1
        /// and Valor null gives the message and true.
        /// </summary>
        public static bool ExisteFreteCifSemValor(List<PedidoFrete> listPedidoFrete = null)
        {
            if (!pedido.freteCif)
                return false;

            if (!FRETE_CIF_VALOR_OBRIGATORIO)
                return false;

            if (listPedidoFrete == null)
                listPedidoFrete = pedidoFreteDAO.findPedidoFretePorPedido(pedido.idPedido);

            if (listPedidoFrete != null && listPedidoFrete.Count > 0)
            {
                foreach (PedidoFrete pedidoFrete in listPedidoFrete)
                {
                    if (pedidoFrete.TipoFrete != -1)
                    {
                        if (!pedidoFrete.Valor.HasValue)
                        {
                            RegraGeral.AddMensagemValidacao("Informe corretamente o valor do Frete.");
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Follows the same rules as ExisteFreteCifSemValor, but the field checked is
        /// IDTabelaPrecoFrete. The first offending row ends the scan.
        /// </summary>
        public static bool ExisteFreteCifSemTabelaDePrecoEscolhida(List<PedidoFrete> listPedidoFrete = null)
        {
            if (!pedido.freteCif)
                return false;

            if (!FRETE_CIF_VALOR_OBRIGATORIO)
                return false;

            if (listPedidoFrete == null)
                listPedidoFrete = pedidoFreteDAO.findPedidoFretePorPedido(pedido.idPedido);

            if (listPedidoFrete != null && listPedidoFrete.Count > 0)
            {
                foreach (PedidoFrete pedidoFrete in listPedidoFrete)
                {
                    if (pedidoFrete.TipoFrete != -1)
                    {
                        if (!pedidoFrete.IDTabelaPrecoFrete.HasValue)
                        {
                            RegraGeral.AddMensagemValidacao("Informe corretamente a Tabela de Preço do Frete.");
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A failure reading the parameter counts as mandatory (true), while in
        /// InicializaControlePedido a failure leaves the flag unchanged. The lookup is not made per
        /// filial.
        /// </summary>
        static Boolean FRETE_CIF_VALOR_OBRIGATORIO
        {
            get
            {
                try
                {
                    return "1".Equals(DCParametro.getParameterValue("FRETE_CIF_VALOR_OBRIGATORIO", null, true));
                }
                catch
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Returns true at once when the order has no freight rows. A non-CIF order's rows are left
        /// unsaved while the method still returns true, and rows saved before a failing one stay
        /// saved.
        /// </summary>
        static Boolean SalvarFretes(List<PedidoFrete> listPedidoFretes)
        {
            if (pedido.listPedidoFrete == null || pedido.listPedidoFrete.Count == 0)
                return true;

            if (pedido.freteCif)
            {
                foreach (PedidoFrete pedidoFrete in pedido.listPedidoFrete)
                {
                    // A row with IDPedidoFrete -1 has never been stored, so it gets the next id
                    // from the PEDIDOFRETE sequence before saving.
                    if (pedidoFrete.IDPedidoFrete == -1)
                        pedidoFrete.IDPedidoFrete = DralaTra.getInstance().getNextID("PEDIDOFRETE");

                    pedidoFrete.IDPedido = pedido.idPedido;

                    if (!pedidoFreteDAO.Salvar(pedidoFrete))
                    {
                        RegraGeral.AddMensagemValidacao("Não foi possível salvar o Frete.");
                        return false;
                    }
                }

            }

            return true;

        }

        public static Boolean SalvarVencimentos(List<PedidoVencimento> listPedidoVencimento, bool GerarPedido = false)
        {
            try
            {
                // With GerarPedido false, a null or empty list returns true at once. Otherwise a
                // null list fails in the Select below and ends in the catch as a failure message.
                if (!GerarPedido)
                {
                    if (listPedidoVencimento == null || listPedidoVencimento.Count == 0)
                        return true;
                }

                // Duplicate prazos are found by comparing the number of distinct prazo values with
                // the number of the order's due dates. Example: prazos 30, 30 and 60 give 2
                // distinct values against 3 rows, so the save is refused.
                var listaPrazosDistintos = listPedidoVencimento.Select(s => s.prazo).Distinct();
                if (listaPrazosDistintos != null && listaPrazosDistintos.Count() > 0 && listaPrazosDistintos.Count() != pedido.listPedidoVencimento.Count)
                {
                    RegraGeral.AddMensagemValidacao("Foram localizados prazos iguais nos vencimentos do Pedido.");
                    return false;
                }

                List<PedidoVencimento> listVencimentos = pedidoVencimentoDAO.GetPorIDPedido(pedido.idPedido);
                // Comma-separated ids of the in-memory due dates, such as "5, 8, 12".
                // ExistePedidoVencimento uses them to choose between the two save paths.
                String idsVencimento = String.Join(", ", pedido.listPedidoVencimento.Select(s => s.idPedidoVencimento));

                if (!pedidoVencimentoDAO.ExistePedidoVencimento(pedido.idPedido, idsVencimento))
                {
                    // When that check is false, every stored due date is deleted and each
                    // in-memory one is inserted again under a fresh PEDIDOVENCIMENTO id, so old
                    // ids are not kept.
                    foreach (PedidoVencimento pedidoVencimento in listVencimentos)
                    {
                        if (!pedidoVencimentoDAO.Excluir(pedidoVencimento.idPedidoVencimento))
                        {
                            RegraGeral.AddMensagemValidacao("Não foi possível salvar os vencimentos do Pedido.");
                            return false;
                        }
                    }

                    foreach (PedidoVencimento pedidoVencimento in pedido.listPedidoVencimento)
                    {
                        pedidoVencimento.idPedido = pedido.idPedido;
                        pedidoVencimento.idPedidoVencimento = DralaTra.getInstance().getNextID("PEDIDOVENCIMENTO");
                        if (!pedidoVencimentoDAO.Salvar(pedidoVencimento))
                        {
                            RegraGeral.AddMensagemValidacao("Não foi possível salvar os vencimentos do Pedido.");
                            return false;
                        }
                    }
                }
                else
                {
                    // Otherwise rows are updated in place. Rows marked excluido are deleted
                    // without checking the delete result, the others are saved, and every row's
                    // alterado and novo flags are then cleared.
                    foreach (PedidoVencimento pedidoVencimento in pedido.listPedidoVencimento)
                    {
                        if (pedidoVencimento.excluido)
                        {
                            pedidoVencimentoDAO.Excluir(pedidoVencimento.idPedidoVencimento);
                        }
                        else
                        {
                            pedidoVencimento.idPedido = pedido.idPedido;
                            if (!pedidoVencimentoDAO.Salvar(pedidoVencimento))
                            {
                                RegraGeral.AddMensagemValidacao("Não foi possível salvar os vencimentos do Pedido.");
                                return false;
                            }
                        }
                        pedidoVencimento.alterado = false;
                        pedidoVencimento.novo = false;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                // Any exception in either path becomes a validation message carrying its text, and
                // the result is false. Rows written before the exception stay written.
                RegraGeral.AddMensagemValidacao("Não foi possível salvar os vencimentos do Pedido. Erro: " + e.Message);
                return false;
            }
        }

        public static bool ExcluirFretes(long idPedido)
        {
            // Deletes the stored freight rows one by one and stops at the first failure, leaving
            // the rest. The in-memory list is cleared only when every delete succeeds.
            List<PedidoFrete> listFretes = pedidoFreteDAO.findPedidoFretePorPedido(idPedido);

            foreach (PedidoFrete pedidoFrete in listFretes)
            {
                if (!pedidoFreteDAO.Excluir(pedidoFrete.IDPedidoFrete))
                {
                    RegraGeral.AddMensagemValidacao("Não foi possível salvar o Pedido.");
                    return false;
                }
            }

            pedido.listPedidoFrete = null;

            return true;
        }

        public static bool ExcluirVencimentos(long idPedido)
        {
            // Stored due dates are looked up by the current order's id and deleted one by one.
            // pedido.listPedidoVencimento is set to null only after all deletes succeed.
            List<PedidoVencimento> listVencimentos = pedidoVencimentoDAO.GetPorIDPedido(pedido.idPedido);

            foreach (PedidoVencimento pedidoVencimento in listVencimentos)
            {
                if (!pedidoVencimentoDAO.Excluir(pedidoVencimento.idPedidoVencimento))
                {
                    RegraGeral.AddMensagemValidacao("Não foi possível salvar o Pedido.");
                    return false;
                }
            }

            pedido.listPedidoVencimento = null;

            return true;
        }

        public static bool ExcluirVencimentos(List<PedidoVencimento> vencimentos)
        {
            foreach (PedidoVencimento pedidoVencimento in vencimentos)
            {
                // Rows with id -1 were never stored and are skipped. The first failed delete stops
                // the loop.
                if (pedidoVencimento.idPedidoVencimento != -1 && !pedidoVencimentoDAO.Excluir(pedidoVencimento.idPedidoVencimento))
                {
                    RegraGeral.AddMensagemValidacao("Não foi possível excluir os vencimentos da remontagem.");
                    return false;
                }
            }

            return true;
        }

        public static bool SalvarObservacao(String observacao, String ordemDeCompra)
        {
            // Null stored values compare as empty strings, so an empty text against a null one is
            // no change and issues no update. The in-memory fields change only when the update
            // succeeds, and the method returns true in every path.
            if (!observacao.Equals(pedido.observacao ?? string.Empty) || !ordemDeCompra.Equals(pedido.ordemDeCompra ?? string.Empty))
            {
                if (pedidoDAO.UpdateObservacao(pedido.idPedido, observacao, ordemDeCompra))
                {
                    pedido.observacao = observacao;
                    pedido.ordemDeCompra = ordemDeCompra;
                }

            }

            return true;
        }

        public static void RemontarFreteVencimento()
        {
            // The order matters. Stored freights are deleted, then items, freights and due dates
            // are reloaded, freights are saved, and only then are due dates recomputed and saved.
            // Step results are not checked, so failures show only as validation messages.
            ExcluirFretes(pedido.idPedido);
            AtualizarFreteVencimento();
            SalvarFretes(pedido.listPedidoFrete);
            // Ajusta a base para ruturar os vencimentos
            pedido.listPedidoVencimento = RecalculaVencimentos(pedido.listPedidoVencimento);
            SalvarVencimentos(pedido.listPedidoVencimento);
            deveVerificarValorFreteCif = true;
        }

        public static void RemontarVencimento()
        {
            // Works like RemontarFreteVencimento without touching freights. Due dates are reloaded
            // or rebuilt from the payment condition, recomputed and saved.
            AtualizarVencimento();
            // Ajusta a base para ruturar os vencimentos
            pedido.listPedidoVencimento = RecalculaVencimentos(pedido.listPedidoVencimento);
            SalvarVencimentos(pedido.listPedidoVencimento);
        }

        public static bool SalvarOuAtualizarPedidoFrete(PedidoFrete pedidoFrete)
        {
            // For a CIF order, a missing value is refused only when ExisteFreteCifSemValor flags
            // this single row, that is, when the value is mandatory and TipoFrete is not -1.
            // Otherwise the value is stored as 0.
            if (pedido.freteCif)
            {
                if (!pedidoFrete.Valor.HasValue)
                {
                    if (ExisteFreteCifSemValor(new List<PedidoFrete>() { pedidoFrete }))
                        return false;

                    pedidoFrete.Valor = 0;
                }
            }
            else
            {
                // A non-CIF freight always needs a value.
                if (!pedidoFrete.Valor.HasValue)
                {
                    RegraGeral.AddMensagemValidacao("Não foi possível salvar o Pedido, informe corretamente o valor do Frete.");
                    return false;
                }
            }

            if (!pedidoFreteDAO.Salvar(pedidoFrete))
            {
                RegraGeral.AddMensagemValidacao("Não foi possível salvar o Pedido.");
                return false;
            }

            // Due dates are rebuilt after each successful freight save, and the rebuild's outcome
            // does not change the true result.
            RemontarVencimento();

            return true;
        }

        public static bool ValidarParcelasVencimento()
        {
            if (!GetPrazosPreenchidos())
            {
                RegraGeral.AddMensagemValidacao("Informe o prazo de todas as parcelas.");
                return false;
            }

            // GetDiferencaVencimentos supplies the gap checked against the 0.04 tolerance. A gap
            // of 0.03 passes, while 0.04 or more is rejected because the test is >=.
            decimal diferenca = GetDiferencaVencimentos();

            decimal diferencaAceitavel = Convert.ToDecimal(0.04);

            if (diferenca >= diferencaAceitavel)
            {
                RegraGeral.AddMensagemValidacao("O valor das parcelas está diferente do valor do pedido.");
                return false;
            }

            return true;
        }

        static void AtualizarFreteVencimento()
        {
            // Items are reloaded from storage and passed through recuperaItemPedido. The freight
            // rows are then rebuilt by recuperaPedidoFrete from those items, replacing the list
            // just read from storage.
            pedido.listItemPedido = itemPedidoDAO.GetPorIDPedido(pedido.idPedido);
            pedido.listItemPedido = recuperaItemPedido(pedido.listItemPedido, true);
            pedido.listPedidoFrete = pedidoFreteDAO.findPedidoFretePorPedido(pedido.idPedido);
            pedido.listPedidoFrete = recuperaPedidoFrete(pedido.listItemPedido);

            // With the parameter on and a non-CIF order that has freight rows, industrialized rows
            // are removed. If any rows remain, their grouping ids are cleared and regenerated from
            // TipoFrete, IDFilial and DataEntrega.
            if (VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB)
                if (!pedido.freteCif && pedido.listPedidoFrete != null && pedido.listPedidoFrete.Count() > 0)
                {
                    pedido.listPedidoFrete = pedido.listPedidoFrete.AsEnumerable().Where(pf => pf.Industrializado == false).ToList();
                    if (pedido.listPedidoFrete.Count() > 0)
                    {
                        limpaIDAgrupamentos();
                        foreach (PedidoFrete pedidoFrete in pedido.listPedidoFrete)
                        {
                            pedidoFrete.IDAgrupamento = (long)geraIDAgrupamento(pedidoFrete.TipoFrete, pedidoFrete.IDFilial, pedidoFrete.DataEntrega);
                        }
                    }
                }

            // Stored due dates take precedence. Only when none exist are they built by
            // recuperaPedidoVencimento from the payment condition, with an empty string as the
            // second argument.
            pedido.listPedidoVencimento = pedidoVencimentoDAO.GetPorIDPedido(pedido.idPedido);
            if (pedido.listPedidoVencimento == null || pedido.listPedidoVencimento.Count == 0)
                recuperaPedidoVencimento(pedido.idCondicaoPagamento, "");
        }

        static void AtualizarVencimento()
        {
            pedido.listPedidoVencimento = pedidoVencimentoDAO.GetPorIDPedido(pedido.idPedido);
            if (pedido.listPedidoVencimento == null || pedido.listPedidoVencimento.Count == 0)
                recuperaPedidoVencimento(pedido.idCondicaoPagamento, "");
        }

        public static void InicializaControlePedido()
        {
            try
            {
                // The parameter is read without a filial, and only "1" blocks. A null result makes
                // Equals throw, which lands in the catch below.
                regraPedidoControle.bloqueadoPorParametro = DCParametro.getParameterValue("PEDIDO_BLOQUEADO", null, true).Equals("1");
            }
            catch
            {
                //Caso der qualquer erro com o parâmetro, vai ser tratado como se ele estivesse = 0
            }
        }

        public static void LimparMemoria()
        {
            // Resets all static state so the next order starts from nothing: the order, the CIF
            // check flag and a new control object.
            if (pedido != null)
            {
                pedido = null;
            }
            deveVerificarValorFreteCif = false;
            regraPedidoControle = new RegraPedidoControle();
        }

        public static Boolean ValidaPedido(com.pelnedex.crm.domain.pedido.Pedido pedido_, DateTime dataInicioAtendimento)
        {

            // Only orders with a delivery date are checked, so no date always passes. Comparisons
            // use .Date, so a delivery at 08:00 on the day an atendimento started at 14:00 still
            // passes.
            if (pedido_.dataEntrega.HasValue)
            {
                if (pedido_.dataEntrega.Value.Date < dataInicioAtendimento.Date)
                {
                    RegraGeral.AddMensagemValidacao("A Data de Entrega do Pedido não pode ser anterior à Data de Início do Atendimento.");
                    return false;
                }

                // The not-before-today check applies only to new or repeated orders, so an
                // existing order with a past date can still be saved.
                if (pedido_.novo || pedido_.repetindoPedido)
                {
                    if (pedido_.dataEntrega.Value.Date < CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual.Date)
                    {
                        RegraGeral.AddMensagemValidacao("A Data de Entrega do Pedido não pode ser anterior à Data Atual.");
                        return false;
                    }
                }

                // Runs the same two comparisons through the shared helper. Once the checks above
                // have passed, it returns true.
                if (!ValidaDataEntregaDataAtendimento(pedido_, pedido_.dataEntrega, dataInicioAtendimento))
                    return false;
            }

            return true;
        }

        private static bool ValidaPedidoFinalizado(Pedido pedido)
        {
            // Does nothing unless finalizado is set, which SalvarOuAtualizar does before calling.
            // Besides checking, it replaces the order's item and due-date lists with fresh copies
            // from storage.
            if (pedido.finalizado)
            {
                if (pedido.dataEntrega.HasValue)
                {
                    if (pedido.dataEntrega.Value.Date < CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual.Date)
                    {
                        RegraGeral.AddMensagemValidacao("Data de Entrega do Pedido não pode ser anterior à Data Atual, por favor ajustar para finalizar o pedido");
                        return false;
                    }
                }

                pedido.listItemPedido = itemPedidoDAO.GetPorIDPedido(pedido.idPedido);
                // Items or due dates with no date are ignored. Any one dated before today blocks
                // finalization.
                if (pedido.listItemPedido.Where(o => o.dataEntrega.HasValue && o.dataEntrega.Value.Date < CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual.Date).Count() > 0)
                {
                    RegraGeral.AddMensagemValidacao("Data de Entrega do Item não pode ser anterior à Data Atual, por favor ajustar para finalizar o pedido");
                    return false;
                }

                pedido.listPedidoVencimento = pedidoVencimentoDAO.GetPorIDPedido(pedido.idPedido);
                if (pedido.listPedidoVencimento.Where(o => o.dataVencimento.HasValue && o.dataVencimento.Value.Date < CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual.Date).Count() > 0)
                {
                    RegraGeral.AddMensagemValidacao("Data de Vencimento não pode ser anterior à Data Atual, por favor ajustar para finalizar o pedido");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The delivery date is passed separately from the order. A null date skips both
        /// comparisons, and the today comparison applies only to new or repeated orders.
        /// </summary>
        public static bool ValidaDataEntregaDataAtendimento(Pedido pedido_, DateTime? dataEntrega, DateTime dataInicioAtendimento)
        {
            if (dataEntrega.HasValue)
            {
                if (dataEntrega.Value.Date < dataInicioAtendimento.Date)
                {
                    RegraGeral.AddMensagemValidacao("A Data de Entrega do Pedido não pode ser anterior à Data de Início do Atendimento.");
                    return false;
                }
            }
            if (pedido_.novo || pedido_.repetindoPedido)
            {
                if ((dataEntrega.HasValue) && (dataEntrega.HasValue))
                {
                    if (dataEntrega.Value.Date < CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual.Date)
                    {
                        RegraGeral.AddMensagemValidacao("A Data de Entrega do Pedido não pode ser anterior à data de hoje.");
                        return false;
                    }
                }
            }
            return true;
        }

        public static Boolean ValidaPedidoConsistencia()
        {
            // Returns false with no message when there is no atendimento, and further down when
            // the order has no items or their totals sum to zero.
            if (RegraAtendimento.atendimento == null)
                return false;

            if (!ValidaPedido(pedido, RegraAtendimento.atendimento.dataInicio))
                return false;

            pedido.listItemPedido = itemPedidoDAO.GetPorIDPedido(pedido.idPedido);
            recuperaItemPedido(pedido.listItemPedido, true);
            if (pedido.listItemPedido == null || pedido.listItemPedido.Count == 0 || pedido.listItemPedido.Sum(s => s.total) == 0)
                return false;

            // Due dates use the same fallback as AtualizarVencimento. The order must end up with
            // at least one due date and a non-zero valorTotal sum.
            pedido.listPedidoVencimento = pedidoVencimentoDAO.GetPorIDPedido(pedido.idPedido);
            if (pedido.listPedidoVencimento == null || pedido.listPedidoVencimento.Count == 0)
                recuperaPedidoVencimento(pedido.idCondicaoPagamento, "");

            if (pedido.listPedidoVencimento == null || pedido.listPedidoVencimento.Count == 0 || pedido.listPedidoVencimento.Sum(s => s.valorTotal) == 0)
            {
                RegraGeral.AddMensagemValidacao("Informe os Vencimentos do Pedido.");
                return false;
            }

            // Freights are reloaded into the order before the final installment check.
            pedido.listPedidoFrete = pedidoFreteDAO.findPedidoFretePorPedido(pedido.idPedido);

            return ValidarParcelasVencimento();
        }

        public static decimal ValorFretePorPedido(long idPedido)
        {
            // The lookup uses the current order's id. A null list gives 0, and a null Valor counts
            // as zero in the sum.
            List<PedidoFrete> listFrete = pedidoFreteDAO.findPedidoFretePorPedido(pedido.idPedido);
            if (listFrete == null)
                return 0;

            return listFrete.Sum(s => s.Valor.GetValueOrDefault());
        }
    }
}
