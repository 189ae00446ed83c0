/*
 * Android screen that creates or edits one cheque record tied to an order. OnCreate reads the
 * record id and a parcel id from the Intent and awaits PreencheTela, which loads an existing
 * record into the text fields when the id is not -1. It then wires the bank and origin pickers and
 * prepares form validation. The pickers keep their choices in fields, not only in the text boxes,
 * and AssociaValoresCampos copies both fields and text into the entity. The save menu item runs
 * Salvar, which saves on a background thread and closes the screen on success, using order state
 * and view mode taken from PVPedidoController.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using CRM.Entidades.entidades;
using CRM;
using com.pelnedex.crm.domain.consulta;
using CRM.Regras;

namespace com.pelnedex.crm.activities.pvpedido
{
    [Activity(Label = "PVPedidoDadoChequeActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class PVPedidoDadoChequeActivity : CRMActivity
    {
        /// <summary>
        /// Entity being edited. It starts holding only the Intent id, then is replaced by the
        /// loaded record in PreencheTela or by a fresh instance in AssociaValoresCampos when the
        /// record is new.
        /// </summary>
        private PVPedidoDadoCheque pvPedidoDadoCheque;
        /// <summary>
        /// These properties call FindViewById on every access, so they cache no view reference.
        /// </summary>
        private TableLayout ovTL_Parent { get { return FindViewById<TableLayout>(Resource.Id.LAY_FORM); } }
        private EditText ovTXT_Agencia               { get { return FindViewById<EditText>(Resource.Id.TXT_Agencia); } }
        private EditText ovTXT_Banco                 { get { return FindViewById<EditText>(Resource.Id.TXT_Banco); } }
        private EditText ovTXT_Conta                 { get { return FindViewById<EditText>(Resource.Id.TXT_Conta); } }
        private EditText ovTXT_CpfCnpjEmissor        { get { return FindViewById<EditText>(Resource.Id.TXT_CpfCnpjEmissor); } }
        private EditText ovTXT_CpfCnpjPortador       { get { return FindViewById<EditText>(Resource.Id.TXT_CpfCnpjPortador); } }
        private EditText ovTXT_NumeroCheque          { get { return FindViewById<EditText>(Resource.Id.TXT_NumeroCheque); } }
        private EditText ovTXT_OrigemCheque          { get { return FindViewById<EditText>(Resource.Id.TXT_OrigemCheque); } }
        private EditText ovTXT_ValorDadoCheque       { get { return FindViewById<EditText>(Resource.Id.TXT_ValorDadoCheque); } }
        private EditText ovTXT_Vencimento            { get { return FindViewById<EditText>(Resource.Id.TXT_Vencimento); } }

        /// <summary>
        /// Set by the bank picker or by the loaded record; AssociaValoresCampos reads both the
        /// object and its IDBancoCooperativa from here, not from the text box.
        /// </summary>
        private BancoCooperativa bancoCooperativa;
        /// <summary>
        /// If it is neither loaded nor picked, it keeps the enum's default value and that value is
        /// saved.
        /// </summary>
        private PVPedidoDadoChequeOrigem origemCheque;
        /// <summary>
        /// Holds -1 when the Intent lacks the extra; it is only used when a new cheque is linked to
        /// an order whose TipoAplicacaoDocCobrancaEnum is Espelho.
        /// </summary>
        private long IDPVPedidoParcela;

        public PVPedidoDadoChequeActivity() : base (Resource.String.strCheque, "", true) { }

        protected async override void OnCreate (Bundle savedInstanceState)
        {
            base.OnCreate (savedInstanceState);

            SetContentView (Resource.Layout.PVPedidoDadoCheque);

            pvPedidoDadoCheque = new PVPedidoDadoCheque ()
            {
                IDPVPedidoDadoCheque = Intent.GetLongExtra ("idPVPedidoDadoCheque", -1)
            };
            // For example, an Intent with only IDPVPedidoParcela 42 gives a record id of -1, so
            // the screen opens empty and a save creates a cheque under parcel 42 when the order is
            // Espelho.
            IDPVPedidoParcela = Intent.GetLongExtra ("IDPVPedidoParcela", -1);

            // The fields are filled before the click handlers are attached and before FormElements
            // is collected.
            await PreencheTela ();

            ovTXT_Banco         .Click += OvTXT_Banco_Click;
            ovTXT_OrigemCheque  .Click += OvTXT_OrigemCheque_Click;

            FormElements = el.ItensMenu (ovTL_Parent, false);

            fv.PrepareValidation (FormElements, PVPedidoController.ModoVisualizacao, pvMoeda: PVPedidoController.pvPedido.PVMoedaEntidade);
        }

        /// <summary>
        /// Loads the enum values through DroidUtils.EditText and shows them in a popup. The tapped
        /// item's ID is cast back to the enum, stored in origemCheque and shown as its description.
        /// </summary>
        async void OvTXT_OrigemCheque_Click (object sender, EventArgs e)
        {
            List<CRM.Entidades.EnumDescription.EnumValues> lst = await DroidUtils.EditText(() =>
            {
                return typeof (PVPedidoDadoChequeOrigem).ToList<PVPedidoDadoChequeOrigem>();
            }, sender);
            
            this.abreSeletorPopup (GetString (Resource.String.txt_origemCheque), lst, (View)sender, (_, e1) =>
            {
                origemCheque = (PVPedidoDadoChequeOrigem)e1.Parent.GetItemAtPosition(e1.Position).Cast<CRM.Entidades.EnumDescription.EnumValues>().ID;
                ((TextView)sender).Text = origemCheque.GetEnumDescription ();
            }, () => DBNull.Value);
        }


        /// <summary>
        /// Works like the origin picker but lists active banks from BancoCooperativaBO. The chosen
        /// object is kept in the field so that the save step can read its id.
        /// </summary>
        async void OvTXT_Banco_Click(object sender, EventArgs e)
        {
            List<BancoCooperativa> bancoCooperativa = await DroidUtils.EditText(() =>
            {
                return new BancoCooperativaBO(null).GetListAtivos();
            }, sender);

            this.abreSeletorPopup(GetString(Resource.String.strBanco), bancoCooperativa, (View)sender, (_, e1) =>
            {
                this.bancoCooperativa = e1.Parent.GetItemAtPosition(e1.Position).Cast<BancoCooperativa>();
                ((TextView)sender).Text = this.bancoCooperativa?.ToString();
            }, () => DBNull.Value);
        }

        public override bool OnCreateOptionsMenu (IMenu menu)
        {
            // Returning false while the activity is closing keeps the save menu from being shown.
            if (FechandoActivity())
            {
                return false;
            }
            MenuInflater.Inflate (Resource.Menu.menu_salvar, menu);
            menu.FindItem (Resource.Id.menu_salvar).SetVisible (true);
            return base.OnCreateOptionsMenu (menu);
        }

        public override bool OnOptionsItemSelected (IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_salvar:
                    // Disabling the item blocks repeated taps while Salvar runs. The callback
                    // enables it again, including after a failed save that leaves the screen open.
                    item.SetEnabled (false);
                    Salvar((salvou) =>
                    {
                        if (salvou)
                        {
                            Finish ();
                        }
                        item.SetEnabled (true);
                    });
                    break;
            }
            return base.OnOptionsItemSelected (item);
        }

        /// <summary>
        /// Being async void, it reports its result only through callBack. In view mode it reports
        /// true without validating or saving, so the save button just closes the screen.
        /// </summary>
        private async void Salvar(Action<bool> callBack)
        {
            if (PVPedidoController.ModoVisualizacao)
            {
                callBack.Invoke(true);
                return;
            }
            TransparentProgressDialog progressDialog = new TransparentProgressDialog(this, Resource.Drawable.spinner_48);
            progressDialog.Show();
            try
            {
                // The validation failure returns from inside the try, so the finally block still
                // dismisses the progress dialog.
                if (!AssociaValoresCampos())
                {
                    callBack.Invoke(false);
                    return;
                }
                // The order entity is attached and the business object saves off the UI thread.
                // Any exception comes back through the await into the catch, which shows the
                // message and reports false.
                await Task.Run (() =>
                {
                    pvPedidoDadoCheque.PVPedidoEntidade = PVPedidoController.pvPedido;
                    new PVPedidoDadoChequeBO(null).Salvar (pvPedidoDadoCheque);
                });
                callBack.Invoke(true);
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
                callBack.Invoke(false);
            }
            finally
            {
                progressDialog.Dismiss();
            }
        }

        private bool AssociaValoresCampos()
        {
            if (!fv.Validate (FormElements))
            {
                return false;
            }

            // An id of -1 marks a new record. A fresh entity is built and linked either to the
            // parcel (Espelho orders) or to the order itself, never to both.
            if (pvPedidoDadoCheque.IDPVPedidoDadoCheque == -1)
            {
                pvPedidoDadoCheque = new PVPedidoDadoCheque ();

                if (PVPedidoController.pvPedido.TipoAplicacaoDocCobrancaEnum == PVTipoAplicacaoDocCobranca.Espelho)
                {
                    pvPedidoDadoCheque.IDPVPedidoParcela = IDPVPedidoParcela;
                }
                else
                {
                    pvPedidoDadoCheque.IDPVPedido = PVPedidoController.pvPedido.IDPVPedido;
                }
            }

            pvPedidoDadoCheque.AgenciaBancaria      = ovTXT_Agencia.Text;
            pvPedidoDadoCheque.BancoCooperativaEntidade = bancoCooperativa;
            pvPedidoDadoCheque.IDBancoCooperativa   = bancoCooperativa.IDBancoCooperativa;
            pvPedidoDadoCheque.ContaBancaria        = ovTXT_Conta.Text;
            pvPedidoDadoCheque.CPFCNPJEmissor       = ovTXT_CpfCnpjEmissor.Text;
            pvPedidoDadoCheque.CPFCNPJPortador      = ovTXT_CpfCnpjPortador.Text;
            pvPedidoDadoCheque.NumeroCheque         = ovTXT_NumeroCheque.Text;
            pvPedidoDadoCheque.Origem               = origemCheque;
            pvPedidoDadoCheque.Valor                = ovTXT_ValorDadoCheque.Text.ToDecimalOrDefault();
            // The date parse result is nullable, so an unparsable date becomes DateTime.MinValue
            // instead of throwing.
            pvPedidoDadoCheque.Vencimento           = ovTXT_Vencimento.Text.ParseDateTime().GetValueOrDefault();
            return true;
            
        }

        private async Task PreencheTela()
        {
            try
            {
                // With no id passed, nothing is loaded and every field stays empty.
                if (pvPedidoDadoCheque.IDPVPedidoDadoCheque != -1)
                {
                    // The id-only instance is replaced by the loaded entity, which
                    // AssociaValoresCampos later updates in place rather than recreating.
                    pvPedidoDadoCheque = await new PVPedidoDadoChequeBO(null).GetAsync(pvPedidoDadoCheque.IDPVPedidoDadoCheque);

                    ovTXT_Agencia           .Text = pvPedidoDadoCheque.AgenciaBancaria;
                    
                    bancoCooperativa = pvPedidoDadoCheque.BancoCooperativaEntidade;
                    ovTXT_Banco             .Text = this.bancoCooperativa?.ToString();
                    ovTXT_Conta             .Text = pvPedidoDadoCheque.ContaBancaria;
                    ovTXT_CpfCnpjEmissor    .Text = pvPedidoDadoCheque.CPFCNPJEmissor;
                    ovTXT_CpfCnpjPortador   .Text = pvPedidoDadoCheque.CPFCNPJPortador;
                    ovTXT_NumeroCheque      .Text = pvPedidoDadoCheque.NumeroCheque;

                    origemCheque = pvPedidoDadoCheque.Origem;
                    ovTXT_OrigemCheque      .Text = origemCheque.GetEnumDescription ();

                    ovTXT_ValorDadoCheque   .Text = pvPedidoDadoCheque.Valor.ToNumero();
                    ovTXT_Vencimento        .Text = pvPedidoDadoCheque.Vencimento.ToShortDateString();
                }
            }
            catch (Exception ex)
            {
                // A load error is shown as a message and the screen stays open with whatever
                // fields were filled before the failure.
                DCUtils.MostraMensagem(ex.Message);
            }
        }
    }
}
