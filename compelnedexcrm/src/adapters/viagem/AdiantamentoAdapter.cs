using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.adiantamentoviagem;

namespace com.pelnedex.crm.adapters.viagem
{
    /// <summary>
    /// Lists a trip's advances (ConsultaAdiantamentoActivity): date, value and the validity period.
    /// </summary>
    class AdiantamentoAdapter : ArrayAdapter<AdiantamentoViagem>
    {
        Activity context;
        List<AdiantamentoViagem> items { get; set; }

        public AdiantamentoAdapter(Activity context, List<AdiantamentoViagem> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            items = list;
        }

        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<AdiantamentoViagem>());
        }

        public override int Count => items.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items[position];

            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.item_list_adiantamento_viagem, null);

            convertView.FindViewById<TextView>(Resource.Id.txt_adiantamento_data).Text = item.data.ToShortDateString();
            convertView.FindViewById<TextView>(Resource.Id.txt_adiantamento_valor).Text = (item.valor ?? 0).ToMoeda();
            // The period shows only when the advance has one.
            convertView.FindViewById<TextView>(Resource.Id.txt_adiantamento_vigencia).Text = item.dataInicioVigencia == null && item.dataFimVigencia == null
                ? string.Empty
                : item.dataInicioVigencia?.ToShortDateString() + " - " + item.dataFimVigencia?.ToShortDateString();

            return convertView;
        }
    }
}
