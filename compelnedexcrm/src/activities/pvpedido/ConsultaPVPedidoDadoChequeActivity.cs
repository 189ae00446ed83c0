using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.adapters.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// Lists the cheques data of the current PVPedidoController order with PVPedidoDadoChequeAdapter.
    /// A row opens PVPedidoDadoChequeActivity on that record; the add item opens it for a new one.
    /// The list reloads on return and after the adapter deletes a row.
    /// </summary>
    [Activity(Label = "ConsultaPVPedidoDadoChequeActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class ConsultaPVPedidoDadoChequeActivity : CRMActivity, PVPedidoDadoChequeAdapter.EventListener
    {
        private ListView ovLV_DadosCheques => FindViewById<ListView>(Resource.Id.ovLV_DadosCheques);
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.empty);

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.consulta_pvpedido_dadocheque);

            ovLV_DadosCheques.ItemClick += ovLV_DadosCheques_ItemClick;

            await PreencheTela();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.consulta_pvpedido_lista, menu);
            menu.FindItem(Resource.Id.add).SetVisible(!PVPedidoController.ModoVisualizacao);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.add)
                StartActivityForResult(new Intent(this, typeof(PVPedidoDadoChequeActivity)), 0);

            return base.OnOptionsItemSelected(item);
        }

        private void ovLV_DadosCheques_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var dado = e.Parent.GetItemAtPosition(e.Position).Cast<PVPedidoDadoCheque>();
            var intent = new Intent(this, typeof(PVPedidoDadoChequeActivity));
            intent.PutExtra("idPVPedidoDadoCheque", dado.IDPVPedidoDadoCheque);
            StartActivityForResult(intent, 0);
        }

        private async Task PreencheTela()
        {
            try
            {
                var dados = await new PVPedidoDadoChequeBO().GetListByPedidoAsync(PVPedidoController.pvPedido.IDPVPedido);
                var adapter = new PVPedidoDadoChequeAdapter(this, dados, this);

                RunOnUiThread(() =>
                {
                    ovLV_DadosCheques.Adapter = adapter;
                    empty.Visibility = adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                });
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message);
            }
        }

        protected override async void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            await PreencheTela();
        }

        public async Task onEvent(int data)
        {
            await PreencheTela();
        }
    }
}
