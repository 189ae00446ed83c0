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
    /// Lists a trip's expenses for the summary screen (ConsultaResumoDespesaViagemActivity):
    /// expense, date, supplier, quantity and value with its currency.
    /// </summary>
    class DespesaAdapter : ArrayAdapter<DespesaViagem>
    {
        Activity context;
        List<DespesaViagem> items { get; set; }

        public DespesaAdapter(Activity context, List<DespesaViagem> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            items = list;
        }

        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<DespesaViagem>());
        }

        public override int Count => items.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items[position];

            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.item_list_despesa_viagem, null);

            convertView.FindViewById<TextView>(Resource.Id.txt_despesa_descricao).Text = item.despesa_descricao;
            convertView.FindViewById<TextView>(Resource.Id.txt_despesa_data).Text = item.data?.ToShortDateString();
            convertView.FindViewById<TextView>(Resource.Id.txt_despesa_fornecedor).Text = item.fornecedor;
            convertView.FindViewById<TextView>(Resource.Id.txt_despesa_quantidade).Text = item.quantidade.ToNumero();
            convertView.FindViewById<TextView>(Resource.Id.txt_despesa_valor).Text = (string.IsNullOrEmpty(item.moeda) ? string.Empty : item.moeda + " ") + item.valor.ToNumero(2);

            return convertView;
        }
    }
}
