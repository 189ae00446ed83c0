/*
 * An Android screen for creating or editing one bank-data record of an order. OnCreate reads the
 * record and parcel ids from the Intent, and PreencheTela loads an existing record into the
 * fields. Click handlers open picker popups for bank, agency and financing modality, keeping each
 * choice in a field. The save menu item calls Salvar, which runs AssociaValoresCampos to validate
 * and copy those choices and field texts into the record, then saves it on a background thread.
 * The agency picker depends on a bank having been chosen first.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using CRM.Entidades.enums;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// Declaring these configuration changes keeps Android from recreating the activity on rotation
    /// or keyboard changes, so the selections held in fields survive.
    /// </summary>
    [Activity(Label = "PVPedidoDadoBancarioActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class PVPedidoDadoBancarioActivity : CRMActivity
    {
        /// <summary>
        /// Starts holding only the id from the Intent. It is replaced by the loaded record, or by a
        /// fresh instance when saving a new one.
        /// </summary>
        private PVPedidoDadoBancario pvPedidoDadoBancario;
        /// <summary>
        /// Set by PreencheTela or the bank popup and read by AssociaValoresCampos. The agency popup
        /// filters on it.
        /// </summary>
        private BancoCooperativa bancoCooperativa;
        /// <summary>
        /// Only set by the agency popup, never by loading, so IDAgencia is changed on save only
        /// after a new pick.
        /// </summary>
        private Agencia agencia;
        private ModalidadeFinanciamento modalidadeFinanciamento;
        /// <summary>
        /// Is -1 when the Intent lacks it. It is used only when a new record is attached to a
        /// parcel.
        /// </summary>
        private long IDPVPedidoParcela;
        #region UI

        /// <summary>
        /// Each of these properties calls FindViewById on every access rather than caching the
        /// view.
        /// </summary>
        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_Parent);

        private EditText ovTXT_Banco => FindViewById<EditText>(Resource.Id.ovTXT_Banco);

        private EditText ovTXT_Agencia => FindViewById<EditText>(Resource.Id.ovTXT_Agencia);

        private EditText ovTXT_Conta => FindViewById<EditText>(Resource.Id.ovTXT_Conta);

        private EditText ovTXT_ValorDadoBancario => FindViewById<EditText>(Resource.Id.ovTXT_ValorDadoBancario);

        private EditText ovTXT_ModalidadeFinanciamento => FindViewById<EditText>(Resource.Id.ovTXT_ModalidadeFinanciamento);

        private ImageButton ovIB_Selecionar => FindViewById<ImageButton>(Resource.Id.ovIB_Selecionar);

        private ImageButton ovIB_LimparAgencia => FindViewById<ImageButton>(Resource.Id.ovIB_LimparAgencia);

        #endregion

        public PVPedidoDadoBancarioActivity() : base(2131560156, "", true, false) { }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.fragment_pv_dadobancario_detalhe);
            // The default of -1 marks a new record, which PreencheTela skips and
            // AssociaValoresCampos treats as a creation.
            pvPedidoDadoBancario = new PVPedidoDadoBancario { IDPVPedidoDadoBancario = Intent.GetLongExtra("idPVPedidoDadoBancario", -1) };
            IDPVPedidoParcela = Intent.GetLongExtra("IDPVPedidoParcela", -1);
            // Handlers are attached only after loading finishes, so the awaited fill runs before
            // any popup can change the selections.
            await PreencheTela();

            ovIB_Selecionar.Click += OvIB_Selecionar_Click;
            ovIB_LimparAgencia.Click += OvIB_LimparAgencia_Click;
            ovTXT_Banco.Click += OvTXT_Banco_Click;
            ovTXT_ModalidadeFinanciamento.Click += OvTXT_ModalidadeFinanciamento_Click;

            // This must follow SetContentView because it collects the form elements from the
            // inflated layout.
            FormElements = el.ItensMenu(ovTL_Parent, false);
            fv.PrepareValidation(FormElements, PVPedidoController.ModoVisualizacao);
        }

        /// <summary>
        /// Clearing re-enables the text so a free-text agency can be typed. Null also goes into the
        /// record's IDAgencia, because AssociaValoresCampos only writes it when an agency is
        /// picked.
        /// </summary>
        private void OvIB_LimparAgencia_Click(object sender, EventArgs e)
        {
            agencia = null;
            pvPedidoDadoBancario.IDAgencia = null;
            ovTXT_Agencia.Text = null;
            ovTXT_Agencia.Enabled = true;
        }

        private async void OvIB_Selecionar_Click(object sender, EventArgs e)
        {
            // Agencies are listed per bank, so without a bank the popup is not opened and a
            // message names the missing field.
            if (bancoCooperativa == null)
            {
                DCUtils.MostraMensagem(GetString(Resource.String.erro_lookup_necessitaPreencher_txt, GetString(Resource.String.label_banco_cooperativa_txt)), DCMessagePosition.Bottom);
                return;
            }

            var items = await DroidUtils.EditText(() => new AgenciaBO().GetListAtivosByIDBancoCooperativa(bancoCooperativa.IDBancoCooperativa), ovTXT_Agencia, true);

            abreSeletorPopup(GetString(Resource.String.label_agencia_txt), items, (View)sender, (s1, e1) =>
            {
                // Locking the field keeps its text matching the picked agency until the clear
                // button is used.
                agencia = e1.Parent.GetItemAtPosition(e1.Position).Cast<Agencia>();
                ovTXT_Agencia.Text = agencia.ToString();
                ovTXT_Agencia.Enabled = false;
            }, () => System.DBNull.Value, allowNull: true, autoSelect: false);
        }

        private async void OvTXT_ModalidadeFinanciamento_Click(object sender, EventArgs e)
        {
            // The tapped EditText itself is passed along and later receives the chosen modality's
            // text.
            var items = await DroidUtils.EditText(() => new ModalidadeFinanciamentoBO().GetListAtivos(), sender, true);

            abreSeletorPopup(GetString(Resource.String.label_ModalidadeFinanciamento_txt), items, (View)sender, (s1, e1) =>
            {
                modalidadeFinanciamento = e1.Parent.GetItemAtPosition(e1.Position).Cast<ModalidadeFinanciamento>();
                ((EditText)sender).Text = modalidadeFinanciamento?.ToString();
            }, () => System.DBNull.Value, allowNull: true, autoSelect: false);
        }

        private async void OvTXT_Banco_Click(object sender, EventArgs e)
        {
            var items = await DroidUtils.EditText(() => new BancoCooperativaBO().GetListAtivos(), sender, true);

            abreSeletorPopup(GetString(Resource.String.label_banco_cooperativa_txt), items, (View)sender, (s1, e1) =>
            {
                bancoCooperativa = e1.Parent.GetItemAtPosition(e1.Position).Cast<BancoCooperativa>();
                ((EditText)sender).Text = bancoCooperativa?.ToString();
            }, () => System.DBNull.Value, allowNull: true, autoSelect: false);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // No menu is inflated while the activity is closing.
            if (FechandoActivity()) { return false; }
            MenuInflater.Inflate(Resource.Menu.menu_detalhe, menu);
            menu.FindItem(Resource.Id.salvar).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.salvar:
                    // Disabling the item blocks repeated taps while the async save runs. The
                    // callback re-enables it whether or not saving succeeded.
                    item.SetEnabled(false);
                    Salvar(salvou =>
                    {
                        if (salvou)
                        {
                            Finish();
                        }
                        item.SetEnabled(true);
                    });
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Reports success through the callback instead of a return value because the work is
        /// async. In view mode it reports true without saving, so the screen just closes.
        /// Validation failure and exceptions report false.
        /// </summary>
        private async void Salvar(Action<bool> callBack)
        {
            if (PVPedidoController.ModoVisualizacao)
            {
                callBack(true);
                return;
            }
            try
            {
                SetProgressBarIndeterminateVisibility(true);
                if (!AssociaValoresCampos())
                {
                    callBack(false);
                    return;
                }
                // The business-object save runs on a thread-pool thread. The record is first
                // linked to the order held by PVPedidoController.
                await Task.Run(() =>
                {
                    pvPedidoDadoBancario.PVPedidoEntidade = PVPedidoController.pvPedido;
                    new PVPedidoDadoBancarioBO().Salvar(pvPedidoDadoBancario, false);
                });
                callBack(true);
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
                callBack(false);
            }
            finally
            {
                // The progress indicator is hidden on every path, including early validation
                // failure and exceptions.
                SetProgressBarIndeterminateVisibility(false);
            }
        }

        private bool AssociaValoresCampos()
        {
            // Form validation runs first, so nothing is changed on the record when it fails.
            if (!fv.Validate(FormElements))
                return false;

            // A new record is attached to the parcel when charge documents apply per parcel,
            // otherwise to the order. For example, with PORPARCELA and IDPVPedidoParcela 15, the
            // record gets IDPVPedidoParcela 15 and no IDPVPedido.
            if (pvPedidoDadoBancario.IDPVPedidoDadoBancario == -1)
            {
                pvPedidoDadoBancario = new PVPedidoDadoBancario();
                if (PVPedidoController.pvPedido.TipoAplicacaoDocCobrancaEnum == PVTipoAplicacaoDocCobranca.PORPARCELA)
                {
                    pvPedidoDadoBancario.IDPVPedidoParcela = IDPVPedidoParcela;
                }
                else
                {
                    pvPedidoDadoBancario.IDPVPedido = PVPedidoController.pvPedido.IDPVPedido;
                }
            }

            pvPedidoDadoBancario.BancoCooperativaEntidade = bancoCooperativa;
            // These lines read bancoCooperativa and modalidadeFinanciamento directly, so both are
            // expected to be set, by loading or by the popups.
            pvPedidoDadoBancario.IDBancoCooperativa = bancoCooperativa.IDBancoCooperativa;
            pvPedidoDadoBancario.ContaBancaria = ovTXT_Conta.Text;
            pvPedidoDadoBancario.Agencia = ovTXT_Agencia.Text;
            pvPedidoDadoBancario.ModalidadeFinanciamentoEntidade = modalidadeFinanciamento;
            pvPedidoDadoBancario.IDModalidadeFinanciamento = modalidadeFinanciamento.IDModalidadeFinanciamento;
            // When ToDecimal yields null, for instance for empty text, the value stored is 0.
            pvPedidoDadoBancario.Valor = ovTXT_ValorDadoBancario.Text.ToDecimal() ?? 0.0m;
            // Without a new pick, IDAgencia keeps its loaded value, or null after the clear
            // button.
            if (agencia != null)
            {
                pvPedidoDadoBancario.IDAgencia = agencia.IDAgencia;
            }

            return true;
        }

        private async Task PreencheTela()
        {
            try
            {
                // Only existing records are loaded. For -1 the fields stay empty.
                if (pvPedidoDadoBancario.IDPVPedidoDadoBancario != -1)
                {
                    pvPedidoDadoBancario = await new PVPedidoDadoBancarioBO().GetAsync(pvPedidoDadoBancario.IDPVPedidoDadoBancario, true);
                    bancoCooperativa = pvPedidoDadoBancario.BancoCooperativaEntidade;
                    ovTXT_Banco.Text = bancoCooperativa?.ToString();
                    ovTXT_Conta.Text = pvPedidoDadoBancario.ContaBancaria;
                    ovTXT_Agencia.Text = pvPedidoDadoBancario.Agencia;
                    modalidadeFinanciamento = pvPedidoDadoBancario.ModalidadeFinanciamentoEntidade;
                    ovTXT_ModalidadeFinanciamento.Text = modalidadeFinanciamento?.ToString();
                    // A null Valor shows as empty text instead of a formatted number.
                    ovTXT_ValorDadoBancario.Text = pvPedidoDadoBancario.Valor != null ? pvPedidoDadoBancario.Valor.Value.ToNumero() : "";
                    // A closing agency entity replaces the free-text agency in the field and locks
                    // it, as a picked agency would.
                    if (pvPedidoDadoBancario.AgenciaFechamentoEntidade != null)
                    {
                        ovTXT_Agencia.Text = pvPedidoDadoBancario.AgenciaFechamentoEntidade.Descricao;
                        ovTXT_Agencia.Enabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Load errors are shown as a message, and the screen stays open with whatever
                // fields were filled before the failure.
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.Bottom);
            }

        }
    }
}
