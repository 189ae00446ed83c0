using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain;
using com.pelnedex.crm.domain.oportunidade;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.adapters.oportunidade
{
    class ListEtapaAdapter : ArrayAdapter
    {
        Activity context;
        List<Oportunidade_Funil_Etapa> items { get; set; }

        public override int Count => items.Count;


        public ListEtapaAdapter(Activity context, List<Oportunidade_Funil_Etapa> list) : base(context, Resource.Layout.consultaoportunidade_itemetapa, list)
        {
            this.context = context;
            this.items = list;
        }
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            var item = items[position];

            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.consultaoportunidade_itemetapa, null);


            convertView.FindViewById<TextView>(Resource.Id.txtFunilEtapa_nome).Text = item.Nome;

            return convertView;
        }

    }
}
