/*
 * Shows the movement list for one order item. The item id comes from the launching intent, and the
 * data is loaded asynchronously and bound to the list through an adapter. The empty view is shown
 * only when that adapter has no rows. Both the success path and the failure path hide the progress
 * view on the UI thread, and failures are shown as a message.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using CRM.Entidades;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.Entidades.container;
using CRM.Regras.regras;
using com.pelnedex.crm.adapters.pvpedido;



namespace com.pelnedex.crm.activities.pvpedido
{
	[Activity (Label = "ConsultaPVPedidoAcompanhamentoMovimentacaoActivity")]			
	public class ConsultaPVPedidoAcompanhamentoMovimentacaoActivity : CRMActivity
	{
        /// <summary>
        /// Each of these properties calls FindViewById on every access, so each use runs a new
        /// lookup in the layout set in OnCreate.
        /// </summary>
        private ListView ovLV_Movimentacoes  => FindViewById<ListView>(Resource.Id.lvMovimentacoes);
		private LinearLayout progress		 => FindViewById<LinearLayout>(Resource.Id.progress);
		private LinearLayout empty			 => FindViewById<LinearLayout>(Resource.Id.empty);
		
		private long IDPVPedidoItem;

		public ConsultaPVPedidoAcompanhamentoMovimentacaoActivity():base(Drarator.Commom.TZ.TXT_PVPEDIDO_MOVIMENTACOES())
		{

		}
		
		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			
			SetContentView (Resource.Layout.PVPedidoAcompanhamentoMovimentacaoListActivity);

            // A missing extra yields -1, and that value is passed unchanged to the data load.
            IDPVPedidoItem = Intent.GetLongExtra("IDPVPedidoItem", -1);

            // Called without await, so OnCreate returns while the load is still running.
            PreencheTela();
		}

        /// <summary>
        /// Async void, so nothing awaits it. Errors from the data load are shown as a message,
        /// and the progress view is then hidden.
        /// </summary>
        public async void PreencheTela()
        {
            try
            {
            var ListaVencimentosPedido = await new ContainerAcompanhamentoDePedidoBO().GetDadosNotasFiscaisItensAsync(this.IDPVPedidoItem);

            // The adapter and views are touched only inside RunOnUiThread, because the await above
            // may resume off the UI thread.
            RunOnUiThread(() =>
            {
                try
                {
                    IListAdapter adapter = new PVPedidoAcompanhamentoMovimentacaoAdapter(this, ListaVencimentosPedido);

                    ovLV_Movimentacoes.Adapter = adapter;

                    // Counting through the assigned adapter gives the rows it actually exposes.
                    if (ovLV_Movimentacoes.Adapter.Count == 0)
                        empty.Visibility = ViewStates.Visible;
                    else
                        empty.Visibility = ViewStates.Gone;
                }
                catch (Exception ex)
                {
                    global::com.pelnedex.crm.utils.DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
                }
                finally
                {
                    progress.Visibility = ViewStates.Gone;
                }
            });
            }
            catch (Exception ex)
            {
                RunOnUiThread(() =>
                {
                    global::com.pelnedex.crm.utils.DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
                    progress.Visibility = ViewStates.Gone;
                });
            }
        }
    }
}
