/*
 * Shows a sketch's points as a list, one row per ObraCroquiPonto, with coordinates on the first
 * line and order and altitude on the second. It extends BaseAdapter directly and keeps no
 * ViewHolder, so each bind calls FindViewById on the row. itens is public and settable, and Count
 * and the indexer read it on every call, so replacing it changes what the list shows on the next
 * redraw.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.obracroqui;

namespace com.pelnedex.crm.adapters.obra
{
    public class ObraCroquiPontoAdapter : BaseAdapter<ObraCroquiPonto>
    {
        Activity context;
        public List<ObraCroquiPonto> itens { get; set; }
        public ObraCroquiPontoAdapter(Activity context, List<ObraCroquiPonto> list) : base()
        {
            this.context = context;
            itens = list;
        }
        public override ObraCroquiPonto this[int position]
        {
            get { return itens[position]; }
        }
        public override int Count
        {
            get { return itens.Count(); }
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];
            if (convertView == null)
                convertView = context.LayoutInflater.Inflate(Resource.Layout.adaptercrm_obra_croqui_ponto, null);
            TextView line1 = convertView.FindViewById<TextView>(Resource.Id.adapter_obra_croqui_ponto_ovTV_Linha1);
            TextView line2 = convertView.FindViewById<TextView>(Resource.Id.adapter_obra_croqui_ponto_ovTV_Linha2);
            // Latitude and longitude are printed as they are, separated by " / ".
            line1.Text = string.Format("{0} / {1}", item.latitude, item.longitude);
            line2.Text = string.Format("ordem: {0} altitude: {1}", item.ordem, item.altitude);

            //colocando fundo cinza em um ponto sim outro nao
            if (position % 2 == 0)
                convertView.SetBackgroundColor(Color.ParseColor("#ececec"));
            else
                convertView.SetBackgroundColor(Color.Transparent);

            // Both background branches are needed because a recycled view may still carry the
            // colour from its earlier position.
            return convertView;
        }
    }
}
