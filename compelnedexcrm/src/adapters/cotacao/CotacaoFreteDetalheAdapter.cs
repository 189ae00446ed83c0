using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using Xamarin.Essentials;

namespace com.pelnedex.crm.adapters.cotacao
{
    public class CotacaoFreteDetalheAdapter : BaseAdapter<CotacaoItem> {

		private Activity context;

		private List<CotacaoItem> items { get; set; }

		public CotacaoFreteDetalheAdapter (Activity context, List<CotacaoItem> items)
		{
			this.context = context;

			this.items = items;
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
                view = context.LayoutInflater.Inflate(Resource.Layout.list_item_cotacao_frete_detalhe, null);

            view.FindViewById<TextView>(Resource.Id.txt_produto).Text = item.Produto ?? item.Codificacao;

            view.FindViewById<TextView>(Resource.Id.txt_valor_frete).Text = (item.FreteUnitarioPorTon + item.DescontoEmbalagemPorTon).ToString();

            view.FindViewById<TextView>(Resource.Id.txt_valor_frete_negociado).Text = item.FreteNegociadoPorTon.ToString();



            return view;

		}
	}
}
