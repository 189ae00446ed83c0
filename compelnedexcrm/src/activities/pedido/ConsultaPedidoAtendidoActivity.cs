/*
 * Shows how the order held in RegraPedido.pedido was fulfilled, using three lists: fulfilments,
 * the items of one fulfilment and its due dates. OnCreate fills the fulfilment list once, and
 * tapping a fulfilment reloads the other two lists for its id. With exactly one fulfilment its
 * items and due dates load at once; with none, all three empty layouts are shown. Each list has
 * its own empty layout, which is toggled along with its adapter.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.pedido;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.utils;
using System.Linq;
using PedidoAtendido = com.pelnedex.crm.domain.pedido.PedidoAtendido;

namespace com.pelnedex.crm.activities.pedido
{
    [Activity(Label = "PedidoActivity", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden
        | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaPedidoAtendidoActivity : CRMActivity
    {

        /// <summary>
        /// emptyRootLayout1, 2 and 3 go with the fulfilment, item and due-date lists, in that
        /// order.
        /// </summary>
        private LinearLayout empty1 => FindViewById<LinearLayout>(Resource.Id.emptyRootLayout1);
        private LinearLayout empty2 => FindViewById<LinearLayout>(Resource.Id.emptyRootLayout2);
        private LinearLayout empty3 => FindViewById<LinearLayout>(Resource.Id.emptyRootLayout3);
        private ListView ovLV_Pedido => FindViewById<ListView>(Resource.Id.ovLV_Pedido);
        private ListView ovLV_ItensDoPedido => FindViewById<ListView>(Resource.Id.ovLV_ItensDoPedido);
        private ListView ovLV_VencimentosDoPedido => FindViewById<ListView>(Resource.Id.ovLV_VencimentosDoPedido);
        PedidoAtendidoRepository pedidoAtendidoDAO = PedidoAtendidoRepository.Instance;

        public ConsultaPedidoAtendidoActivity() : base(Resource.String.ConsultaPedidoAtendido, string.Empty, _habilitaMenu: false, _habilitaFotos: false) { }

        protected override void OnCreate(Bundle bundle)
        {

            base.OnCreate(bundle);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.consultaPedidoAtendido);
            PreencheListPedidoAtendido();

            ovLV_Pedido.ItemClick += OvLV_Pedido_ItemClick;
        }

        private void OvLV_Pedido_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The tapped row is cast to PedidoAtendido; its idPedidoAtendido keys both detail
            // queries.
            var pedido = e.Parent.GetItemAtPosition(e.Position).Cast<PedidoAtendido>();
            PreencheListItensPedidoAtendido(pedido.idPedidoAtendido);
            PreencheListVencimentosPedidoAtendido(pedido.idPedidoAtendido);
        }

        private void PreencheListPedidoAtendido()
        {
            // Reads the order from RegraPedido's static state, so that order has to be set before
            // this activity is created.
            var pedidosAtendidos = pedidoAtendidoDAO.findPedidoAtendidoPorPedido(RegraPedido.pedido.idPedido);

            if (pedidosAtendidos != null && pedidosAtendidos.Count > 0)
            {
                empty1.Visibility = ViewStates.Gone;
                ovLV_Pedido.Adapter = new PedidoAtendidoAdapter(this, pedidosAtendidos);

                // A single fulfilment needs no tap, so its details load straight away; with two or
                // more, the detail lists wait for a selection.
                if (pedidosAtendidos.Count == 1)
                {
                    PreencheListItensPedidoAtendido(pedidosAtendidos.FirstOrDefault().idPedidoAtendido);
                    PreencheListVencimentosPedidoAtendido(pedidosAtendidos.FirstOrDefault().idPedidoAtendido);
                }
            }
            else
            {
                // With no fulfilment the detail queries never run, so their empty layouts are
                // shown here as well.
                empty1.Visibility = ViewStates.Visible;
                empty2.Visibility = ViewStates.Visible;
                empty3.Visibility = ViewStates.Visible;
            }
        }

        private void PreencheListItensPedidoAtendido(long idPedidoAtendido)
        {
            var itens = pedidoAtendidoDAO.findItensPedidoAtendido(idPedidoAtendido);

            // Null or empty items show the second empty layout; otherwise a new item adapter
            // replaces the old one.
            if (itens != null && itens.Count > 0)
            {
                empty2.Visibility = ViewStates.Gone;
                ovLV_ItensDoPedido.Adapter = new ItemPedidoMultiSelecaoAtendidoAdapter(this, itens);
            }
            else
                empty2.Visibility = ViewStates.Visible;
        }

        private void PreencheListVencimentosPedidoAtendido(long idPedidoAtendido)
        {
            var vencimentos = pedidoAtendidoDAO.findVencimentosPedidoAtendido(idPedidoAtendido);

            // Same pattern for due dates, using the third empty layout.
            if (vencimentos != null && vencimentos.Count > 0)
            {
                empty3.Visibility = ViewStates.Gone;
                ovLV_VencimentosDoPedido.Adapter = new VencimentosPedidoAtendidoAdapter(this, vencimentos);
            }
            else
                empty3.Visibility = ViewStates.Visible;
        }
    }
}
