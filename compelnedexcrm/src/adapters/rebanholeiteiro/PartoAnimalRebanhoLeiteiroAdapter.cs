using System;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.rebanholeiteiro;

namespace com.pelnedex.crm.adapters.rebanholeiteiro
{
    public class PartoAnimalRebanhoLeiteiroAdapter : BaseAdapter<PartoAnimalRebanhoLeiteiro>
    {

        Activity context;

        private List<PartoAnimalRebanhoLeiteiro> items { get; set; }
        public PartoAnimalRebanhoLeiteiroAdapter(Activity context, List<PartoAnimalRebanhoLeiteiro> list)
        {
            this.context = context;
            this.items = list;
        }
        public override PartoAnimalRebanhoLeiteiro this[int position]
        {
            get
            {
                return this.items[position];
            }
        }

        public override int Count
        {
            get
            {
                return this.items.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            PartoAnimalRebanhoLeiteiro item = this[position];

            convertView = convertView ?? this.context.LayoutInflater.Inflate(Resource.Layout.rebanholeiteiro_vaca_parto_listitem, null);
            TextView tvAdapterParto_Data = convertView.FindViewById<TextView>(Resource.Id.tvAdapterParto_Data);
            TextView tvAdapterParto_LitrosLeiteDia = convertView.FindViewById<TextView>(Resource.Id.tvAdapterParto_LitrosLeiteDia);
            TextView tvAdapterParto_Sexo = convertView.FindViewById<TextView>(Resource.Id.tvAdapterParto_Sexo);

            tvAdapterParto_Data.Text = item.Data.HasValue ? item.Data.Value.ToShortDateString() : null;
            tvAdapterParto_LitrosLeiteDia.Text = item.LitrosLeiteDia.ToNumero(2);
            tvAdapterParto_Sexo.Text = Android.App.Application.Context.Resources.GetString(item.AnimalFemea ? Resource.String.lb_femea : Resource.String.lb_macho);

            return convertView;
        }
    }
}
