using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.croquiponto;
using Android.Gms.Maps;

namespace com.pelnedex.crm.adapters.croqui
{
    public class CroquiPontoAdapter : BaseAdapter<CroquiPonto>
    {
        private Activity context;
        public List<CroquiPonto> items { get; set; }

        public CroquiPontoAdapter(Activity context, List<CroquiPonto> list)
        {
            this.context = context;
            this.items = list;
        }

        public override CroquiPonto this[int position]
        {
            get { return this.items[position]; }
        }

        public override int Count
        {
            get { return this.items.Count(); }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            CroquiPonto item = this[position];
            if (convertView == null)
                convertView = context.LayoutInflater.Inflate(Resource.Layout.cronquiponto_viewmodel, null);

            TextView txtDescricao = convertView.FindViewById<TextView>(Resource.Id.txtDescricao);
            TextView txtOrdem = convertView.FindViewById<TextView>(Resource.Id.txtOrdem);

            txtDescricao.Text = string.Format("{0} / {1}", item.latitude, item.longitude);
            txtOrdem.Text = string.Format("ordem: {0} altitude: {1}", item.ordem, item.altitude);

            if ((position % 2) == 0)
            {
                convertView.SetBackgroundColor(Android.Graphics.Color.ParseColor("#ececec"));
            }

            return convertView;
        }
    }
}
