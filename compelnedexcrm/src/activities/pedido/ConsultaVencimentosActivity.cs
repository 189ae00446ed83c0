using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.adapters.pedido;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.pedido
{
    /// <summary>
    /// Lists the instalments of the order held by RegraPedido (the extra "idPedido" names it) with
    /// PedidoVencimentoAdapter; the list loads as RegraPedido loads it (stored instalments, or the
    /// ones of the payment condition). A row opens PedidoVencimentoActivity on that instalment; the
    /// list is shown again on return.
    /// </summary>
    [Activity(Label = "ConsultaVencimentosActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class ConsultaVencimentosActivity : CRMActivity
    {
        ListView ovLV_Vencimentos => FindViewById<ListView>(Resource.Id.ovLV_Vencimentos);
        LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.ConsultaVencimentos);
            ovLV_Vencimentos.ItemClick += OvLV_Vencimentos_ItemClick;
            PreencheListVencimentos();
        }

        private void OvLV_Vencimentos_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var vencimento = e.Parent.GetItemAtPosition(e.Position).Cast<PedidoVencimento>();
            var intent = new Intent(this, typeof(PedidoVencimentoActivity));
            intent.PutExtra("idPedidoVencimento", vencimento.idPedidoVencimento.ToString());
            intent.PutExtra("parcela", e.Position + 1);
            StartActivityForResult(intent, 0);
        }

        private void PreencheListVencimentos()
        {
            // Loads the order's instalment list when it is not loaded yet.
            RegraPedido.GetTotalVencimentos();

            var vencimentos = (RegraPedido.pedido.listPedidoVencimento ?? new System.Collections.Generic.List<PedidoVencimento>()).Where(s => !s.excluido).ToList();
            if (vencimentos.Count > 0)
            {
                ovEmpty.Visibility = ViewStates.Gone;
                ovLV_Vencimentos.Adapter = new PedidoVencimentoAdapter(this, vencimentos);
            }
            else
                ovEmpty.Visibility = ViewStates.Visible;
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            PreencheListVencimentos();
        }
    }
}
