using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.adapters.precoestoque;
using com.pelnedex.crm.arquitetura.regras.pedidovenda;
using com.pelnedex.crm.arquitetura.repository.estoque;
using com.pelnedex.crm.domain.estoque;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.pedidovenda
{
    /// <summary>
    /// Stock available of the product of the extra "IDProduto" (as PedidoVendaProdutoActivity sends
    /// it) per branch, for the payment condition of the sales order in RegraPedidoVendaNegociacao,
    /// listed with PrecoEstoqueAdapter.
    /// </summary>
    [Activity(Label = "ConsultaPedidoVendaProdutoEstoqueDisponivelActivity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden)]
    public class ConsultaPedidoVendaProdutoEstoqueDisponivelActivity : CRMActivity
    {
        private ListView ovLV_Estoque => FindViewById<ListView>(Resource.Id.ovLV_PedidoVendaEstoqueDisponivel);
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.empty);

        public ConsultaPedidoVendaProdutoEstoqueDisponivelActivity() : base(Resource.String.pedidovenda_estoque_disponivel, string.Empty, false, false) { }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.consulta_pedido_venda_estoque_disponivel);

            await PreencheTela(Convert.ToInt64(Intent.GetStringExtra("IDProduto") ?? "-1"));
        }

        private async Task PreencheTela(long idProduto)
        {
            try
            {
                List<Estoque> estoques = await EstoqueRepository.Instance.findEstoqueProdutoAsync(idProduto, RegraPedidoVendaNegociacao.pedidoVenda?.idCondicaoDePagamento);

                RunOnUiThread(() =>
                {
                    ovLV_Estoque.Adapter = new PrecoEstoqueAdapter(this, estoques);
                    empty.Visibility = estoques.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                });
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
        }
    }
}
