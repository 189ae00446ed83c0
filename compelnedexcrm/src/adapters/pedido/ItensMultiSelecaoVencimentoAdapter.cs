using System.Collections.Generic;
using Android.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.pedido;

namespace com.pelnedex.crm.adapters.pedido
{
	public class ItensMultiSelecaoVencimentoAdapter : BaseAdapter<PedidoVencimento>
	{
		private Activity context;
		private List<domain.pedido.PedidoVencimento> items { get; set; }

		public ItensMultiSelecaoVencimentoAdapter(Activity context, List<domain.pedido.PedidoVencimento> list)
		{
			this.context = context;
			this.items = list;
		}

		public override domain.pedido.PedidoVencimento this[int position]
		{
			get { return items[position]; }
		}

		public override int Count
		{
			get { return items.Count; }
		}
		public override long GetItemId(int position)
		{
			return position;
		}
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var numberFormatter = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.MOEDAPADRAO), TipoMonetario.RECIBO, null);
			var currencySymbol = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.MOEDAPADRAO), TipoMonetario.RECIBO, null).CurrencySymbol;

			PedidoVencimento item = this[position];

			View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.itemListaMultiSelecaoVencimento, null);
			TextView itemListaMultiSelecaoVencimentoParcela = view.FindViewById<TextView>(Resource.Id.itemListaMultiSelecaoVencimentoParcela);
			TextView itemListaMultiSelecaoVencimentoTipo = view.FindViewById<TextView>(Resource.Id.itemListaMultiSelecaoVencimentoTipo);
			TextView itemListaMultiSelecaoVencimentoData = view.FindViewById<TextView>(Resource.Id.itemListaMultiSelecaoVencimentoData);
			TextView itemListaMultiSelecaoVencimentoValorParcela = view.FindViewById<TextView>(Resource.Id.itemListaMultiSelecaoVencimentoValorParcela);
			TextView itemListaMultiSelecaoVencimentoValorTotalParcela = view.FindViewById<TextView>(Resource.Id.itemListaMultiSelecaoVencimentoValorTotalParcela);

			itemListaMultiSelecaoVencimentoParcela.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>: {1}", global::Android.App.Application.Context.Resources.GetString(Resource.String.parcela), item.parcela));
			itemListaMultiSelecaoVencimentoTipo.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>: {1}", global::Android.App.Application.Context.Resources.GetString(Resource.String.prazo), item.prazo));
			itemListaMultiSelecaoVencimentoData.TextFormatted = Html.FromHtml(string.Format("<font color='#7a716e'>{0}:</font> {1}", global::Android.App.Application.Context.Resources.GetString(Resource.String.vencimento), item.dataVencimento?.ToShortDateString()));
			itemListaMultiSelecaoVencimentoValorParcela.TextFormatted = Html.FromHtml(string.Format("<b>{0} ({1})</b>: {2}", global::Android.App.Application.Context.Resources.GetString(Resource.String.valorParcela).Split('(')[0], currencySymbol.Trim(), string.Format(numberFormatter, "{0:C}", item.valor)));
			itemListaMultiSelecaoVencimentoValorTotalParcela.TextFormatted = Html.FromHtml(string.Format("<b>{0} ({1})</b>: {2}", global::Android.App.Application.Context.Resources.GetString(Resource.String.valor).Split('(')[0], currencySymbol.Trim(), string.Format(numberFormatter, "{0:C}", item.valorTotal)));
			return view;
		}
	}
}
