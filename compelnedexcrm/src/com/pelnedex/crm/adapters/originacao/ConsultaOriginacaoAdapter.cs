using System;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using Originacao = CRM_Mobile.Domain.com.pelnedex.cm.domain.Originacao.Originacao;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.originacao
{
    /// <summary>
    /// The origination entries of an input plan: the silo and the quantity and share of the
    /// production it is to receive.
    /// </summary>
    public class ConsultaOriginacaoAdapter : BaseAdapter<Originacao>
    {
        Activity context;
        List<Originacao> items;

        public ConsultaOriginacaoAdapter(Activity context, List<Originacao> list)
        {
            this.context = context;
            this.items = list;
        }

        public override Originacao this[int position] => items[position];

        public override int Count => items.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items[position];
            var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.consulta_originacao_item, null);

            view.FindViewById<TextView>(Resource.Id.ovTXT_Silo).Text = item.DescricaoSilo;
            view.FindViewById<TextView>(Resource.Id.ovTXT_QuantidadeaEntregar).Text = item.QuantidadeaEntregar.ToNumero(3, false, true, false);
            view.FindViewById<TextView>(Resource.Id.ovTXT_PercentualaEntregar).Text = item.PercentualaEntregar.ToPercentual(2, true);

            return view;
        }
    }
}
