/*
 * Lists the detailed delivery forecasts of the order item held in
 * PVPedidoItemActivity.pvPedidoItem and opens the delivery edit screen for an existing entry or a
 * new one. No data travels through the intent: the chosen entry, or null for a new one, goes into
 * the static PVPedidoItemEntregaDetalhadaActivity.PVPedidoItemEntregaDetalhada before that screen
 * starts. Both launches use request code 0. The list is rebuilt from the item's list when that
 * screen returns, and also when the adapter raises onEvent.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.com.pelnedex.crm.adapters.pvpedido;
using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;
using System;
using System.Linq;
using System.Threading.Tasks;
using Drarator.Commom;

namespace com.pelnedex.crm.activities.pvpedido
{
    [Activity(Label = "ConsultaPVPedidoEntregaDetalhadaActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaPVPedidoEntregaDetalhadaActivity : CRMActivity, ConsultaPVPedidoEntregaDetalhadaAdapter.EventListener
    {
        private long IDPVConfiguradorTipoNegociacao;
        /// <summary>
        /// Each read calls FindViewById again; nothing is cached.
        /// </summary>
        private ListView ovLV_Entregas => FindViewById<ListView>(Resource.Id.lv_listarEntregas);
        private LinearLayout ovEmptyMessage => FindViewById<LinearLayout>(Resource.Id.ll_emptyMessage);
        public ConsultaPVPedidoEntregaDetalhadaActivity() : base(TZ.TXT_PREVISAO_ENTREGA_DETALHADA(), "", false, false) { }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // When this returns true, the method stops before a layout is set, so the views and
            // the list are never touched.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.activity_pvpedido_itemdetalheentrega);

            //Eventos
            ovLV_Entregas.ItemClick += ovLV_Entrega_ItemClick;

            //Load de Dados
            ListarEntregas();
        }

        private void ovLV_Entrega_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The clicked row's object is cast to the entity and put in the static field, which is
            // how the edit screen gets the entry to edit.
            PVPedidoItemEntregaDetalhadaActivity.PVPedidoItemEntregaDetalhada =  ObjectTypeHelper.Cast<PVPedidoItemEntregaDetalhada>(e.Parent.GetItemAtPosition(e.Position));
            Intent a = new Intent(this, typeof(PVPedidoItemEntregaDetalhadaActivity));
            StartActivityForResult(a, 0);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            this.MenuInflater.Inflate(Resource.Menu.action_pvpedido_itementrega, menu);
            var adicionar = menu.FindItem(Resource.Id.action_pvpedido_adicionar);
            // In view mode the add action stays in the menu but is hidden.
            adicionar.SetVisible(!PVPedidoController.ModoVisualizacao);

            return base.OnCreateOptionsMenu(menu);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_pvpedido_adicionar:
                    // The add is refused once the forecasts already cover the item's quantity.
                    // With Quantidade 10, forecasts of 4 and 6 sum to 10 and block the add, while
                    // 4 and 5 sum to 9 and allow it. An empty list sums to 0, so the add is
                    // allowed whenever Quantidade is above 0.
                    if(PVPedidoItemActivity.pvPedidoItem.Quantidade <= PVPedidoItemActivity.pvPedidoItem.ListaPrevisaoEntregaDetalhada.Select(x => x.Quantidade).Sum())
                    {
                        DroidUtils.MostraMensagem("Não é possível adicionar uma nova entrega, a quantidade total disponível para este item já está vinculada a uma entrega. Verifique!", GravityFlags.Center);
                    }
                    else
                    {
                        // Clearing the static field means the edit screen does not receive a
                        // previously clicked entry, so it is opened for a new one.
                        PVPedidoItemEntregaDetalhadaActivity.PVPedidoItemEntregaDetalhada = null;
                        Intent a = new Intent(this, typeof(PVPedidoItemEntregaDetalhadaActivity));
                        StartActivityForResult(a, 0);
                    }
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        private void ListarEntregas()
        {
            // A new adapter is built over the item's live list on each call, so edits made
            // elsewhere show up on refresh.
            var adapter = new ConsultaPVPedidoEntregaDetalhadaAdapter(this, PVPedidoItemActivity.pvPedidoItem.ListaPrevisaoEntregaDetalhada, this);
            ovLV_Entregas.Adapter = adapter;
            // Count comes from the adapter just set, so the empty message is shown only when the
            // item has no forecasts.
            ovEmptyMessage.Visibility = ovLV_Entregas.Count > 0 ? Android.Views.ViewStates.Gone : Android.Views.ViewStates.Visible;
            System.GC.Collect();
        }

        /// <summary>
        /// The adapter calls this through EventListener; there is no await, so the refresh runs
        /// synchronously.
        /// </summary>
        public async Task onEvent(int data)
        {
            ListarEntregas();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            try
            {
                switch (requestCode)
                {
                    // The list is reloaded for request code 0 whatever resultCode is, so a
                    // cancelled edit also refreshes.
                    case 0:
                        ListarEntregas();
                        break;
                }
            }
            catch (Exception e)
            {
                // The exception is reported first, then shown to the user together with the
                // generic error text.
                DCUtils.EnviaInsights(e, null, null, null);
                DCUtils.MostraMensagem(string.Empty, Resources.GetString(Resource.String.erro_inesperado) + System.Environment.NewLine + e.Message, DCMessagePosition.Top);
            }
        }
    }
}
