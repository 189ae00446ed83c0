/*
 * Shows the open, not-finalized orders of the logged-in user and branch, read once in OnCreate.
 * The user and branch ids come from Contexto, and the result goes to
 * PedidoEmAbertoNaoFinalizadoAdapter. A null or empty result shows the empty layout instead. No
 * item handlers are attached, so rows cannot be opened from this screen.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.pedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.activities.pedido;
using com.pelnedex.crm.utils;
using CRM.DAO;
using System.Linq;
using com.pelnedex.crm.arquitetura.regras.pedido;

namespace com.pelnedex.crm.activities.pedido
{
    [Activity(Label = "ConsultaPedidosEmAbertoNaoFinalizadoAcitivity", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden
        | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaPedidosEmAbertoNaoFinalizadoAcitivity : CRMActivity
    {

        private ListView ovLV_Pedido => FindViewById<ListView>(Resource.Id.ovLV_Pedido);
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.emptyRootLayout);

        /// <summary>
        /// Menu and photos are switched off for this screen.
        /// </summary>
        public ConsultaPedidosEmAbertoNaoFinalizadoAcitivity() : base(Resource.String.ConsultaPedido, string.Empty, _habilitaMenu: false, _habilitaFotos: false)
        { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // If the base class is closing the activity, nothing is loaded.
            if (FechandoActivity()) return;
            SetContentView(Resource.Layout.consultaPedidoInicial);
            PreencheListPedidos();
        }

        private void PreencheListPedidos()
        {
            // Named arguments pass the current user and branch ids from Contexto.
            var listPedido = PedidoRepository.Instance.GetPedidosEmAbertoENaoFinalizado(
                idUsuario: Contexto.Instance.IDUsuario,
                IdFilial: Contexto.Instance.IDFilial);

            if (listPedido != null && listPedido.Count() > 0)
            {
                ovEmpty.Visibility = ViewStates.Gone;
                ovLV_Pedido.Adapter = new PedidoEmAbertoNaoFinalizadoAdapter(this, listPedido);
            }
            else
            {
                ovEmpty.Visibility = ViewStates.Visible;
            }
        }
    }
}
