using Android.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using Java.Lang;
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.pedido;

namespace com.pelnedex.crm.adapters.pedido
{
    class VencimentosPedidoAtendidoAdapter: BaseAdapter<PedidoAtendidoVencimento>
	{
		Activity context;
        List<PedidoAtendidoVencimento> items {get;set;}
		public VencimentosPedidoAtendidoAdapter (Activity context, List<PedidoAtendidoVencimento> list): base()
		{
			this.context = context;
			this.items = list;
		}
		public override PedidoAtendidoVencimento this[int position]
		{
			get { return items [position]; }
		}
		public override int Count
		{
			get { return items.Count; }
		}
		public override long GetItemId (int position)
		{
			return position;
		}
		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			var numberFormatInfo = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.MoedaUsuarioLogado), TipoMonetario.Venda);
			var siglaMoedaUsuarioLogado = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.MoedaUsuarioLogado), TipoMonetario.Venda).CurrencySymbol;

			var item = this [position];

			View view = convertView;
			if (view == null)
				view = context.LayoutInflater.Inflate(Resource.Layout.pedido_atendido_vencimento_lista, null);

			var txtDataVencimento = view.FindViewById<TextView>(Resource.Id.pedido_vencimento_item_data);
			var txtPrazo = view.FindViewById<TextView>(Resource.Id.pedido_vencimento_item_prazo);
			var txtValorTotalParcela= view.FindViewById<TextView>(Resource.Id.pedido_vencimento_item_valor);

			txtDataVencimento.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>: {1}", Application.Context.Resources.GetString(Resource.String.pedido_data_vencimento_label), item.data.ToShortDateString()));
			txtPrazo.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>: {1}", Application.Context.Resources.GetString(Resource.String.parceiro_prazo_label), item.prazo));

			var valor = Application.Context.Resources.GetString(Resource.String.geral_valor_label).Split('(')[0];
			txtValorTotalParcela.TextFormatted = Html.FromHtml(string.Format("<b>{0}({1})</b>: {2}", valor, siglaMoedaUsuarioLogado.Trim(), string.Format(numberFormatInfo, "{0:C}", item.valor)));

			return view;
		}
		}
}
