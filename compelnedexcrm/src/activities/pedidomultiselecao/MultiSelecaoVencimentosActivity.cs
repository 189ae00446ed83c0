/*
 * Edits one installment of a multi-selection order: its term in days, due date, installment value
 * and financial total. The record is loaded by the id passed in the intent. Leaving the term
 * field, picking a date, or leaving the value field each reload every installment for the same
 * payment condition and delivery location. They write the screen values into the matching
 * installment and call ajustaValorTotalVencimento to recompute totals. Saving runs field,
 * due-date, value and credit-limit checks before persisting, and deleting asks for confirmation
 * first. Order-wide state is shared through the static RegraPedido.regraPedidoControle and
 * RegraPedidoMultiSelecao.pedidoMultiSelecao holders.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.arquitetura.repository.condicaopagamento;
using System;
using System.Linq;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.arquitetura.repository.prazocondicaodepagamento;
using System.Collections.Generic;
using CRM.DAO;
using System.Globalization;
using com.pelnedex.crm.arquitetura.regras.atendimento;

namespace com.pelnedex.crm.activities.pedidomultiselecao
{
    /// <summary>
    /// Listing orientation, keyboard and screen-size changes keeps Android from recreating the
    /// activity on rotation, so the fields and in-memory state survive it.
    /// </summary>
    [Activity(Label = "MultiSelecaoVencimentosActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class MultiSelecaoVencimentosActivity : CRMActivity
    {
        /// <summary>
        /// Each of these properties calls FindViewById on every access instead of caching the view.
        /// </summary>
        private TableLayout ovTL_Parent => base.FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
        private EditText ovTXT_Prazo => base.FindViewById<EditText>(Resource.Id.ovTXT_Prazo);
        private EditText ovTXT_DataVencimento => base.FindViewById<EditText>(Resource.Id.ovTXT_DataVencimento);
        private EditText ovTXT_ValorParcela => base.FindViewById<EditText>(Resource.Id.ovTXT_ValorParcela);
        private TextView ovTV_DataVencimento => base.FindViewById<TextView>(Resource.Id.ovTV_DataVencimento);
        private EditText ovTXT_TotalFinanceiro => base.FindViewById<EditText>(Resource.Id.ovTXT_TotalFinanceiro);
        private TextView ovLBL_ValorParcela => base.FindViewById<TextView>(Resource.Id.ovLBL_ValorParcela);
        private TextView ovLBL_TotalFinanceiro => base.FindViewById<TextView>(Resource.Id.ovLBL_TotalFinanceiro);

        /// <summary>
        /// Stays null unless the intent carries an id. Most handlers read
        /// idCondicaoDePagamento.Value from it, so they rely on it being loaded.
        /// </summary>
        private PedidoMultiSelecaoVencimento pedidoVencimento { get; set; }
        /// <summary>
        /// Holds the text a field had when it gained focus. The term and value fields share it, and
        /// each compares against it on focus loss to detect an edit.
        /// </summary>
        private string valorAtual { get; set; }
        private decimal prazoAtual { get; set; }
        /// <summary>
        /// Installment number from the "parcela" extra (0 when absent). It is copied onto the
        /// loaded record and passed to ValidarPedidoVencimento on save.
        /// </summary>
        private int parcela { get; set; }
        /// <summary>
        /// Set by ControlaComponentes during OnCreate and lazily by reprocessarPrecoBaseVencimentos
        /// if still null.
        /// </summary>
        private CondicaoDePagamento condicaoDePagamento { get; set; }
        /// <summary>
        /// When true, AssociaValoresCampos skips ValidaValoresVencimento. It falls back to true if
        /// the condition cannot be found.
        /// </summary>
        private bool reprocessarPrecoBaseVencimentos
        {
            get
            {
                if (condicaoDePagamento == null)
                    condicaoDePagamento = condicaoDePagamentoDAO.GetPorID(pedidoVencimento.idCondicaoDePagamento.Value);
                return condicaoDePagamento?.ReprocessarPrecoBaseVencimentos ?? true;
            }
        }
        private CotacaoVencimentoRepository pedidoVencimentoDAO = CotacaoVencimentoRepository.Instance;
        private CondicaoDePagamentoRepository condicaoDePagamentoDAO = CondicaoDePagamentoRepository.Instance;
        private PrazoCondicaoDePagamentoRepository prazoCondicaoDePagamentoDAO = PrazoCondicaoDePagamentoRepository.Instance;
        /// <summary>
        /// The same formatter is used both to render values with {0:C} and to parse them back with
        /// ParseCurrency, so displayed text round-trips.
        /// </summary>
        private NumberFormatInfo configMonetaria { get; set; } = DCConfiguracoesMonetarias.GetNumberFormatter();
        private DateTime dataInicio = RegraAtendimento.atendimento?.dataInicio ?? Contexto.Instance.DataHoraAtual;
        public MultiSelecaoVencimentosActivity() : base(Resource.Layout.activity_pedido_multiselecao_vencimento, string.Empty, false, false) { }

        #region [Eventos Activity]
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Stops setup when the base activity reports it is closing.
            if (this.FechandoActivity())
                return;

            SetContentView(Resource.Layout.multipla_selecao_vencimento);

            // Only an intent with a non-empty id loads a record. Convert.ToInt64 throws
            // FormatException for a non-numeric id.
            if (!string.IsNullOrEmpty(this.Intent.GetStringExtra("idPedidoMultiSelecaoVencimento")))
            {
                pedidoVencimento = new PedidoMultiSelecaoVencimento();
                pedidoVencimento.idPedidoMultiSelecaoVencimento = Convert.ToInt64(this.Intent.GetStringExtra("idPedidoMultiSelecaoVencimento"));
                pedidoVencimento.alterado = true;
                parcela = this.Intent.GetIntExtra("parcela", 0);
            }

            // Fills the fields before the label placeholders are replaced and before validation
            // and handlers are wired.
            PreencheTela();

            string simbolo = DCConfiguracoesMonetarias.GetNumberFormatter(true).CurrencySymbol;
            // Replaces the SIMBOLO_MONETARIO token in the label with the trimmed currency symbol.
            ovLBL_ValorParcela.Text = ovLBL_ValorParcela.Text.Replace("SIMBOLO_MONETARIO", simbolo.Trim());
            ovLBL_TotalFinanceiro.Text = ovLBL_TotalFinanceiro.Text.Replace("SIMBOLO_MONETARIO", simbolo.Trim());

            // Collects the inputs under ovTL_Parent so fv.Validate in AssociaValoresCampos can
            // check them on save.
            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
            fv.PrepareValidation(FormElements);
            ovTXT_Prazo.FocusChange += OvTXT_Prazo_FocusChange;
            ovTXT_DataVencimento.Click += OvTXT_DataVencimento_Click;
            ovTXT_ValorParcela.FocusChange += ovTXT_ValorParcela_FocusChange;
        }

        #endregion

        /// <summary>
        /// The dialog starts on the field's date, or the current time if the field cannot be
        /// parsed.
        /// </summary>
        private void OvTXT_DataVencimento_Click(object sender, EventArgs e)
        {
            DateTime data = (sender as EditText).Text.ParseDateTime() ?? Contexto.Instance.DataHoraAtual;
            DatePickerDialog dataPicker = new DatePickerDialog(this, (object picker, DatePickerDialog.DateSetEventArgs arg) =>
            {
                data = arg.Date;
            }, data.Year, data.Month - 1, data.Day);
            dataPicker.SetButton(this.GetString(Resource.String.OK), (s1, s2) =>
            {
                (sender as EditText).Text = dataPicker.DatePicker.DateTime.ToShortDateString();
                // CalculaDataVencimento turns the date into a term and rebuilds the date from that
                // term. The installment list is touched only if that succeeds.
                if (CalculaDataVencimento())
                {
                    PedidoMultiSelecaoVencimentoRepository pedidoVencimentoDAO = PedidoMultiSelecaoVencimentoRepository.Instance;
                    // Loads all installments sharing this payment condition and delivery location,
                    // because totals are adjusted across the whole list.
                    List<PedidoMultiSelecaoVencimento> listaParcelas = pedidoVencimentoDAO.findPedidoVencimentoPorCondicaoLocal(pedidoVencimento.idCondicaoDePagamento.Value, pedidoVencimento.idLocalEntrega);
                    PedidoMultiSelecaoVencimento vencimento = listaParcelas.Where(pv => pv.idPedidoMultiSelecaoVencimento == pedidoVencimento.idPedidoMultiSelecaoVencimento).FirstOrDefault();
                    // Screen values replace the stored ones: an empty term becomes 0, an
                    // unparsable date becomes the current time, and an empty value becomes 0.
                    vencimento.prazo = ovTXT_Prazo.Text.ToDecimal() ?? 0;
                    vencimento.dataVencimento = ovTXT_DataVencimento.Text.ParseDateTime() ?? Contexto.Instance.DataHoraAtual;
                    vencimento.valor = !ovTXT_ValorParcela.Text.IsNullOrEmpty() ? DCConfiguracoesMonetarias.ParseCurrency(ovTXT_ValorParcela.Text, configMonetaria) : 0;
                    RegraPedidoMultiSelecaoVencimento.ajustaValorTotalVencimento(pedidoVencimento.idCondicaoDePagamento.Value, pedidoVencimento.idLocalEntrega, listaParcelas);
                    // The entry is looked up again after the adjustment, and its valorTotal is
                    // what the total field shows.
                    vencimento = listaParcelas.Where(pv => pv.idPedidoMultiSelecaoVencimento == pedidoVencimento.idPedidoMultiSelecaoVencimento).FirstOrDefault();
                    ovTXT_TotalFinanceiro.Text = string.Format(configMonetaria, "{0:C}", vencimento.valorTotal);
                    // Refreshes the credit-limit table for the order's partner after the amounts
                    // change.
                    RegraPedidoVencimento.PreencherTabelaLimiteCredito(RegraPedidoMultiSelecao.pedidoMultiSelecao.pedIdParceiroAtendimento.Value);
                }
            });
            dataPicker.Show();
        }

        /// <summary>
        /// Example: the field holds "30" on focus, the user types "45" and leaves. The date is
        /// cleared and recomputed from 45 by the rules.
        /// </summary>
        private void OvTXT_Prazo_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if(e.HasFocus)
                valorAtual = (sender as EditText).Text;
            // Runs only on focus loss and only when the text differs from what it held on focus
            // gain.
            if (!valorAtual.Equals((sender as EditText).Text) && !e.HasFocus)
            {
                // Clearing the date means a rejected term leaves the date empty rather than stale.
                ovTXT_DataVencimento.Text = null;
                // On success the rules have already written the derived due date into the date
                // field, which the next lines read back.
                if (ValidarPrazoCliente())
                {
                    PedidoMultiSelecaoVencimentoRepository pedidoVencimentoDAO = PedidoMultiSelecaoVencimentoRepository.Instance;
                    List<PedidoMultiSelecaoVencimento> listaParcelas = pedidoVencimentoDAO.findPedidoVencimentoPorCondicaoLocal(pedidoVencimento.idCondicaoDePagamento.Value, pedidoVencimento.idLocalEntrega);
                    PedidoMultiSelecaoVencimento vencimento = listaParcelas.Where(pv => pv.idPedidoMultiSelecaoVencimento == pedidoVencimento.idPedidoMultiSelecaoVencimento).FirstOrDefault();
                    vencimento.prazo = ovTXT_Prazo.Text.ToDecimal() ?? 0;
                    vencimento.dataVencimento = ovTXT_DataVencimento.Text.ParseDateTime() ?? Contexto.Instance.DataHoraAtual;
                    vencimento.valor = !ovTXT_ValorParcela.Text.IsNullOrEmpty() ? DCConfiguracoesMonetarias.ParseCurrency(ovTXT_ValorParcela.Text, configMonetaria) : 0;
                    RegraPedidoMultiSelecaoVencimento.ajustaValorTotalVencimento(pedidoVencimento.idCondicaoDePagamento.Value, pedidoVencimento.idLocalEntrega, listaParcelas);
                    vencimento = listaParcelas.Where(pv => pv.idPedidoMultiSelecaoVencimento == pedidoVencimento.idPedidoMultiSelecaoVencimento).FirstOrDefault();
                    ovTXT_TotalFinanceiro.Text = string.Format(configMonetaria, "{0:C}", vencimento.valorTotal);
                    RegraPedidoVencimento.PreencherTabelaLimiteCredito(RegraPedidoMultiSelecao.pedidoMultiSelecao.pedIdParceiroAtendimento.Value);
                }
            }
        }

        /// <summary>
        /// Same change-detection pattern as the term field, but for the installment value.
        /// </summary>
        private void ovTXT_ValorParcela_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
                valorAtual = (sender as EditText).Text;
            if (!valorAtual.Equals((sender as EditText).Text) && !e.HasFocus)
            {
                PedidoMultiSelecaoVencimentoRepository pedidoVencimentoDAO = PedidoMultiSelecaoVencimentoRepository.Instance;
                List<PedidoMultiSelecaoVencimento> listaParcelas = pedidoVencimentoDAO.findPedidoVencimentoPorCondicaoLocal(pedidoVencimento.idCondicaoDePagamento.Value, pedidoVencimento.idLocalEntrega);
                PedidoMultiSelecaoVencimento vencimento = listaParcelas.Where(pv => pv.idPedidoMultiSelecaoVencimento == pedidoVencimento.idPedidoMultiSelecaoVencimento).FirstOrDefault();
                vencimento.prazo = ovTXT_Prazo.Text.ToDecimal() ?? 0;
                vencimento.dataVencimento = ovTXT_DataVencimento.Text.ParseDateTime() ?? Contexto.Instance.DataHoraAtual;
                vencimento.valor = !ovTXT_ValorParcela.Text.IsNullOrEmpty() ? DCConfiguracoesMonetarias.ParseCurrency(ovTXT_ValorParcela.Text, configMonetaria) : 0;
                // The seller's value is kept equal to the typed value.
                vencimento.valorVendedor = vencimento.valor;
                RegraPedidoMultiSelecaoVencimento.ajustaValorTotalVencimento(pedidoVencimento.idCondicaoDePagamento.Value, pedidoVencimento.idLocalEntrega, listaParcelas);
                // Validation runs after the totals were adjusted. On failure the messages are
                // shown and the total field is left as it was.
                if (!RegraPedidoMultiSelecaoVencimento.ValidaValoresVencimento(vencimento))
                {
                    MostrarMensagens();
                    return;
                }
                vencimento = listaParcelas.Where(pv => pv.idPedidoMultiSelecaoVencimento == pedidoVencimento.idPedidoMultiSelecaoVencimento).FirstOrDefault();
                ovTXT_TotalFinanceiro.Text = string.Format(configMonetaria, "{0:C}", vencimento.valorTotal);
            }
        }

        #region [Botao Adicionar/Remover e Salvar]
        /// <summary>
        /// The local parcela comes from the loaded record and shadows the field of the same name;
        /// after PreencheTela both hold the same number.
        /// </summary>
        private bool ValidarPrazoCliente()
        {
            int parcela = this.pedidoVencimento.parcela;
            string prazoAntigo = ovTXT_Prazo.Text;

            // Item1 says whether the term is accepted for this condition, location and order start
            // date; Item2 is the due date it yields.
            Tuple<bool, DateTime?> retorno = RegraPedidoMultiSelecaoVencimento.ValidarPrazoCliente(parcela, prazoAntigo, pedidoVencimento.idCondicaoDePagamento.Value, pedidoVencimento.idLocalEntrega, RegraPedidoMultiSelecao.pedidoMultiSelecao.dataInicio);
            if (!retorno.Item1)
            {
                MostrarMensagens();
                return false;
            }

            // A null Item2 clears the date field.
            ovTXT_DataVencimento.Text = retorno.Item2?.ToShortDateString();

            return true;
        }

        /// <summary>
        /// Example: with the order start on day D and a picked date of D+45, the term becomes 45.
        /// Dates before the start give 0.
        /// </summary>
        private bool CalculaDataVencimento()
        {
            // The term is cleared first so an unparsable date leaves it empty.
            ovTXT_Prazo.Text = null;

            DateTime? dataVenc = ovTXT_DataVencimento.Text.ParseDateTime();
            if (!dataVenc.HasValue)
            {
                DCUtils.MostraMensagem(string.Empty, Resource.String.erro_data_atendimento, DCMessagePosition.Centralizado);
                return false;
            }
            // Only calendar days count, because both sides are truncated with Date before
            // subtracting.
            dataVenc = dataVenc.Value.Date;

            DateTime diaInicio = RegraPedidoMultiSelecao.pedidoMultiSelecao.dataInicio.Date;
            decimal dias = (decimal)(dataVenc.Value.Subtract(diaInicio)).Days;
            if (dias < 0)
                dias = 0;

            // The term is written before the date check because the failure path of
            // ValidaDataVencimento re-runs ValidarPrazoCliente on it.
            ovTXT_Prazo.Text = dias.ToMilhar();

            if (!ValidaDataVencimento())
                return false;

            // The picked date is discarded and rebuilt from the term by ValidarPrazoCliente, so
            // the shown date is the one the rules derive.
            ovTXT_DataVencimento.Text = null;
            return ValidarPrazoCliente();
        }

        /// <summary>
        /// Checks the date against the attendance start, or the current time if there is none. On
        /// failure it writes any date the rule suggests, shows messages, recomputes from the term,
        /// and still returns false.
        /// </summary>
        private bool ValidaDataVencimento()
        {
            Tuple<bool, DateTime?> retorno = RegraPedidoVencimento.ValidaDataVencimento(this.ovTXT_DataVencimento.Text, RegraAtendimento.atendimento?.dataInicio ?? Contexto.Instance.DataHoraAtual);
            if (!retorno.Item1)
            {
                this.ovTXT_DataVencimento.Text = retorno.Item2.HasValue ? retorno.Item2.Value.ToShortDateString() : null;
                MostrarMensagens();
                ValidarPrazoCliente();
                return false;
            }
            return true;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (this.FechandoActivity())
                return false;

            // Save is always visible.
            this.MenuInflater.Inflate(Resource.Menu.menu_salvar_excluir, menu);

            IMenuItem menuSalvar = menu.FindItem(Resource.Id.action_Salvar);
            menuSalvar.SetVisible(true);

            IMenuItem menuExcluir = menu.FindItem(Resource.Id.action_Excluir);

            // Delete is shown only when the rules allow adding or removing installments for this
            // condition and partner.
            menuExcluir.SetVisible(RegraPedidoVencimento.PermiteAdicionarRemoverVencimento(this.pedidoVencimento.idCondicaoDePagamento.Value, this.pedidoVencimento.idCondicaoDePagamento.Value.ToString(), RegraPedidoMultiSelecao.pedidoMultiSelecao.pedIdParceiroAtendimento.Value));

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_Excluir:
                    {
                        // Deletion runs only after the user confirms. The activity closes only
                        // when the rules report success; otherwise the messages are shown.
                        // Cancelling does nothing.
                        this.abreConfirmacao(Resource.String.Atencao, Resource.String.msg_excluir_vencimento, (s1, e1) =>
                        {
                            if (!RegraPedidoMultiSelecaoVencimento.ExcluirPedidoVencimento(this.pedidoVencimento.idPedidoMultiSelecaoVencimento, this.pedidoVencimento.idCondicaoDePagamento.Value, pedidoVencimento.idLocalEntrega, RegraPedidoMultiSelecao.pedidoMultiSelecao.pedIdParceiroAtendimento.Value, RegraPedidoMultiSelecao.pedidoMultiSelecao.dataInicio))
                            {
                                MostrarMensagens();
                                return;
                            }
                            Finish();
                        }, (s1, e1) =>
                        {
                        }, false);
                        break;
                    }
                case Resource.Id.action_Salvar:
                    {
                        // The screen closes only when saving succeeds or nothing changed.
                        if (this.Salvar())
                            Finish();
                        break;
                    }
            }
            return base.OnOptionsItemSelected(item);
        }
        #endregion

        #region [Metodos da Tela]
        /// <summary>
        /// Replaces the id-only object with the stored record, then restores the installment number
        /// from the intent.
        /// </summary>
        private void PreencheTela()
        {
            if (this.pedidoVencimento != null)
            {
                PedidoMultiSelecaoVencimentoRepository pedidoVencimentoDAO = PedidoMultiSelecaoVencimentoRepository.Instance;
                pedidoVencimento = pedidoVencimentoDAO.findPedidoVencimento(pedidoVencimento.idPedidoMultiSelecaoVencimento);
                pedidoVencimento.parcela = parcela;
                ovTXT_Prazo.Text = this.pedidoVencimento.prazo.HasValue ? this.pedidoVencimento.prazo.Value.ToMilhar() : null;
                ovTXT_DataVencimento.Text = this.pedidoVencimento.dataVencimento.HasValue ? this.pedidoVencimento.dataVencimento.Value.ToShortDateString() : null;
                ovTXT_ValorParcela.Text = string.Format(configMonetaria, "{0:C}", this.pedidoVencimento.valor);
                ovTXT_TotalFinanceiro.Text = string.Format(configMonetaria, "{0:C}", this.pedidoVencimento.valorTotal);
                this.prazoAtual = this.pedidoVencimento.prazo ?? 0;
                // Ensures a LimiteCredito exists before reading cpDisponivel.
                RegraPedido.regraPedidoControle.limiteCredito = RegraPedido.regraPedidoControle.limiteCredito ?? new LimiteCredito();
                // The amount this installment already holds counts as available. Example: 1000
                // available plus a stored installment of 250 gives 1250, so a new value of 1300
                // triggers the credit warning on save.
                RegraPedido.regraPedidoControle.valorVerificarLimiteCredito = (RegraPedido.regraPedidoControle.limiteCredito.cpDisponivel ?? 0) + (this.pedidoVencimento.valor ?? 0);
            }

            // The credit table is filled only when the order is set to check credit limits.
            if (RegraPedido.regraPedidoControle.verificarLimiteCredito)
                RegraPedidoVencimento.PreencherTabelaLimiteCredito(RegraPedidoMultiSelecao.pedidoMultiSelecao.pedIdParceiroAtendimento.Value);

            ControlaComponentes();
        }

        private void ControlaComponentes()
        {
            // The asterisk marks the due date as required.
            ovTV_DataVencimento.Text = $"{this.GetString(Resource.String.dataVencimento)} *";

            // Reloads the condition, overwriting any cached copy.
            condicaoDePagamento = condicaoDePagamentoDAO.GetPorID(this.pedidoVencimento.idCondicaoDePagamento.Value);
            // Conditions with fixed installment values lock the value field.
            if (condicaoDePagamento.valorParcelasFixo)
                ovTXT_ValorParcela.Enabled = false;
        }

        /// <summary>
        /// Copies the screen into pedidoVencimento and runs the checks. A false result means either
        /// a failure or a pending credit confirmation.
        /// </summary>
        private bool AssociaValoresCampos()
        {
            // Moves focus within the form so a field still being edited can lose focus and run its
            // handler before its value is read.
            ovTL_Parent.RequestFocus();
            if (!fv.Validate(FormElements))
                return false;

            // Checa se a data de vencimento que esta na tela esta valida
            if (!ValidaDataVencimento()) return false;

            pedidoVencimento.prazo = ovTXT_Prazo.Text.ToInt() ?? (int?)null;
            pedidoVencimento.dataVencimento = ovTXT_DataVencimento.Text.ParseDateTime();
            // An empty value field keeps the value already loaded.
            if (!string.IsNullOrEmpty(this.ovTXT_ValorParcela.Text)) this.pedidoVencimento.valor = DCConfiguracoesMonetarias.ParseCurrency(ovTXT_ValorParcela.Text, configMonetaria);
            pedidoVencimento.valorVendedor = pedidoVencimento.valor;

            // The total is set equal to the installment value at this point; Salvar recomputes
            // totals after persisting.
            pedidoVencimento.valorTotal = pedidoVencimento.valor;

            //Valida se o prazo está dentro das regras estabelecidas
            if (!reprocessarPrecoBaseVencimentos && !RegraPedidoMultiSelecaoVencimento.ValidaValoresVencimento(pedidoVencimento))
            {
                MostrarMensagens();
                return false;
            }

            // Validar limite de crédito
            if (RegraPedido.regraPedidoControle.verificarLimiteCredito && RegraPedido.regraPedidoControle.valorVerificarLimiteCredito < this.pedidoVencimento.valor && !RegraPedido.pedido.bloqueado)
            {
                this.abreConfirmacao(Android.Resource.String.DialogAlertTitle, Resource.String.Limite_Critico, (s, a) =>
                {
                    // Confirming saves without re-reading the fields, since they are already
                    // assigned, then blocks the order and closes.
                    if (Salvar(false))
                    {
                        RegraPedido.BloquearPedido();
                        Finish();
                    }
                }, null, false);
                // Returning false stops the normal save path; the confirmation callback finishes
                // it instead.
                return false;
            }

            return true;
        }

        /// <summary>Associa os valores e valida e chama o método de regras para salvar o vencimento.</summary>
        private bool Salvar(bool associaValoresCampos = true)
        {
            // Verifica se pode salvar e associa os valores do campo para enviar a solicitação.
            if (associaValoresCampos && !AssociaValoresCampos()) return false;

            // The condition's maximum term goes into the shared vencimento so
            // ValidarPedidoVencimento can check against it.
            RegraPedido.regraPedidoControle.vencimento = RegraPedido.regraPedidoControle.vencimento ?? new Vencimento();
            RegraPedido.regraPedidoControle.vencimento.prazoMaximo = (decimal?)this.condicaoDePagamento.prazoMaximo;
            pedidoVencimento.idCondicaoDePagamento = condicaoDePagamento.idCondicaoPagamento;

            //Validando os campos do pedidoVencimento
            if (!RegraPedidoMultiSelecaoVencimento.ValidarPedidoVencimento(pedidoVencimento, RegraPedido.regraPedidoControle.vencimento.prazoMaximo, parcela, condicaoDePagamento))
            {
                MostrarMensagens();
                return false;
            }

            // When the rules report no changes, this returns success without writing.
            if (!RegraPedidoMultiSelecaoVencimento.AlterouRegistros(pedidoVencimento)) return true;

            if (!RegraPedidoMultiSelecaoVencimento.SalvarOuAtualizarPedidoMultiSelecaoVencimento(pedidoVencimento))
            {
                MostrarMensagens();
                return false;
            }

            PedidoMultiSelecaoVencimentoRepository pedidoVencimentoDAO = PedidoMultiSelecaoVencimentoRepository.Instance;
            // After persisting, totals across all installments of the same condition and location
            // are recomputed, and the credit table is refreshed.
            List<PedidoMultiSelecaoVencimento> listaParcelas = pedidoVencimentoDAO.findPedidoVencimentoPorCondicaoLocal(pedidoVencimento.idCondicaoDePagamento.Value, pedidoVencimento.idLocalEntrega);
            RegraPedidoMultiSelecaoVencimento.ajustaValorTotalVencimento(pedidoVencimento.idCondicaoDePagamento.Value, pedidoVencimento.idLocalEntrega, listaParcelas);
            RegraPedidoVencimento.PreencherTabelaLimiteCredito(RegraPedidoMultiSelecao.pedidoMultiSelecao.pedIdParceiroAtendimento.Value);
            return true;
        }

        private void AtualizaRegistrosVencimento()
        {
            var date = RegraPedidoMultiSelecao.pedidoMultiSelecao.dataInicio;

            foreach (var prCondPag in prazoCondicaoDePagamentoDAO.findPrazoCondicaoDePagamento(pedidoVencimento.idCondicaoDePagamento.Value, pedidoVencimento.idPrazoCondicaoDePagamento ?? -1).Where(s => s.dataVencimento != null || s.diasDeVencimento != null))
            {
                if (prCondPag.dataVencimento != null)
                {
                    int prazo = (Convert.ToDateTime(prCondPag.dataVencimento) - date).Days;
                    pedidoVencimento.dataVencimentoPCP = prCondPag.dataVencimento;
                    pedidoVencimento.prazoPCP = prazo;

                }
                else if (prCondPag.diasDeVencimento != null)
                {
                    int diasDeVencimento = Convert.ToInt32(prCondPag.diasDeVencimento);
                    DateTime venc = date.AddDays(diasDeVencimento);
                    pedidoVencimento.dataVencimentoPCP = venc;
                    pedidoVencimento.prazoPCP = diasDeVencimento;

                }
            }
        }
        #endregion
    }
}
