using System.Collections.Generic;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.pedido;

namespace com.pelnedex.crm.adapters.pedido {
    class PedidoMultiSelecaoVencimentoAdapter : BaseAdapter<PedidoMultiSelecaoVencimento> {
        Activity context;
        List<PedidoMultiSelecaoVencimento> items { get; set; }

        public PedidoMultiSelecaoVencimentoAdapter(Activity context, List<PedidoMultiSelecaoVencimento> list) {
            this.context = context;
            items = list;
        }

        public override PedidoMultiSelecaoVencimento this[int position] {
            get {
                return items[position];
            }
        }

        public override int Count {
            get {
                return items.Count;
            }
        }

        public override long GetItemId(int position) {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent) {
            NumberFormatInfo nf = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(), TipoMonetario.MONETARIO);
            string currencySymbol = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(), TipoMonetario.MONETARIO).CurrencySymbol;

            PedidoMultiSelecaoVencimento item = this[position];
            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.pedidoMultiSelecao_pedidoVencimento_item, null);

            TextView tvParcela = view.FindViewById<TextView>(Resource.Id.pedidoMultiSelecao_item_tvParcela);
            TextView tvPrazo = view.FindViewById<TextView>(Resource.Id.pedidoMultiSelecao_item_tvPrazo);
            TextView tvDataVencimento = view.FindViewById<TextView>(Resource.Id.pedidoMultiSelecao_item_tvDataVencimento);
            TextView tvValor = view.FindViewById<TextView>(Resource.Id.pedidoMultiSelecao_item_tvValor);
            TextView tvTotalPedido = view.FindViewById<TextView>(Resource.Id.pedidoMultiSelecao_item_tvTotalPedido);

            tvParcela.TextFormatted = Android.Text.Html.FromHtml(string.Format("<b>{0}</b>: {1}", Application.Context.Resources.GetString(Resource.String.srl_crm_parcela), item.parcela));
            tvPrazo.TextFormatted = Android.Text.Html.FromHtml(string.Format("<b>{0}</b>: {1}", Application.Context.Resources.GetString(Resource.String.srl_crm_prazo), item.prazo.HasValue ? item.prazo.Value.ToString() : null));
            tvDataVencimento.TextFormatted = Android.Text.Html.FromHtml(string.Format("<font color='#7a716e'>{0}:</font> {1}", Application.Context.Resources.GetString(Resource.String.srl_crm_dataVencimento), item.dataVencimento.HasValue ? item.dataVencimento.Value.ToShortDateString() : null));
            tvValor.TextFormatted = Android.Text.Html.FromHtml(string.Format("<b>{0} ({1})</b>: {2}", Application.Context.Resources.GetString(Resource.String.srl_crm_valor).Split('(')[0], currencySymbol.Trim(), string.Format(nf, "{0:C}", item.valor)));
            tvTotalPedido.TextFormatted = Android.Text.Html.FromHtml(string.Format("<b>{0} ({1})</b>: {2}", Application.Context.Resources.GetString(Resource.String.srl_crm_totalPedido).Split('(')[0], currencySymbol.Trim(), string.Format(nf, "{0:C}", item.valorTotal)));

            return view;
        }
    }
}
