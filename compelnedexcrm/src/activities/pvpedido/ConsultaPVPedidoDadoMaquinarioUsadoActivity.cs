/*
 * Lists the used-machinery records for an order installment or for the whole order, and opens the
 * edit screen to add or change one. OnCreate reads the installment id and the net value without
 * machine from the intent, hooks the row click and loads the list. The add menu item and a row
 * click both forward those two values to PVPedidoDadoMaquinarioUsadoActivity. The list reloads
 * when a launched screen returns and when the adapter raises its event, reading through
 * PVPedidoMaquinarioUsadoBO and the shared order in PVPedidoController.pvPedido.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.pelnedex.crm.activities.pvpedido
{
    [Android.App.ActivityAttribute(Label = "ConsultaPVPedidoDadoMaquinarioUsadoActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaPVPedidoDadoMaquinarioUsadoActivity : CRMActivity, PVPedidoDadoMaquinarioUsadoAdapter.EventListener
    {
        public ConsultaPVPedidoDadoMaquinarioUsadoActivity() : base(Resource.Layout.PVPedidoDadoMaquinarioUsadoListActivity)
        {
        }
        /// <summary>
        /// Stays -1 when the intent carries no such extra.
        /// </summary>
        private long IDPVPedidoParcela;
        /// <summary>
        /// Travels between screens as a string; a missing or empty extra becomes "0", so the value
        /// is 0m.
        /// </summary>
        private decimal ValorLiquidoSemMaquina;

        /// <summary>
        /// Each access looks the view up again with FindViewById.
        /// </summary>
        private ListView ovLV_DadosMaquinarioUsado => FindViewById<ListView>(Resource.Id.ovLV_DadosMaquinarioUsado);
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.empty);

        protected async override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_form_usado);

            IDPVPedidoParcela = Intent.GetLongExtra(nameof(IDPVPedidoParcela), -1);

            var valorLiquidoSemMaquina = Intent.GetStringExtra(nameof(ValorLiquidoSemMaquina));
            ValorLiquidoSemMaquina = Convert.ToDecimal(string.IsNullOrEmpty(valorLiquidoSemMaquina) ? "0" : valorLiquidoSemMaquina);

            ovLV_DadosMaquinarioUsado.ItemClick += OvLV_DadosMaquinarioUsado_ItemClick;

            // Not awaited, so OnCreate returns while loading continues; PreencheTela catches its
            // own errors.
            PreencheTela();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning false means no menu is shown while the activity is closing.
            if (FechandoActivity())
            {
                return false;
            }
            MenuInflater.Inflate(Resource.Menu.consulta_menu, menu);
            menu.FindItem(Resource.Id.mi_consulta_adicionar).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.mi_consulta_adicionar)
            {
                var it = new Intent(this, typeof(PVPedidoDadoMaquinarioUsadoActivity));
                it.PutExtra(nameof(IDPVPedidoParcela), IDPVPedidoParcela);
                // Sent back as a string so the next screen can parse it the same way OnCreate
                // does.
                it.PutExtra(nameof(ValorLiquidoSemMaquina), ValorLiquidoSemMaquina.ToString());

                DroidUtils.AbreActivity(it);
            }

            return base.OnOptionsItemSelected(item);
        }

        private void OvLV_DadosMaquinarioUsado_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var pvPedidoMaquinarioUsado = e.Parent.GetItemAtPosition(e.Position).Cast<CRM.Entidades.entidades.PVPedidoMaquinarioUsado>();

            var intent = new Intent(this, typeof(PVPedidoDadoMaquinarioUsadoActivity));
            intent.PutExtra(nameof(IDPVPedidoParcela), IDPVPedidoParcela);
            // Only the row-click path sends this key; the add path omits it.
            intent.PutExtra("idPVPedidoMaquinarioUsado", pvPedidoMaquinarioUsado.IDPVPedidoMaquinarioUsado);
            intent.PutExtra(nameof(ValorLiquidoSemMaquina), ValorLiquidoSemMaquina.ToString());

            DroidUtils.AbreActivity(intent);
        }

        private async Task PreencheTela()
        {
            try
            {
                List<PVPedidoMaquinarioUsado> maquinarioParcela = new List<PVPedidoMaquinarioUsado>();

                // Per-installment billing with a negotiation type that asks for machinery loads by
                // installment into a local list. Any other case loads by order into the shared
                // pvPedido.MaquinariosUsado.
                if(PVPedidoController.pvPedido.TipoAplicacaoDocCobrancaEnum == PVTipoAplicacaoDocCobranca.PedidoParcela && PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.InformaDadosMaquinarioUsado != PVInformaMaquinarioUsado.NaoInforma)
                {
                    var regra = new PVPedidoMaquinarioUsadoBO();
                    maquinarioParcela = await regra.GetListByParcelaAsync(this.IDPVPedidoParcela, true);
                }
                else
                {
                    PVPedidoController.pvPedido.MaquinariosUsado = await new PVPedidoMaquinarioUsadoBO().GetListByPedidoAsync(PVPedidoController.pvPedido.IDPVPedido, true);
                }

                // The shared order list wins whenever it has items, even in the installment
                // branch. For example, two items left there by an earlier order-wide load hide the
                // installment list.
                var adapter = new PVPedidoDadoMaquinarioUsadoAdapter(this, PVPedidoController.pvPedido.MaquinariosUsado.Count > 0 ? PVPedidoController.pvPedido.MaquinariosUsado : maquinarioParcela, this);

                // The adapter and views are set on the UI thread because the method resumes after
                // awaits.
                RunOnUiThread(() =>
                {
                    ovLV_DadosMaquinarioUsado.Adapter = adapter;

                    // The empty placeholder shows only when the adapter has zero rows.
                    empty.Visibility = (ovLV_DadosMaquinarioUsado.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible);
                });
            }
            catch (Exception ex)
            {
                // On failure the message is shown and the list keeps its previous adapter.
                DCUtils.MostraMensagem(ex.Message);
            }
        }

        public override void OnBackPressed()
        {
            SetResult(Android.App.Result.Ok);
            Finish();
            base.OnBackPressed();
        }

        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Reloads whatever the request or result code.
            PreencheTela();
        }

        public async Task onEvent(int data)
        {
            // The event's data value is ignored; any adapter event triggers a full reload.
            await PreencheTela();
        }
    }
}
