using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.adapters.pedidovenda;
using com.pelnedex.crm.arquitetura.regras.pedidovenda;
using com.pelnedex.crm.arquitetura.repository.pedidovenda;
using com.pelnedex.crm.domain.pedidovenda;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.pedidovenda
{
    /// <summary>
    /// Due dates of the sales order in RegraPedidoVendaNegociacao, listed with
    /// PedidoVendaVencimentoAdapter. A row opens PedidoVendaVencimentoActivity on that instalment;
    /// the add item creates one more instalment (RegraPedidoVendaVencimento.AdicionarPedidoVencimento)
    /// unless the order is finished. The list reloads on return.
    /// </summary>
    [Activity(Label = "ConsultaPedidoVendaVencimentoActivity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden)]
    public class ConsultaPedidoVendaVencimentoActivity : CRMActivity
    {
        private ListView ovLV_Vencimentos => FindViewById<ListView>(Resource.Id.ovLV_PedidoVendaVencimentos);
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.empty);

        private List<PedidoVendaVencimento> vencimentos = new List<PedidoVendaVencimento>();

        public ConsultaPedidoVendaVencimentoActivity() : base(Resource.String.pedidovenda_vencimentos, string.Empty, false, false) { }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.consulta_pedido_venda_vencimento);

            ovLV_Vencimentos.ItemClick += OvLV_Vencimentos_ItemClick;

            await PreencheTela();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.PedidoVenda_pedidoVenda, menu);
            menu.FindItem(Resource.Id.pedidoVenda_produto_menu_adicionar).SetVisible(!(RegraPedidoVendaNegociacao.pedidoVenda?.finalizado ?? false));
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.pedidoVenda_produto_menu_adicionar)
                Adicionar();

            return base.OnOptionsItemSelected(item);
        }

        private async void Adicionar()
        {
            if (await RegraPedidoVendaVencimento.AdicionarPedidoVencimento(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda))
                await PreencheTela();
        }

        private void OvLV_Vencimentos_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var vencimento = vencimentos[e.Position];
            var intent = new Intent(this, typeof(PedidoVendaVencimentoActivity));
            intent.PutExtra("idPedidoVendaVencimento", vencimento.idPedidoVendaVencimento.ToString());
            intent.PutExtra("parcela", vencimento.parcela);
            StartActivityForResult(intent, 0);
        }

        private async Task PreencheTela()
        {
            try
            {
                vencimentos = await PedidoVendaVencimentoRepository.Instance.GetPedidoVendaVencimentosAsync(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda);
                var adapter = new PedidoVendaVencimentoAdapter(this, new List<PedidoVendaVencimento>(vencimentos));

                RunOnUiThread(() =>
                {
                    ovLV_Vencimentos.Adapter = adapter;
                    empty.Visibility = vencimentos.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                });
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
        }

        protected override async void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            await PreencheTela();
        }
    }
}
