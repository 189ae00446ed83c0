using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.adapters.pedido;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.pedidomultiselecao
{
    /// <summary>
    /// Due dates of one order to be generated from the multi-selection, for the payment condition
    /// and delivery place of the extras "idCondicaoDePagamento" and "idLocalEntrega" (as
    /// ItensMultiSelecaoGerarPedidoAdapter sends them), listed with
    /// PedidoMultiSelecaoVencimentoAdapter. A row opens MultiSelecaoVencimentosActivity on that
    /// instalment; the list reloads on return.
    /// </summary>
    [Activity(Label = "MultiSelecaoConsultaVencimentosActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class MultiSelecaoConsultaVencimentosActivity : CRMActivity
    {
        private ListView ovLV_Vencimentos => FindViewById<ListView>(Resource.Id.ovLV_MultiSelecaoVencimentos);
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.empty);

        private long idCondicaoDePagamento;
        private long idLocalEntrega;
        private List<PedidoMultiSelecaoVencimento> vencimentos = new List<PedidoMultiSelecaoVencimento>();

        /// <summary>Raised once the due dates are on screen (the order rows enable their due-date button again).</summary>
        public static event EventHandler<bool> CarregouMultiSelecaoConsultaVencimentosActivityEvent;

        public MultiSelecaoConsultaVencimentosActivity() : base(Resource.String.pedidovenda_vencimentos, string.Empty, false, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.multiselecao_consulta_vencimentos);

            idCondicaoDePagamento = Convert.ToInt64(Intent.GetStringExtra("idCondicaoDePagamento") ?? "-1");
            idLocalEntrega = Convert.ToInt64(Intent.GetStringExtra("idLocalEntrega") ?? "-1");
            ovLV_Vencimentos.ItemClick += OvLV_Vencimentos_ItemClick;

            PreencheTela();
        }

        private void OvLV_Vencimentos_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var vencimento = vencimentos[e.Position];
            var intent = new Intent(this, typeof(MultiSelecaoVencimentosActivity));
            intent.PutExtra("idPedidoMultiSelecaoVencimento", vencimento.idPedidoMultiSelecaoVencimento.ToString());
            intent.PutExtra("parcela", vencimento.parcela);
            StartActivityForResult(intent, 0);
        }

        private void PreencheTela()
        {
            try
            {
                vencimentos = PedidoMultiSelecaoVencimentoRepository.Instance.findPedidoVencimentoPorCondicaoLocal(idCondicaoDePagamento, idLocalEntrega) ?? new List<PedidoMultiSelecaoVencimento>();
                ovLV_Vencimentos.Adapter = new PedidoMultiSelecaoVencimentoAdapter(this, vencimentos);
                empty.Visibility = vencimentos.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                CarregouMultiSelecaoConsultaVencimentosActivityEvent?.Invoke(this, true);
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            PreencheTela();
        }
    }
}
