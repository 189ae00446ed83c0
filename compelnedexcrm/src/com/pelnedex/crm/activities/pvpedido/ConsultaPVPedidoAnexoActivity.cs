using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.com.pelnedex.crm.adapters.pvpedido;
using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// Attachments of the order in PVPedidoController, listed with ConsultaPVPedidoAnexoAdapter. A
    /// row opens PVPedidoAnexoActivity on that attachment (extra "IDPVPedidoAnexo"); the add item,
    /// shown unless the order is only being viewed, opens it for a new one. The list reloads on
    /// return.
    /// </summary>
    [Activity(Label = "ConsultaPVPedidoAnexoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class ConsultaPVPedidoAnexoActivity : CRMActivity
    {
        private ListView ovLV_Anexos => FindViewById<ListView>(Resource.Id.ovLV_PVPedidoAnexos);
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.empty);

        private List<PVPedidoAnexo> anexos = new List<PVPedidoAnexo>();

        public ConsultaPVPedidoAnexoActivity() : base(Resource.String.Anexo, "", false, false) { }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.consulta_pvpedido_anexo);

            ovLV_Anexos.ItemClick += OvLV_Anexos_ItemClick;

            await PreencheTela();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.PedidoVenda_pedidoVenda, menu);
            menu.FindItem(Resource.Id.pedidoVenda_produto_menu_adicionar).SetVisible(!PVPedidoController.ModoVisualizacao || PVPedidoController.LiberaFinalizar);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.pedidoVenda_produto_menu_adicionar)
                StartActivityForResult(new Intent(this, typeof(PVPedidoAnexoActivity)), 0);

            return base.OnOptionsItemSelected(item);
        }

        private void OvLV_Anexos_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var intent = new Intent(this, typeof(PVPedidoAnexoActivity));
            intent.PutExtra("IDPVPedidoAnexo", anexos[e.Position].IDPVPedidoAnexo);
            StartActivityForResult(intent, 0);
        }

        private async Task PreencheTela()
        {
            try
            {
                anexos = await new PVPedidoAnexoBO().GetListByPedidoAsync(PVPedidoController.pvPedido.IDPVPedido);

                RunOnUiThread(() =>
                {
                    ovLV_Anexos.Adapter = new ConsultaPVPedidoAnexoAdapter(this, anexos);
                    empty.Visibility = anexos.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                });
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
        }

        protected override async void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            await PreencheTela();
        }
    }
}
