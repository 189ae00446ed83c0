using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.activities;
using com.pelnedex.crm.adapters.pvpedido;
using com.pelnedex.crm.com.pelnedex.crm.adapters.pvpedido;
using com.pelnedex.crm.utils;
using CRM.Regras.regras;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// Detailed deliveries of one product of an order (extras "IDPVPedido" and
    /// "CodigoNomeProduto", as PVPedidoAcompanhamentoActivity sends them): the planned deliveries
    /// (PVPedidoAcompanhamentoItemEntregaDetalhadaItemAdapter) and their history of changes
    /// (PVPedidoAcompanhamentoItemEntregaDetalhadaItemHistoricoAdapter).
    /// </summary>
    [Activity(Label = "ConsultaPVPedidoAcompanhamentoEntregaDetalhadaActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class ConsultaPVPedidoAcompanhamentoEntregaDetalhadaActivity : CRMActivity
    {
        private TextView ovTXT_Produto => FindViewById<TextView>(Resource.Id.ovTXT_AcompanhamentoEntregaProduto);
        private ListView ovLV_Entregas => FindViewById<ListView>(Resource.Id.ovLV_AcompanhamentoEntregas);
        private ListView ovLV_Historico => FindViewById<ListView>(Resource.Id.ovLV_AcompanhamentoEntregasHistorico);

        private long IDPVPedido;
        private string CodigoNomeProduto;

        public ConsultaPVPedidoAcompanhamentoEntregaDetalhadaActivity() : base(Resource.String.TXT_PVPEDIDO, "", true, false) { }

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.pvpedido_acompanhamento_entregadetalhada);

            IDPVPedido = Intent.GetLongExtra("IDPVPedido", -1);
            CodigoNomeProduto = Intent.GetStringExtra("CodigoNomeProduto");
            ovTXT_Produto.Text = CodigoNomeProduto;

            await PreencheTela();
        }

        private async Task PreencheTela()
        {
            try
            {
                var bo = new ContainerAcompanhamentoDePedidoBO();
                var entregas = await bo.GetDadosEntregaDetalhadaAsync(IDPVPedido, CodigoNomeProduto);
                var historico = await bo.GetDadosEntregaDetalhadaHistoricoAsync(IDPVPedido, CodigoNomeProduto);

                RunOnUiThread(() =>
                {
                    ovLV_Entregas.Adapter = new PVPedidoAcompanhamentoItemEntregaDetalhadaItemAdapter(this, entregas);
                    ovLV_Historico.Adapter = new PVPedidoAcompanhamentoItemEntregaDetalhadaItemHistoricoAdapter(this, historico);
                });
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
        }
    }
}
