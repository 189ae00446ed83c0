using System;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.Views;
using System.Collections.Generic;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.adapters.cotacao
{
    public class CotacaoItemListaAdapter : BaseAdapter<CotacaoItem> {

		

		private Activity context;

		private List<CotacaoItem> items { get; set; }

		public CotacaoItemListaAdapter (Activity context, List<CotacaoItem> list)
		{
			this.context = context;
			items = list;
		}
		public override CotacaoItem this[int position] {  get { return items[position]; } }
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
                view = context.LayoutInflater.Inflate(Resource.Layout.list_item_cotacao_produto, null);

            view.FindViewById<TextView>(Resource.Id.txt_nome_produto_item).Text = item.Produto ?? item.Codificacao;

            view.FindViewById<TextView>(Resource.Id.txt_a_prazo_item).Text = $"TOTAL: {item.ValorTotal}";

            view.FindViewById<TextView>(Resource.Id.txt_qtde_item).Text = $"Quantidade: {item.Quantidade}";
            view.FindViewById<TextView>(Resource.Id.txt_valor_unitario_item).Text = "Valor Unitário: " + String.Format(global::com.pelnedex.crm.activities.cotacao.CotacaoItemConsultaActivity.configMonetaria, "{0:C}", (item.ValorTotal / item.Quantidade));


            return view;

		}
	}
}
