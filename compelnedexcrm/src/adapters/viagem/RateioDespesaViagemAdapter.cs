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
    /// Lists how an expense is split (ConsultaDespesaRateioActivity): user, business area,
    /// percentage and value of each share.
    /// </summary>
    class RateioDespesaViagemAdapter : ArrayAdapter<RateioDespesaViagem>
    {
        Activity context;
        List<RateioDespesaViagem> items { get; set; }

        public RateioDespesaViagemAdapter(Activity context, List<RateioDespesaViagem> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            items = list;
        }

        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<RateioDespesaViagem>());
        }

        public override int Count => items.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items[position];

            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.item_list_rateio_despesa_viagem, null);

            convertView.FindViewById<TextView>(Resource.Id.txt_rateio_usuario).Text = item.Usuario;
            convertView.FindViewById<TextView>(Resource.Id.txt_rateio_area_de_negocio).Text = item.AreaDeNegocio;
            convertView.FindViewById<TextView>(Resource.Id.txt_rateio_percentual).Text = item.PercentualRateio.ToPercentual(2) + " %";
            convertView.FindViewById<TextView>(Resource.Id.txt_rateio_valor).Text = item.ValorRateio.ToMoeda();

            return convertView;
        }
    }
}
