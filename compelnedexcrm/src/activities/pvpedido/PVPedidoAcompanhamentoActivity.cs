using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.adapters.pvpedido;
using com.pelnedex.crm.com.pelnedex.crm.adapters.pvpedido;
using com.pelnedex.crm.com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.utils;
using CRM.Entidades.container;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// Follow-up of the order open in PVPedidoController: its items with their situation
    /// (PVPedidoAcompanhamentoItemAdapter), the items' detailed deliveries
    /// (PVPedidoAcompanhamentoItemEntregaDetalhadaAdapter; a row opens
    /// ConsultaPVPedidoAcompanhamentoEntregaDetalhadaActivity for that product) and the
    /// instalments due (PVPedidoAcompanhamentoVencimentoAdapter).
    /// </summary>
    [Activity(Label = "PVPedidoAcompanhamentoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class PVPedidoAcompanhamentoActivity : CRMActivity
    {
        private ListView ovLV_Itens => FindViewById<ListView>(Resource.Id.ovLV_AcompanhamentoItens);
        private ListView ovLV_EntregaDetalhada => FindViewById<ListView>(Resource.Id.ovLV_AcompanhamentoEntregaDetalhada);
        private ListView ovLV_Vencimentos => FindViewById<ListView>(Resource.Id.ovLV_AcompanhamentoVencimentos);
        private LinearLayout progress => FindViewById<LinearLayout>(Resource.Id.progress);

        private List<ContainerAcompanhamentoDePedidoItem> itens = new List<ContainerAcompanhamentoDePedidoItem>();

        public PVPedidoAcompanhamentoActivity() : base(Resource.String.TXT_PVPEDIDO, "", true, false) { }

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.pvpedido_acompanhamento);

            ovLV_EntregaDetalhada.ItemClick += ovLV_EntregaDetalhada_ItemClick;

            await PreencheTela();
        }

        private void ovLV_EntregaDetalhada_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var intent = new Intent(this, typeof(ConsultaPVPedidoAcompanhamentoEntregaDetalhadaActivity));
            intent.PutExtra("IDPVPedido", PVPedidoController.pvPedido.IDPVPedido);
            intent.PutExtra("CodigoNomeProduto", itens[e.Position].CodigoNomeProduto);
            DroidUtils.AbreActivity(intent);
        }

        private async Task PreencheTela()
        {
            try
            {
                var bo = new ContainerAcompanhamentoDePedidoBO();
                itens = await bo.GetDadosItensAsync(PVPedidoController.pvPedido.IDPVPedido);
                var vencimentos = await bo.GetDadosVencimentosAsync(PVPedidoController.pvPedido.IDPVPedido);

                RunOnUiThread(() =>
                {
                    ovLV_Itens.Adapter = new PVPedidoAcompanhamentoItemAdapter(this, new List<ContainerAcompanhamentoDePedidoItem>(itens));
                    ovLV_EntregaDetalhada.Adapter = new PVPedidoAcompanhamentoItemEntregaDetalhadaAdapter(this, new List<ContainerAcompanhamentoDePedidoItem>(itens));
                    ovLV_Vencimentos.Adapter = new PVPedidoAcompanhamentoVencimentoAdapter(this, vencimentos);
                });
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
            finally
            {
                RunOnUiThread(() => progress.Visibility = ViewStates.Gone);
            }
        }
    }
}
