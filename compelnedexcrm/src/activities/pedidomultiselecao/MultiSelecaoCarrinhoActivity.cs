using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.adapters.pedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.regras.pedido;

namespace com.pelnedex.crm.activities.pedidomultiselecao
{
    /// <summary>
    /// The cart of the multi-selection order in RegraPedidoMultiSelecao: its items (with a total
    /// row that the adapter adds) through ItensMultiSelecaoCarrinhoAdapter, which deletes items and
    /// opens MultiSelecaoDetalhadoActivity on one. The list reloads on return from that screen.
    /// CarregouMultiSelecaoCarrinhoActivityEvent tells the caller the screen has loaded.
    /// </summary>
    [Activity(Label = "MultiSelecaoCarrinhoActivity", ScreenOrientation = ScreenOrientation.Unspecified, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class MultiSelecaoCarrinhoActivity : CRMActivity
    {
        ListView ovLV_Carrinho { get { return FindViewById<ListView>(Resource.Id.LV_Carrinho); } }
        LinearLayout empty { get { return FindViewById<LinearLayout>(Resource.Id.empty); } }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.MultiSelecaoCarrinho);

            await PreencheTela();

            CarregouMultiSelecaoCarrinhoActivityEvent(string.Empty, true);
        }

        private async Task PreencheTela()
        {
            try
            {
                var itens = await Task.Run(() => ItemPedidoMultiSelecaoRepository.Instance.findItensPedidoMultiSelecaoPorIdParaCarrinho(RegraPedidoMultiSelecao.pedidoMultiSelecao.idPedidoMultiSelecao));
                var possuiItens = itens != null && itens.Count > 0;
                var adapter = new ItensMultiSelecaoCarrinhoAdapter(this, possuiItens ? itens : new System.Collections.Generic.List<domain.pedido.ItemCarrinho>());

                RunOnUiThread(() =>
                {
                    ovLV_Carrinho.Adapter = possuiItens ? adapter : null;
                    empty.Visibility = possuiItens ? ViewStates.Gone : ViewStates.Visible;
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

        /* Evento usado para informar que a tela do carrinho foi carregada */
        public static event EventHandler<bool> CarregouMultiSelecaoCarrinhoActivityEvent = delegate (object sender, bool args) { };
    }
}
