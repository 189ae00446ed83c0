using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.adapters.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// Lists the installments of the current PVPedidoController order (the closing screen saves
    /// the order before opening this one) with PVPedidoParcelaGerarAdapter; an order with none
    /// gets them generated from its payment condition and saved. The extra "mudouTipoDocumento"
    /// goes to the adapter. A row opens PVPedidoParcelaActivity on that installment; the list
    /// reloads on return and after a delete.
    /// </summary>
    [Activity(Label = "ConsultaPVPedidoParcelaGerarActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class ConsultaPVPedidoParcelaGerarActivity : CRMActivity, PVPedidoParcelaGerarAdapter.EventListener
    {
        private ListView ovLV_Parcelas => FindViewById<ListView>(Resource.Id.lvParcelas);
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.empty);
        private bool mudouTipoDocumento;

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.consulta_pvpedido_parcela_gerar);

            mudouTipoDocumento = Intent.GetBooleanExtra("mudouTipoDocumento", false);
            ovLV_Parcelas.ItemClick += ovLV_Parcelas_ItemClick;

            await PreencheTela();
        }

        private void ovLV_Parcelas_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var parcela = e.Parent.GetItemAtPosition(e.Position).Cast<PVPedidoParcela>();
            var intent = new Intent(this, typeof(PVPedidoParcelaActivity));
            intent.PutExtra("idPVPedidoParcela", parcela.IDPVPedidoParcela);
            StartActivityForResult(intent, 0);
        }

        private async Task PreencheTela()
        {
            try
            {
                var parcelas = await new PVPedidoParcelaBO().GetListByPedidoAsync(PVPedidoController.pvPedido.IDPVPedido);
                if (parcelas.Count == 0)
                    parcelas = await GerarParcelas();
                PVPedidoController.pvPedido.Parcelas = parcelas;
                var adapter = new PVPedidoParcelaGerarAdapter(this, parcelas, this, mudouTipoDocumento);

                RunOnUiThread(() =>
                {
                    ovLV_Parcelas.Adapter = adapter;
                    empty.Visibility = adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                });
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message);
            }
        }

        /// <summary>
        /// The order's installments from its payment condition (number, due date, value over its
        /// total), saved.
        /// </summary>
        private async Task<List<PVPedidoParcela>> GerarParcelas()
        {
            var pvPedido = PVPedidoController.pvPedido;
            var parcelas = (await new BuscaCondicaoPagamentoBO().BuscaParcelasPorCondicaoAsyncOff(pvPedido))?.Select(x => new PVPedidoParcela
            {
                Numero = x.NumeroParcela,
                Vencimento = x.DataVencimento,
                Valor = x.ValorParcela,
                IDPVPedido = pvPedido.IDPVPedido,
                PVPedidoEntidade = pvPedido,
                Observacao = x.Observacao,
                RecalculaParcela = x.RecalculaParcela
            }).ToList() ?? new List<PVPedidoParcela>();
            new PVPedidoParcelaBO().Salvar(parcelas, pvPedido.TabelaDeCambioItemEntidade, false);
            return parcelas;
        }

        protected override async void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            await PreencheTela();
        }

        public async Task onEvent(int data)
        {
            await PreencheTela();
        }
    }
}
