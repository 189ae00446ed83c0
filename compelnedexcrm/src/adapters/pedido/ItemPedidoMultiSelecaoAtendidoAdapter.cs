using Android.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using Java.Lang;
using System.Collections.Generic;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.adapters.pedido
{
    class ItemPedidoMultiSelecaoAtendidoAdapter : BaseAdapter<ItemPedidoAtendido>
    {
        Activity context;
        List<ItemPedidoAtendido> items
        {
            get;
            set;
        }
        public ItemPedidoMultiSelecaoAtendidoAdapter(Activity context, List<ItemPedidoAtendido> list) : base()
        {
            this.context = context;
            this.items = list;
        }
        public override ItemPedidoAtendido this[int position]
        {
            get
            {
                return items[position];
            }
        }
        public override int Count
        {
            get
            {
                return items.Count;
            }
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var numberFormatInfo = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.MoedaUsuarioLogado), TipoMonetario.Venda);
            var siglaMoedaUsuarioLogado = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.MoedaUsuarioLogado), TipoMonetario.Venda).CurrencySymbol;
            var item = this[position];
            var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.pedido_itens_selecionado_lista, null);
            var txtDescricao = view.FindViewById<TextView>(Resource.Id.pedido_item_lista_descricao_produto);
            var txtQuantidade = view.FindViewById<TextView>(Resource.Id.pedido_item_lista_quantidade);
            var txtTotalItem = view.FindViewById<TextView>(Resource.Id.pedido_item_lista_total_item);
            var txtTotalItemFormatted = view.FindViewById<TextView>(Resource.Id.pedido_item_lista_total_item_formatted);

            txtDescricao.Text = item.descricao;
            txtQuantidade.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>: {1}", Application.Context.Resources.GetString(Resource.String.geral_quantidade_label), item.quantidade));

            var totalItem = Application.Context.Resources.GetString(Resource.String.geral_valor_unitario_nomenclatura_label).Split('(')[0];
            var cifrao = siglaMoedaUsuarioLogado.Substring(0, siglaMoedaUsuarioLogado.Length - 1);
            txtTotalItem.TextFormatted = Html.FromHtml(string.Format("<b>{0}({1})</b>: {2}", totalItem, cifrao, string.Format(numberFormatInfo, "{0:C}", item.preco)));

            var total = Application.Context.Resources.GetString(Resource.String.geral_total_item_nomenclatura_label).Split('(')[0];
            txtTotalItemFormatted.TextFormatted = Html.FromHtml(string.Format("<font color='#7a716e'>{0}({1}):</font> {2}", total, siglaMoedaUsuarioLogado.Trim(), string.Format(numberFormatInfo, "{0:C}", (item.preco * item.quantidade))));

            return view;
        }
    }
}
