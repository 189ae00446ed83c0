using Android.App;
using Android.Content;
using Android.Widget;
using Android.Views;
using System.Collections.Generic;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.adapters.cotacao
{
    public class CotacaoListaAdapter : BaseAdapter<CRM.Entidades.entidades.Cotacao> {

		private Activity context;

		private List<CRM.Entidades.entidades.Cotacao> items { get; set; }

		public CotacaoListaAdapter (Activity context, List<CRM.Entidades.entidades.Cotacao> list)
		{
			this.context = context;
			items = list;
		}
		public override CRM.Entidades.entidades.Cotacao this[int position] {  get { return items[position]; } }
		public override int Count { get { return items.Count; } }
		public override long GetItemId (int position)
		{
			return position;
		}
		public override View GetView (int position, View convertView, ViewGroup parent)
		{
            var item = this[position];
			var view = convertView;

			if (view == null) // no view to re-use, create new
				view = context.LayoutInflater.Inflate (Resource.Layout.list_item_cotacao, null);

			view.FindViewById<TextView> (Resource.Id.txt_nome_cliente_item).Text = item.Parceiro;

			view.FindViewById<TextView> (Resource.Id.txt_data_inclusao_item).Text = item.DataCadastro?.ToLongDateString();

            view.FindViewById<TextView>(Resource.Id.txt_status_item).Text = CotacaoBO.GetStatusString(item.Status, false);

            view.FindViewById<TextView>(Resource.Id.txt_qtde_itens).Text = $"Total Itens: {item.QtdeItens}";

            view.FindViewById<TextView>(Resource.Id.txt_valor_cotacao).Text = $"Total Cotação: {item.TotalCotacao}";

            view.FindViewById<TextView>(Resource.Id.txt_data_entrega).Text = "Validade Cotação: " + item.DataValidadeCotacao?.ToShortDateString();

            return view;

		}
	}
}
