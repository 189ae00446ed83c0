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
    class PedidoVencimentoAdapter : BaseAdapter<PedidoVencimento>
    {
        Activity context;
        List<PedidoVencimento> items
        {
            get;
            set;
        }
        public PedidoVencimentoAdapter(Activity context, List<PedidoVencimento> list) : base()
        {
            this.context = context;
            this.items = list;
        }
        public override PedidoVencimento this[int position]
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
            var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.pedido_vencimento_lista, null);
            var txtParcela = view.FindViewById<TextView>(Resource.Id.pedido_vencimento_item_parcela);
            var txtPrazo = view.FindViewById<TextView>(Resource.Id.pedido_vencimento_item_prazo);
            var txtDataVencimento = view.FindViewById<TextView>(Resource.Id.pedido_vencimento_item_data);
            var txtValor = view.FindViewById<TextView>(Resource.Id.pedido_vencimento_item_valor);
            var txtValorTotal = view.FindViewById<TextView>(Resource.Id.pedido_vencimento_item_valor_total);

            txtParcela.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>: {1}", Application.Context.Resources.GetString(Resource.String.pedido_parcela_label), item.parcela));
            txtPrazo.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>: {1}", Application.Context.Resources.GetString(Resource.String.parceiro_prazo_label), item.prazo.HasValue ? item.prazo.Value.ToString() : null));
            txtDataVencimento.TextFormatted = Html.FromHtml(string.Format("<font color='#7a716e'>{0}:</font> {1}", Application.Context.Resources.GetString(Resource.String.pedido_data_vencimento_label), item.dataVencimento.HasValue ? item.dataVencimento.Value.ToShortDateString() : null));

            var valor = Application.Context.Resources.GetString(Resource.String.geral_valor_label).Split('(')[0];
            var valorTotal = Application.Context.Resources.GetString(Resource.String.pedido_valor_total_label).Split('(')[0];

            txtValor.TextFormatted = Html.FromHtml(string.Format("<b>{0} ({1})</b>: {2}", valor, siglaMoedaUsuarioLogado.Trim(), string.Format(numberFormatInfo, "{0:C}", item.valor)));
            txtValorTotal.TextFormatted = Html.FromHtml(string.Format("<b>{0} ({1})</b>: {2}", valorTotal, siglaMoedaUsuarioLogado.Trim(), string.Format(numberFormatInfo, "{0:C}", item.valorTotal)));
            return view;
        }
    }
}
