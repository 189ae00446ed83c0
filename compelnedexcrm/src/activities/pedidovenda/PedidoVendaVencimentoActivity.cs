/*
 * Edits one due-date installment of the sales order held in
 * RegraPedidoVendaNegociacao.pedidoVenda. OnCreate reads the installment id and the parcela number
 * from the intent, starts loading the record into the date, value and total fields, and attaches
 * the date-picker and value focus handlers. A changed date or value rereads the order's
 * installments from PedidoVendaVencimentoRepository, applies the edited fields to the matching one
 * and displays its valorTotal. Saving, removing and pressing back all go through
 * RegraPedidoVendaVencimento rules before the screen finishes.
 */
using System;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.arquitetura.regras.pedidovenda;
using com.pelnedex.crm.arquitetura.repository.condicaopagamento;
using com.pelnedex.crm.arquitetura.repository.pedidovenda;
using com.pelnedex.crm.domain.pedidovenda;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;

namespace com.pelnedex.crm.activities.pedidovenda
{
    [Activity(Label = "PedidoVendaVencimentoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class PedidoVendaVencimentoActivity : CRMActivity
    {
        /// <summary>
        /// Stays null when the intent has no idPedidoVendaVencimento extra. Otherwise it first
        /// holds only the id, and PreencheTela replaces it with the loaded record.
        /// </summary>
        private PedidoVendaVencimento pedidoVendaVencimento;
        /// <summary>
        /// These view properties call FindViewById on every access, so they resolve only after
        /// SetContentView has run in OnCreate.
        /// </summary>
        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
        private TextView ovTV_ValorParcela => FindViewById<TextView>(Resource.Id.ovTV_ValorParcela);
        private TextView ovTV_TotalFinanceiro => FindViewById<TextView>(Resource.Id.ovTV_TotalFinanceiro);
        private EditText ovTXT_DataVencimento => FindViewById<EditText>(Resource.Id.ovTXT_DataVencimento);
        private CustomFormEditText ovTXT_ValorParcela => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorParcela);
        private CustomFormEditText ovTXT_TotalFinanceiro => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_TotalFinanceiro);
        /// <summary>
        /// Installment number from the "parcela" intent extra (0 when absent), passed to
        /// ValidarPedidoVencimento when saving.
        /// </summary>
        private int parcela { get; set; }
        /// <summary>
        /// Text a field had when it gained focus. The focus handlers compare against it on focus
        /// loss, so an unchanged value triggers no reload.
        /// </summary>
        private string valorAtual { get; set; }
        /// <summary>
        /// Field initializers run when the activity is constructed, so
        /// RegraPedidoVendaNegociacao.pedidoVenda must already be set. The symbol and the
        /// NumberFormatInfo are chosen by the same dolar flag, so labels, parsing and formatting
        /// use one currency.
        /// </summary>
        private string simboloMonetario = RegraPedidoVendaNegociacao.pedidoVenda.dolar ? RegraPedidoVendaNegociacao.simboloMonetarioDolar : RegraPedidoVendaNegociacao.simboloMonetarioReal;
        private NumberFormatInfo configMonetaria = (RegraPedidoVendaNegociacao.pedidoVenda.dolar ? RegraPedidoVendaNegociacao.configMonetariaDolar : RegraPedidoVendaNegociacao.configMonetariaReal);

        public PedidoVendaVencimentoActivity() : base(2131558545, string.Empty, false, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When FechandoActivity returns true, OnCreate stops before the layout is set, so none
            // of the view lookups below run.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.activity_pedidovenda_vencimento);
            // The id arrives as a string extra and goes through Convert.ToInt64, which throws on
            // non-numeric text. A missing or empty extra leaves the record null.
            if (!string.IsNullOrEmpty(this.Intent.GetStringExtra("idPedidoVendaVencimento")))
                pedidoVendaVencimento = new PedidoVendaVencimento() { idPedidoVendaVencimento = Convert.ToInt64(this.Intent.GetStringExtra("idPedidoVendaVencimento")) };

            parcela = this.Intent.GetIntExtra("parcela", 0);

            // PreencheTela is async void and returns at its first await, so the fields are filled
            // later, after the labels and validation below are prepared.
            PreencheTela();
            ControlaComponentes();

            // Every form element label under the table has SIMBOLO_MONETARIO replaced with the
            // trimmed symbol before the same list is handed to validation.
            FormElements = el.ItensMenu(ovTL_Parent);
            foreach (var item in FormElements)
                item.Label.Text = item.Label.Text.ReplaceDC("SIMBOLO_MONETARIO", simboloMonetario.Trim());

            fv.PrepareValidation(FormElements);
            ovTXT_DataVencimento.Click += OvTXT_DataVencimento_Click;
            ovTXT_ValorParcela.FocusChange += ovTXT_ValorParcela_FocusChange;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.salvarMenu:
                    // Salvar is async void and reports through a callback, so the screen closes
                    // only after a save that succeeded.
                    Salvar(salvou =>
                    {
                        if (salvou)
                            this.Finish();
                    });
                    break;

                case Resource.Id.removerMenu:
                    // Removal asks for confirmation first. The screen stays open when
                    // RemoverPedidoVendaVencimento returns false.
                    this.abreConfirmacao(Resource.String.label_sim, Resource.String.AP_ExcluirItem_Confirmacao, async (s1, e1) =>
                    {
                        if (!await RegraPedidoVendaVencimento.RemoverPedidoVendaVencimento(pedidoVendaVencimento))
                            return;

                        this.Finish();

                    }, (s1, e1) => { }, permitirFechar: false);
                    break;
            }

            // The base handler runs for every item, including the two handled above.
            return base.OnOptionsItemSelected(item);
        }

        private void OvTXT_DataVencimento_Click(object sender, EventArgs e)
        {
            // The dialog opens on the field's current date, or on the context's current date when
            // the text does not parse. The month is reduced by one because DatePickerDialog months
            // are zero-based: March (3) is passed as 2.
            DateTime data = (sender as EditText).Text.ParseDateTime() ?? Contexto.Instance.DataHoraAtual;
            DatePickerDialog dataPicker = new DatePickerDialog(this, delegate (object picker, DatePickerDialog.DateSetEventArgs arg)
            {
                // This only updates the local variable. The confirm button below reads the date
                // straight from the picker.
                data = arg.Date;
            }, data.Year, data.Month - 1, data.Day);

            // Confirming writes the picked date as short-date text, and CalculaDataVencimento
            // validates it. On success, the order's installments are reread, the edited date and
            // value are applied to the matching one (an empty value becomes 0), and its total is
            // shown.
            dataPicker.SetButton(GetString(Resource.String.label_sim), async delegate (object s1, DialogClickEventArgs s2)
            {
                (sender as EditText).Text = dataPicker.DatePicker.DateTime.ToShortDateString();
                if (await CalculaDataVencimento())
                {
                    var vencimentos = await PedidoVendaVencimentoRepository.Instance.GetPedidoVendaVencimentosAsync(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda);
                    var receber = vencimentos.Where(pv => pv.idPedidoVendaVencimento == pedidoVendaVencimento.idPedidoVendaVencimento).FirstOrDefault();
                    receber.dataVencimento = ovTXT_DataVencimento.Text.ParseDateTime() ?? Contexto.Instance.DataHoraAtual;
                    receber.valor = !ovTXT_ValorParcela.Text.IsNullOrEmpty() ? ovTXT_ValorParcela.Text.ParseCurrency(configMonetaria) : 0;

                    receber = vencimentos.Where(pv => pv.idPedidoVendaVencimento == pedidoVendaVencimento.idPedidoVendaVencimento).FirstOrDefault();
                    // The {0:C} format uses configMonetaria, so the total appears with the order's
                    // currency symbol and separators.
                    ovTXT_TotalFinanceiro.Text = string.Format(configMonetaria, "{0:C}", receber.valorTotal);

                    ovTXT_TotalFinanceiro.Text = string.Format(configMonetaria, "{0:C}", receber.valorTotal);
                }
            });
            dataPicker.Show();
        }

        /// <summary>
        /// When focus leaves with changed text, the date field is cleared and ValidarPrazoCliente
        /// refills it from the payment condition before the installment is updated and its total is
        /// shown.
        /// </summary>
        private async void OvTXT_Prazo_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
                valorAtual = (sender as EditText).Text;

            if (!valorAtual.Equals((sender as EditText).Text) && !e.HasFocus)
            {
                ovTXT_DataVencimento.Text = null;
                if (await ValidarPrazoCliente())
                {
                    var vencimentos = await PedidoVendaVencimentoRepository.Instance.GetPedidoVendaVencimentosAsync(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda);
                    var receber = vencimentos.Where(pv => pv.idPedidoVendaVencimento == pedidoVendaVencimento.idPedidoVendaVencimento).FirstOrDefault();
                    receber.dataVencimento = ovTXT_DataVencimento.Text.ParseDateTime() ?? Contexto.Instance.DataHoraAtual;
                    receber.valor = !ovTXT_ValorParcela.Text.IsNullOrEmpty() ? ovTXT_ValorParcela.Text.ParseCurrency(configMonetaria) : 0;

                    receber = vencimentos.Where(pv => pv.idPedidoVendaVencimento == pedidoVendaVencimento.idPedidoVendaVencimento).FirstOrDefault();
                    ovTXT_TotalFinanceiro.Text = string.Format(configMonetaria, "{0:C}", receber.valorTotal);
                }
            }
        }

        /// <summary>
        /// When focus leaves with changed text, the installment is reread and updated, then checked
        /// by ValidaValoresVencimento. On failure, the rule's messages are shown centered and the
        /// total is left as it was.
        /// </summary>
        private async void ovTXT_ValorParcela_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
                valorAtual = (sender as EditText).Text;

            if (!valorAtual.Equals((sender as EditText).Text) && !e.HasFocus)
            {
                var vencimentos = await PedidoVendaVencimentoRepository.Instance.GetPedidoVendaVencimentosAsync(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda);
                var receber = vencimentos.Where(pv => pv.idPedidoVendaVencimento == pedidoVendaVencimento.idPedidoVendaVencimento).FirstOrDefault();
                receber.dataVencimento = ovTXT_DataVencimento.Text.ParseDateTime() ?? Contexto.Instance.DataHoraAtual;
                receber.valor = !ovTXT_ValorParcela.Text.IsNullOrEmpty() ? ovTXT_ValorParcela.Text.ParseCurrency(configMonetaria) : 0;

                if (!await RegraPedidoVendaVencimento.ValidaValoresVencimento(receber))
                {
                    MostrarMensagens(GravityFlags.Center);
                    return;
                }

                receber = vencimentos.Where(pv => pv.idPedidoVendaVencimento == pedidoVendaVencimento.idPedidoVendaVencimento).FirstOrDefault();
                ovTXT_TotalFinanceiro.Text = string.Format(configMonetaria, "{0:C}", receber.valorTotal);
            }
        }

        /// <summary>
        /// For an exchange order (troca), both labels are rebuilt from string resources, get an
        /// asterisk when their field is required, and have the placeholder replaced with "SC".
        /// Otherwise the existing label text gets the untrimmed symbol.
        /// </summary>
        private void ControlaComponentes()
        {
            if (RegraPedidoVendaNegociacao.pedidoVenda.troca)
            {
                ovTV_ValorParcela.Text = (GetString(Resource.String.AREC_Valor) + " " + (ovTXT_ValorParcela.attr_isRequired ? "*" : string.Empty)).ReplaceDC("SIMBOLO_MONETARIO", "SC");
                ovTV_TotalFinanceiro.Text = (GetString(Resource.String.DC_TotalFinanceiro) + " " + (ovTXT_TotalFinanceiro.attr_isRequired ? "*" : string.Empty)).ReplaceDC("SIMBOLO_MONETARIO", "SC");
            }
            else
            {
                ovTV_ValorParcela.Text = ovTV_ValorParcela.Text.ReplaceDC("SIMBOLO_MONETARIO", simboloMonetario);
                ovTV_TotalFinanceiro.Text = ovTV_TotalFinanceiro.Text.ReplaceDC("SIMBOLO_MONETARIO", simboloMonetario);
            }
        }

        /// <summary>
        /// Loads the record by id. A null dataVencimento leaves the date text null. Value and total
        /// are shown with two decimals through ToNumero(2), without a currency symbol.
        /// </summary>
        private async void PreencheTela()
        {
            if (pedidoVendaVencimento != null)
            {
                pedidoVendaVencimento = await PedidoVendaVencimentoRepository.Instance.GetPedidoVendaVencimentoAsync(pedidoVendaVencimento.idPedidoVendaVencimento);
                ovTXT_DataVencimento.Text = pedidoVendaVencimento.dataVencimento?.ToShortDateString();
                ovTXT_ValorParcela.Text = pedidoVendaVencimento.valor.ToNumero(2);
                ovTXT_TotalFinanceiro.Text = pedidoVendaVencimento.valorTotal.ToNumero(2);
            }
        }

        /// <summary>
        /// Unparseable text shows an error at the top and returns false, as does a date rejected by
        /// ValidaDataVencimento. Otherwise the field is cleared and ValidarPrazoCliente fills it.
        /// True is returned even when that check fails, which leaves the field empty.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> CalculaDataVencimento()
        {
            DateTime? date;
            date = ovTXT_DataVencimento.Text.ParseDateTime();

            if (!date.HasValue)
            {
                DCUtils.MostraMensagem(string.Empty, Resource.String.DC_DataInformadaErrada, posicao: DCMessagePosition.Superior);
                return false;
            }

            if (!await ValidaDataVencimento())
                return false;


            ovTXT_DataVencimento.Text = null;
            await ValidarPrazoCliente();
            return true;
        }

        private async System.Threading.Tasks.Task<bool> ValidaDataVencimento()
        {
            // Checks the typed date against the attendance start date. On rejection, the field
            // receives the date the rule returned, and ValidarPrazoCliente may then overwrite it.
            var (valido, dataVencimento) = RegraPedidoVendaVencimento.ValidaDataVencimento(ovTXT_DataVencimento.Text, RegraPedidoVendaNegociacao.pedidoVenda.atendimento.dataInicio);
            if (!valido)
            {
                ovTXT_DataVencimento.Text = dataVencimento?.ToShortDateString();
                await ValidarPrazoCliente();
                return false;
            }

            return true;
        }

        private async System.Threading.Tasks.Task<bool> ValidarPrazoCliente()
        {
            // Passes the installment's parcela, the order id, the payment condition id and the
            // order's registration date. idCondicaoDePagamento.Value throws when the order has no
            // condition. On failure the field keeps its current text.
            var (valido, dataVencimento) = await RegraPedidoVendaVencimento.ValidarPrazoCliente(pedidoVendaVencimento.parcela, null, RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda, RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento.Value, RegraPedidoVendaNegociacao.pedidoVenda.dataCadastro);
            if (!valido)
                return false;


            ovTXT_DataVencimento.Text = dataVencimento?.ToShortDateString();
            return true;
        }

        private async System.Threading.Tasks.Task<bool> AssociaValoresCampos()
        {
            // Moving focus to the parent takes it off any edit field, so that field's focus-loss
            // handler fires before the text is validated.
            ovTL_Parent.RequestFocus();
            if (!fv.Validate(FormElements))
                return false;

            if (!await ValidaDataVencimento())
                return false;

            pedidoVendaVencimento.idPedidoVenda = RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda;
            pedidoVendaVencimento.dataVencimento = ovTXT_DataVencimento.Text.ParseDateTime();
            // Empty value text keeps the valor loaded earlier instead of clearing it.
            if (!string.IsNullOrEmpty(ovTXT_ValorParcela.Text))
                pedidoVendaVencimento.valor = ovTXT_ValorParcela.Text.ParseCurrency(configMonetaria);

            // valorTotal is set to valor before the value rules run, so a saved installment's
            // total always equals its value.
            pedidoVendaVencimento.valorTotal = pedidoVendaVencimento.valor;
            if (!await RegraPedidoVendaVencimento.ValidaValoresVencimento(pedidoVendaVencimento))
                return false;

            return true;
        }

        private async void Salvar(Action<bool> callback)
        {
            // A finished order, or one whose ValidarCota is 1 with its fields locked, reports success
            // without validating or saving, so the caller closes the screen.
            if (RegraPedidoVendaNegociacao.pedidoVenda.finalizado || RegraPedidoVendaNegociacao.pedidoVenda.ValidarCota == 1 && RegraPedidoVendaNegociacao.VerificaSeBloqueiaCamposAoFinalizarPedido)
            {
                callback(true);
                return;
            }

            if (!await AssociaValoresCampos())
            {
                callback(false);
                return;
            }

            // The cast of the nullable condition id throws when it is null. The condition supplies
            // prazoMaximo and the id that is stored on the installment.
            var condicaoPgto = CondicaoDePagamentoRepository.Instance.GetPorID((long)RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento);
            // The control record is taken from RegraPedidoVendaNegociacao.regraPedidoControle, or
            // created when that is null. It is stored on RegraPedido.regraPedidoControle, which
            // the following lines read.
            RegraPedido.regraPedidoControle.pedidoVendaVencimento = RegraPedidoVendaNegociacao.regraPedidoControle.pedidoVendaVencimento ?? new PedidoVendaVencimento();
            RegraPedido.regraPedidoControle.pedidoVendaVencimento.prazoMaximo = condicaoPgto.prazoMaximo.HasValue ? (decimal?)condicaoPgto.prazoMaximo.Value : null;
            pedidoVendaVencimento.idCondicaoDePagamento = condicaoPgto.idCondicaoPagamento;
            pedidoVendaVencimento.idPedidoVenda = RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda;

            // Validates the installment against the condition's maximum term and this screen's
            // parcela number before anything is saved.
            if (!await RegraPedidoVendaVencimento.ValidarPedidoVencimento(pedidoVendaVencimento, RegraPedido.regraPedidoControle.pedidoVendaVencimento.prazoMaximo, parcela, condicaoPgto))
            {
                callback(false);
                return;
            }

            // Each failing step calls back with false and stops, so the screen stays open with the
            // user's edits.
            if (!await RegraPedidoVendaVencimento.SalvarVendaVencimento(pedidoVendaVencimento))
            {
                callback(false);
                return;
            }

            callback(true);
        }

        public override void OnBackPressed()
        {
            // Back asks for confirmation. Yes saves and leaves only if the save succeeded; no
            // leaves without saving.
            this.abreConfirmacao(Resource.String.label_sim, Resource.String.label_msg_sair, (s, a) =>
            {
                Salvar(salvou =>
                {
                    if (salvou)
                        base.OnBackPressed();
                });
            }, (s, a) =>
            {
                base.OnBackPressed();
            }, permitirFechar: false);
        }
    }
}
