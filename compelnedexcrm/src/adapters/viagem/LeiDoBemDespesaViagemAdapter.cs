using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.despesaviagem;

namespace com.pelnedex.crm.adapters.viagem
{
    /// <summary>
    /// Lists the services of an expense under the Lei do Bem (ConsultaDespesaLeiDoBemActivity):
    /// partner, service, service date, percentage and value.
    /// </summary>
    class LeiDoBemDespesaViagemAdapter : ArrayAdapter<LeiDoBemDespesaViagem>
    {
        Activity context;
        List<LeiDoBemDespesaViagem> items { get; set; }

        public LeiDoBemDespesaViagemAdapter(Activity context, List<LeiDoBemDespesaViagem> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            items = list;
        }

        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<LeiDoBemDespesaViagem>());
        }

        public override int Count => items.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items[position];

            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.item_list_lei_do_bem_despesa_viagem, null);

            convertView.FindViewById<TextView>(Resource.Id.txt_lei_do_bem_parceiro).Text = item.Parceiro;
            convertView.FindViewById<TextView>(Resource.Id.txt_lei_do_bem_servico).Text = item.Servico;
            convertView.FindViewById<TextView>(Resource.Id.txt_lei_do_bem_data).Text = item.DataServico.ToShortDateString();
            convertView.FindViewById<TextView>(Resource.Id.txt_lei_do_bem_percentual).Text = item.Percentual.ToPercentual(2) + " %";
            convertView.FindViewById<TextView>(Resource.Id.txt_lei_do_bem_valor).Text = item.Valor.ToMoeda();

            return convertView;
        }
    }
}
