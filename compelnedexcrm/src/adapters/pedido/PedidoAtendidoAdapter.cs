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
	public class PedidoAtendidoAdapter : BaseAdapter<PedidoAtendido>
	{
		Activity context;
        List<PedidoAtendido> items {get;set;}
		public PedidoAtendidoAdapter (Activity context, List<PedidoAtendido> list): base()
		{
			this.context = context;
			this.items = list;
		}
		public override PedidoAtendido this[int position]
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
			var numberFormatInfo= DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.MoedaUsuarioLogado), TipoMonetario.Venda);
			var siglaMoedaUsuarioLogado = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.MoedaUsuarioLogado), TipoMonetario.Venda).CurrencySymbol;

			var item = this [position];

			View view = convertView;
			if (view == null)
				view = context.LayoutInflater.Inflate(Resource.Layout.pedido_atendido_lista_rocket, null);

			var txtCodigoCrm = view.FindViewById<TextView>(Resource.Id.pedido_atendido_item_lista_item_codigo_crm);
			var txtValor = view.FindViewById<TextView>(Resource.Id.pedido_atendido_item_lista_valor_atendido_item);
			var txtNotaFiscal = view.FindViewById<TextView>(Resource.Id.pedido_atendido_item_lista_item_nota_fiscal);

			txtCodigoCrm.Text = item.chavePedidoErp;
			var valorTotal = Application.Context.Resources.GetString(Resource.String.geral_valor_monetario_label).Split('(')[0];
			txtValor.TextFormatted = Html.FromHtml(string.Format("<b>{0}({1}):</b> {2}", valorTotal, siglaMoedaUsuarioLogado.Substring(0, siglaMoedaUsuarioLogado.Length - 1), string.Format(numberFormatInfo, "{0:C}", item.valorTotal)));
			txtNotaFiscal.TextFormatted = Html.FromHtml(string.Format("<font color='#7a716e'>{0}:</font> {1}", Application.Context.Resources.GetString(Resource.String.geral_nota_fiscal_label), item.numeroNotaFiscal));

			return view;
		}
		}
}
