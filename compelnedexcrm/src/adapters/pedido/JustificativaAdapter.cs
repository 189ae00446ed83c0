using System;
using Android.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using Java.Lang;
using System.Collections.Generic;
using com.pelnedex.crm.domain.justificativa;

namespace com.pelnedex.crm.adapters.pedido
{
    class JustificativaAdapter: BaseAdapter<Justificativa>
	{
		Activity context;
        List<Justificativa> items {get;set;}
		public JustificativaAdapter (Activity context, List<Justificativa> list): base()
		{
			this.context = context;
			this.items = list;
		}
		public override Justificativa this[int position]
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
			var item = this [position];

			View view = convertView;
			if (view == null)
				view = context.LayoutInflater.Inflate(Resource.Layout.justificativa_lista, null);

			var txtData = view.FindViewById<TextView>(Resource.Id.justificativa_lista_item_data);
			var txtTipo	 = view.FindViewById<TextView>(Resource.Id.justificativa_lista_item_tipo);
			var txtObservacao = view.FindViewById<TextView>(Resource.Id.justificativa_lista_item_observacoes);

			txtData.TextFormatted = Html.FromHtml(string.Format("<b>{0}:</b> {1}", Application.Context.Resources.GetString(Resource.String.geral_data_label), item.data.ToShortDateString()));
			txtTipo.TextFormatted = Html.FromHtml(string.Format("<b>{0}:</b> {1}", Application.Context.Resources.GetString(Resource.String.justificativa_tipo_justificativa_label), item.tipoDeJustificativa));
			txtObservacao.TextFormatted = Html.FromHtml(string.Format("<b>{0}:</b> {1}", Application.Context.Resources.GetString(Resource.String.geral_observacao_label), item.observacao.TruncateDC(10, true)));

			return view;
		}
		}
}
