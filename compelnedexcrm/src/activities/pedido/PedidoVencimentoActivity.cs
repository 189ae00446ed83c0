/*
 * Edits one installment of the order held in RegraPedido.pedido, loaded by the id passed in the
 * intent. The screen shows the term in days, due date, installment value and financial total, and
 * keeps term and date consistent: a typed term yields a date through
 * RegraPedidoVencimento.ValidarPrazoCliente, and a picked date yields a term counted from the
 * attendance start. After each edit the screen values are written into the matching item of the
 * order's in-memory installment list, ajustaValorTotalVencimento recomputes it, and the new total
 * is shown. Saving validates fields, date, values and credit limit, persists the installment, then
 * reloads the list and recomputes totals.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.arquitetura.repository.condicaopagamento;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.prazocondicaodepagamento;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.prazocondicaodepagamento;
using CRM.DAO;
using Android.Graphics;

namespace com.pelnedex.crm.activities.pedido
{
    /// <summary>
    /// Handling keyboard, orientation and screen size changes keeps the activity instance alive on
    /// rotation, so OnCreate does not run again and the loaded installment and focus snapshot
    /// survive.
    /// </summary>
    [Activity(Label = "VencimentoActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class PedidoVencimentoActivity : CRMActivity
    {
        /// <summary>
        /// Each view property calls FindViewById on every access, so they are only usable after
        /// SetContentView in OnCreate.
        /// </summary>
        private TableLayout ovTL_Parent
        {
            get { return FindViewById<TableLayout>(Resource.Id.ovTL_Parent); }
        }
        private EditText ovTXT_Prazo
        {
            get { return FindViewById<EditText>(Resource.Id.ovTXT_Prazo); }
        }
        private EditText ovTXT_DataVencimento
        {
            get { return FindViewById<EditText>(Resource.Id.ovTXT_DataVencimento); }
        }
        private EditText ovTXT_ValorParcela
        {
            get { return FindViewById<EditText>(Resource.Id.ovTXT_ValorParcela); }
        }
        private TextView ovTV_DataVencimento
        {
            get { return FindViewById<TextView>(Resource.Id.ovTV_DataVencimento); }
        }
        private EditText ovTXT_TotalFinanceiro
        {
            get { return FindViewById<EditText>(Resource.Id.ovTXT_TotalFinanceiro); }
        }
        private TextView ovLBL_ValorParcela
        {
            get { return FindViewById<TextView>(Resource.Id.ovLBL_ValorParcela); }
        }
        private TextView ovLBL_TotalFinanceiro
        {
            get { return FindViewById<TextView>(Resource.Id.ovLBL_TotalFinanceiro); }
        }

        public PedidoVencimentoActivity() : base(Resource.String.Vencimento, string.Empty, false, false) { }
        /// <summary>
        /// Starts null and is only created when the intent carries idPedidoVencimento; PreencheTela
        /// then replaces it with the stored record. The focus handlers, Salvar and the remove
        /// action all read it, so the screen expects to be opened with that extra.
        /// </summary>
        private PedidoVencimento pedidoVencimento { get; set; }
        private CotacaoVencimentoRepository pedidoVencimentoDAO = CotacaoVencimentoRepository.Instance;
        private CondicaoDePagamentoRepository condicaoDePagamentoDAO = CondicaoDePagamentoRepository.Instance;
        private PrazoCondicaoDePagamentoRepository prazoCondicaoDePagamentoDAO = PrazoCondicaoDePagamentoRepository.Instance;
        /// <summary>
        /// Snapshot of a field's text taken when the term or value field gains focus and compared
        /// when it loses focus, so the handlers only run when the text actually changed. Both
        /// fields share it, which works because only one holds focus at a time.
        /// </summary>
        private string valorAtual { get; set; }
        private decimal prazoAtual { get; set; }
        /// <summary>
        /// Installment number from the "parcela" extra, 0 when absent; copied onto the record and
        /// passed to ValidarPedidoVencimento.
        /// </summary>
        private int parcela { get; set; }
        private CondicaoDePagamento condicaoDePagamento { get; set; }
        /// <summary>
        /// Re-reads the payment condition on each access; if none is found it yields true, which
        /// skips ValidaValoresVencimento in AssociaValoresCampos.
        /// </summary>
        private bool reprocessarPrecoBaseVencimentos => condicaoDePagamentoDAO.GetPorID(RegraPedido.pedido.idCondicaoPagamento)?.ReprocessarPrecoBaseVencimentos ?? true;
        /// <summary>
        /// Evaluated once when the activity is constructed; it hides the save and remove menu items
        /// and is passed negated to PrepareValidation.
        /// </summary>
        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        private NumberFormatInfo configMonetaria { get; set; } = DCConfiguracoesMonetarias.GetNumberFormatter();
        /// <summary>
        /// Start of the attendance, or the current time when there is no attendance;
        /// CalculaDataVencimento and AtualizaRegistrosVencimento count terms from it.
        /// </summary>
        private DateTime dataInicio = RegraAtendimento.atendimento?.dataInicio ?? CRM.DAO.Contexto.Instance.DataHoraAtual;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // When FechandoActivity reports true, setup stops before the layout is inflated.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.PedidoVencimentoActivity);

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idPedidoVencimento")))
            {
                pedidoVencimento = new PedidoVencimento();
                pedidoVencimento.idPedidoVencimento = Convert.ToInt64(Intent.GetStringExtra("idPedidoVencimento"));
                pedidoVencimento.alterado = true;
                parcela = Intent.GetIntExtra("parcela", 0);
            }

            // Fills the fields before the listeners are attached and before the enabled states are
            // set.
            PreencheTela();

            string simboloMonetario = DCConfiguracoesMonetarias.GetNumberFormatter(true).CurrencySymbol;
            // Replaces the SIMBOLO_MONETARIO token in both label texts with the trimmed currency
            // symbol.
            ovLBL_ValorParcela.Text = ovLBL_ValorParcela.Text.Replace("SIMBOLO_MONETARIO", simboloMonetario.Trim());
            ovLBL_TotalFinanceiro.Text = ovLBL_TotalFinanceiro.Text.Replace("SIMBOLO_MONETARIO", simboloMonetario.Trim());

            // Term and value react on focus loss rather than per keystroke; the date field only
            // changes through the picker.
            ovTXT_Prazo.FocusChange += OvTXT_Prazo_FocusChange;
            ovTXT_DataVencimento.Click += OvTXT_DataVencimento_Click;
            ovTXT_ValorParcela.FocusChange += ovTXT_ValorParcela_FocusChange;

            // All three inputs are editable only when the order can still be edited.
            ovTXT_Prazo.Enabled = RegraPedido.PedidoPodeSerEditado(false);
            ovTXT_DataVencimento.Enabled = RegraPedido.PedidoPodeSerEditado(false);
            ovTXT_ValorParcela.Enabled = RegraPedido.PedidoPodeSerEditado(false);

            // FormElements collected here are what fv.Validate checks when saving.
            FormElements = el.ItensMenu(ovTL_Parent);
            fv.PrepareValidation(FormElements, !permiteEditarAtendimentoRetroativo);
        }

        /// <summary>
        /// Starts the picker at the field's date, or now if it does not parse. DatePickerDialog
        /// months are zero-based, so March (Month 3) is passed as 2.
        /// </summary>
        private void OvTXT_DataVencimento_Click(object sender, EventArgs e)
        {
            var data = (sender as EditText).Text.ParseDateTime() ?? CRM.DAO.Contexto.Instance.DataHoraAtual;

            // This callback only updates the local variable; the OK button below reads the
            // picker's own DateTime instead.
            DatePickerDialog dataPicker = new DatePickerDialog(this, delegate (object picker, DatePickerDialog.DateSetEventArgs arg) {
                data = arg.Date;
            }, data.Year, data.Month - 1, data.Day);
            dataPicker.SetButton(GetString(Resource.String.ok), delegate (object s1, DialogClickEventArgs s2)
            {
                (sender as EditText).Text = dataPicker.DatePicker.DateTime.ToShortDateString();
                // On failure the list is left untouched and only the fields show the rejected or
                // corrected values.
                if (CalculaDataVencimento())
                {
                    List<PedidoVencimento> listPedidoVencimento = RegraPedido.pedido.listPedidoVencimento;
                    // The edited installment must be present in
                    // RegraPedido.pedido.listPedidoVencimento, matched by id.
                    PedidoVencimento pvAlterado = listPedidoVencimento.Where(pv => pv.idPedidoVencimento == pedidoVencimento.idPedidoVencimento).FirstOrDefault();
                    // An empty term becomes 0, an unparsable date becomes now, and an empty value
                    // becomes 0.
                    pvAlterado.prazo = ovTXT_Prazo.Text.ToDecimal() ?? 0;
                    pvAlterado.dataVencimento = ovTXT_DataVencimento.Text.ParseDateTime() ?? CRM.DAO.Contexto.Instance.DataHoraAtual;
                    pvAlterado.valor = !ovTXT_ValorParcela.Text.IsNullOrEmpty() ? ovTXT_ValorParcela.Text.ParseCurrency(configMonetaria) : 0;

                    // Term and date edits pass true here; the value handler passes false.
                    RegraPedido.ajustaValorTotalVencimento(RegraPedido.pedido.idCondicaoPagamento, listPedidoVencimento, true);

                    // Looked up again so the total shown is read from the list after the
                    // adjustment.
                    pvAlterado = listPedidoVencimento.Where(pv => pv.idPedidoVencimento == pedidoVencimento.idPedidoVencimento).FirstOrDefault();
                    ovTXT_TotalFinanceiro.Text = string.Format(configMonetaria, "{0:C}", pvAlterado.valorTotal);

                    // Refreshes the partner's credit limit table, as term edits also do.
                    RegraPedidoVencimento.PreencherTabelaLimiteCredito(RegraAtendimento.atendimento.idParceiro);
                }
            });
            dataPicker.Show();
        }

        private void OvTXT_Prazo_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Entering the field only records its text; the work happens when focus leaves with a
            // different text.
            if (e.HasFocus)
            {
                valorAtual = (sender as EditText).Text;
            }
            else if (!valorAtual.Equals((sender as EditText).Text) && !e.HasFocus)
            {
                // The date is cleared first so that a rejected term leaves no stale date; on
                // success ValidarPrazoCliente writes the derived date back.
                ovTXT_DataVencimento.Text = null;
                if (ValidarPrazoCliente())
                {
                    List<PedidoVencimento> listPedidoVencimento = RegraPedido.pedido.listPedidoVencimento;
                    PedidoVencimento pvAlterado = listPedidoVencimento.Where(pv => pv.idPedidoVencimento == pedidoVencimento.idPedidoVencimento).FirstOrDefault();
                    pvAlterado.prazo = ovTXT_Prazo.Text.ToDecimal() ?? 0;
                    pvAlterado.dataVencimento = ovTXT_DataVencimento.Text.ParseDateTime() ?? CRM.DAO.Contexto.Instance.DataHoraAtual;
                    pvAlterado.valor = !ovTXT_ValorParcela.Text.IsNullOrEmpty() ? ovTXT_ValorParcela.Text.ParseCurrency(configMonetaria) : 0;

                    RegraPedido.ajustaValorTotalVencimento(RegraPedido.pedido.idCondicaoPagamento, listPedidoVencimento, true);

                    pvAlterado = listPedidoVencimento.Where(pv => pv.idPedidoVencimento == pedidoVencimento.idPedidoVencimento).FirstOrDefault();
                    ovTXT_TotalFinanceiro.Text = string.Format(configMonetaria, "{0:C}", pvAlterado.valorTotal);

                    RegraPedidoVencimento.PreencherTabelaLimiteCredito(RegraAtendimento.atendimento.idParceiro);
                }
            }
        }

        /// <summary>
        /// Same flow as the term handler but with no term validation or credit table refresh, and
        /// ajustaValorTotalVencimento receives false.
        /// </summary>
        private void ovTXT_ValorParcela_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
                valorAtual = (sender as EditText).Text;
            else if (!valorAtual.Equals((sender as EditText).Text) && !e.HasFocus)
            {
                List<PedidoVencimento> listPedidoVencimento = RegraPedido.pedido.listPedidoVencimento;
                PedidoVencimento pvAlterado = listPedidoVencimento.Where(pv => pv.idPedidoVencimento == pedidoVencimento.idPedidoVencimento).FirstOrDefault();
                pvAlterado.prazo = ovTXT_Prazo.Text.ToDecimal() ?? 0;
                pvAlterado.dataVencimento = ovTXT_DataVencimento.Text.ParseDateTime() ?? CRM.DAO.Contexto.Instance.DataHoraAtual;
                pvAlterado.valor = !ovTXT_ValorParcela.Text.IsNullOrEmpty() ? ovTXT_ValorParcela.Text.ParseCurrency(configMonetaria) : 0;

                RegraPedido.ajustaValorTotalVencimento(RegraPedido.pedido.idCondicaoPagamento, listPedidoVencimento, false);

                pvAlterado = listPedidoVencimento.Where(pv => pv.idPedidoVencimento == pedidoVencimento.idPedidoVencimento).FirstOrDefault();
                ovTXT_TotalFinanceiro.Text = string.Format(configMonetaria, "{0:C}", pvAlterado.valorTotal);
            }
        }

        private bool ValidarPrazoCliente()
        {
            // Validates the typed term for this installment number and condition; the rules return
            // whether it is accepted and the due date it implies.
            var (retorno, dataVencimento) = RegraPedidoVencimento.ValidarPrazoCliente(pedidoVencimento.parcela, ovTXT_Prazo.Text, RegraPedido.pedido.idCondicaoPagamento);
            
            if (!retorno)
            {
                MostrarMensagens();
                return false;
            }

            // A null derived date leaves the field empty.
            ovTXT_DataVencimento.Text = dataVencimento?.ToShortDateString();
            return true;
        }

        /// <summary>
        /// Derives the term from the chosen date, then rebuilds the date from that term so the
        /// displayed date is the one the rules produce.
        /// </summary>
        private bool CalculaDataVencimento()
        {
            // The term is cleared first so a date that fails to parse leaves no stale term.
            ovTXT_Prazo.Text = null;

            var dataVencimento = ovTXT_DataVencimento.Text.ParseDateTime();

            if (!dataVencimento.HasValue)
            {
                DCUtils.MostraMensagem(String.Empty, Resource.String.DataVencimentoInvalida);
                return false;
            }
            // Time of day is dropped so the difference counts whole calendar days.
            dataVencimento = dataVencimento.Value.Date;

            var dias = dataInicio.Date;

            // Example: start 10/03, due 25/03 gives 15; a due date of 05/03 gives -5, which is
            // clamped to 0.
            decimal prazo = ((dataVencimento.Value - dias).Days);
            if (prazo < 0)
                prazo = 0;
            ovTXT_Prazo.Text = prazo.ToMilhar();

            if (!ValidaDataVencimento())
                return false;

            // The date is cleared and re-derived from the computed term by ValidarPrazoCliente.
            ovTXT_DataVencimento.Text = null;
            return ValidarPrazoCliente();
        }

        private bool ValidaDataVencimento()
        {
            // Checks the typed date against the attendance's own dataInicio, not the fallback
            // field; on rejection the rules supply a rounded date.
            var (retorno, dataVencimentoArredondada) = RegraPedidoVencimento.ValidaDataVencimento(ovTXT_DataVencimento.Text, RegraAtendimento.atendimento.dataInicio);
            if (!retorno)
            {
                // The rounded date is written back and the term is revalidated, which can
                // overwrite the date again from the current term; the method still reports
                // failure.
                ovTXT_DataVencimento.Text = dataVencimentoArredondada?.ToShortDateString();
                MostrarMensagens();
                ValidarPrazoCliente();
                return false;
            }
            return true;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.pedidoVencimentoOptionsMenu, menu);
            // Saving needs an editable order and permission to edit retroactive attendances.
            menu.FindItem(Resource.Id.MenuItem_SalvarPedidoVencimento).SetVisible(RegraPedido.PedidoPodeSerEditado(false) && permiteEditarAtendimentoRetroativo);
            // Removing additionally requires the condition to allow adding or removing
            // installments for this partner.
            menu.FindItem(Resource.Id.MenuItem_RemoverPedidoVencimento).SetVisible(RegraPedido.PedidoPodeSerEditado(false) && RegraPedidoVencimento.PermiteAdicionarRemoverVencimento(RegraPedido.pedido.idCondicaoPagamento, RegraPedido.pedido.condPag_descricao, RegraAtendimento.atendimento.idParceiro) && permiteEditarAtendimentoRetroativo);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.MenuItem_RemoverPedidoVencimento:
                    // Removal runs only after confirmation; on failure messages are shown and the
                    // screen stays open. The empty delegate makes cancel a no-op.
                    abreConfirmacao(Resource.String.ok, Resource.String.AlertaExcluir, delegate
                    {
                        if (!RegraPedidoVencimento.RemoverPedidoVencimento(pedidoVencimento.idPedidoVencimento))
                        {
                            MostrarMensagens();
                            return;
                        }

                        Finish();
                    }, delegate
                    {
                    });
                    break;
                case Resource.Id.MenuItem_SalvarPedidoVencimento:
                    // The screen closes only when the save succeeded.
                    if (Salvar())
                        Finish();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        private void PreencheTela()
        {
            if (pedidoVencimento != null)
            {
                // Replaces the placeholder with the stored record, then restores the installment
                // number from the intent.
                pedidoVencimento = pedidoVencimentoDAO.GetPorID(pedidoVencimento.idPedidoVencimento);
                pedidoVencimento.parcela = parcela;

                ovTXT_Prazo.Text = pedidoVencimento.prazo.HasValue ? pedidoVencimento.prazo.Value.ToMilhar() : null;
                ovTXT_DataVencimento.Text = pedidoVencimento.dataVencimento.HasValue ? pedidoVencimento.dataVencimento.Value.ToShortDateString() : null;
                ovTXT_ValorParcela.Text = string.Format(configMonetaria, "{0:C}", pedidoVencimento.valor);
                ovTXT_TotalFinanceiro.Text = string.Format(configMonetaria, "{0:C}", pedidoVencimento.valorTotal);

                // prazoAtual keeps the loaded term, 0 when null.
                prazoAtual = pedidoVencimento.prazo ?? 0;

                RegraPedidoVencimento.PreencherTabelaLimiteCredito(RegraAtendimento.atendimento.idParceiro);

                // Creates the limit object when missing so reading cpDisponivel does not fail;
                // null amounts count as 0.
                RegraPedido.regraPedidoControle.limiteCredito = RegraPedido.regraPedidoControle.limiteCredito ?? new LimiteCredito();
                // Baseline for the credit check is available credit plus this installment's loaded
                // value; for example 1000 available and 200 loaded give 1200.
                RegraPedido.regraPedidoControle.valorVerificarLimiteCredito = RegraPedido.regraPedidoControle.limiteCredito.cpDisponivel.GetValueOrDefault()
                    + pedidoVencimento.valor.GetValueOrDefault();
            }

            // Runs whether or not an installment was loaded, so the table may be refreshed twice.
            if (RegraPedido.regraPedidoControle.verificarLimiteCredito)
                RegraPedidoVencimento.PreencherTabelaLimiteCredito(RegraAtendimento.atendimento.idParceiro);

            // Also loads the payment condition that Salvar relies on.
            ControlaComponentes();
        }

        private void ControlaComponentes()
        {
            ovTV_DataVencimento.Text = GetString(Resource.String.DataVencimento) + " *";

            // Salvar reads condicaoDePagamento, so this must run before any save.
            condicaoDePagamento = condicaoDePagamentoDAO.GetPorID(RegraPedido.pedido.idCondicaoPagamento);

            // Fixed installment values disable the value field here, but OnCreate sets its enabled
            // state again afterwards from PedidoPodeSerEditado alone.
            if (condicaoDePagamento.valorParcelasFixo)
                ovTXT_ValorParcela.Enabled = false;

            // Caso o pedido esteja inativo, não pode prosseguir
            if (!RegraPedido.PedidoPodeSerEditado(false))
            {
                ovTXT_Prazo.Enabled = false;
                ovTXT_DataVencimento.Enabled = false;
                ovTXT_ValorParcela.Enabled = false;
            }
        }

        private bool AssociaValoresCampos()
        {
            // Requests focus on the parent layout before validating; when the layout takes focus,
            // the field being edited loses it and its focus-loss handler applies the pending
            // change.
            ovTL_Parent.RequestFocus();
            if (!fv.Validate(FormElements))
                return false;

            if (!ValidaDataVencimento())
                return false;

            // The term is read as an integer and cast; an empty value field keeps the loaded
            // value, and the total is set equal to the value.
            pedidoVencimento.prazo = (decimal?)ovTXT_Prazo.Text.ToInt();
            pedidoVencimento.dataVencimento = ovTXT_DataVencimento.Text.ParseDateTime();
            if (!string.IsNullOrEmpty(ovTXT_ValorParcela.Text))
            {
                pedidoVencimento.valor = DCConfiguracoesMonetarias.ParseCurrency(ovTXT_ValorParcela.Text, configMonetaria);
            }
            pedidoVencimento.valorTotal = pedidoVencimento.valor;

            // Value rules are only checked when the condition does not reprocess base prices.
            if (!reprocessarPrecoBaseVencimentos && !RegraPedidoVencimento.ValidaValoresVencimento(pedidoVencimento))
            {
                MostrarMensagens();
                return false;
            }

            // With a 1200 baseline, a new value of 1500 opens a confirmation. Confirming saves
            // without reassociating fields, blocks the order and closes. Returning false stops the
            // normal save, since saving happens in the callback. Already blocked orders skip the
            // prompt.
            if (RegraPedido.regraPedidoControle.verificarLimiteCredito && RegraPedido.regraPedidoControle.valorVerificarLimiteCredito < pedidoVencimento.valor 
                && pedidoVencimento.valor != null && !RegraPedido.pedido.bloqueado)
            {
                abreConfirmacao(Resource.String.Confirmacao, Resource.String.ValorUltrapassaLimiteCreditoGestor_Vencimento, delegate {
                    if (Salvar(false))
                    {
                        RegraPedido.BloquearPedido();
                        Finish();
                    }
                });
                return false;
            }

            return true;
        }

        private bool Salvar(bool associaValoresCampos = true)
        {
            // Salvar(false) is used by the credit confirmation, where the fields were already
            // copied onto the record.
            if (associaValoresCampos && !AssociaValoresCampos())
                return false;

            // The condition's maximum term is copied into the shared vencimento control, creating
            // it if needed; null stays null.
            decimal? prazoMaximo = condicaoDePagamento.prazoMaximo.HasValue ? (decimal?)condicaoDePagamento.prazoMaximo.Value : null;
            RegraPedido.regraPedidoControle.vencimento = RegraPedido.regraPedidoControle.vencimento ?? new Vencimento();
            RegraPedido.regraPedidoControle.vencimento.prazoMaximo = prazoMaximo;
            pedidoVencimento.idCondicaoDePagamento = condicaoDePagamento.idCondicaoPagamento;
            pedidoVencimento.idPedido = RegraPedido.pedido.idPedido;

            // Installment rules get the record, maximum term, installment number and condition;
            // any failure shows messages and nothing is stored.
            if (!RegraPedidoVencimento.ValidarPedidoVencimento(pedidoVencimento, RegraPedido.regraPedidoControle.vencimento.prazoMaximo, parcela, condicaoDePagamento))
            {
                MostrarMensagens();
                return false;
            }

            if (!RegraPedidoVencimento.SalvarOuAtualizar(pedidoVencimento))
            {
                MostrarMensagens();
                return false;
            }

            // The list is reloaded from storage so the in-memory order matches saved rows before
            // totals are recomputed.
            RegraPedido.pedido.listPedidoVencimento = pedidoVencimentoDAO.GetPorIDPedido(RegraPedido.pedido.idPedido);
            RegraPedido.ajustaValorTotalVencimento(RegraPedido.pedido.idCondicaoPagamento, RegraPedido.pedido.listPedidoVencimento, true);
            RegraPedidoVencimento.PreencherTabelaLimiteCredito(RegraAtendimento.atendimento.idParceiro);

            return true;
        }

        /// <summary>
        /// Sets the reference date and term from the condition's term entry linked to this
        /// installment, using -1 when it has none. Entries with neither a fixed date nor a day
        /// count are ignored, and each matching entry overwrites the previous one.
        /// </summary>
        private void AtualizaRegistrosVencimento()
        {
            DateTime data = this.dataInicio;
            foreach (PrazoCondicaoDePagamento pcp in prazoCondicaoDePagamentoDAO.findPrazoCondicaoDePagamento(RegraPedido.pedido.idCondicaoPagamento, pedidoVencimento.idPrazoCondicaoDePagamento ?? -1).Where(s => s.dataVencimento != null || s.diasDeVencimento != null))
            {
                if (pcp.dataVencimento != null)
                {
                    // Counts from dataInicio including its time, so TimeSpan.Days truncates: start
                    // 10/03 14:00 and fixed date 20/03 00:00 give 9 days 10 hours, hence 9.
                    int prazo = (Convert.ToDateTime(pcp.dataVencimento) - data).Days;
                    pedidoVencimento.dataVencimentoPCP = pcp.dataVencimento;
                    pedidoVencimento.prazoPCP = prazo;
                }
                else if (pcp.diasDeVencimento != null)
                {
                    int diasDeVencimento = Convert.ToInt32(pcp.diasDeVencimento.Value);
                    // With a day count, the date is dataInicio plus that many days, keeping its
                    // time of day, and the term is the count itself.
                    DateTime dataVencimento = data.AddDays(diasDeVencimento);
                    pedidoVencimento.dataVencimentoPCP = dataVencimento;
                    pedidoVencimento.prazoPCP = diasDeVencimento;
                }
            }
        }
    }
}
