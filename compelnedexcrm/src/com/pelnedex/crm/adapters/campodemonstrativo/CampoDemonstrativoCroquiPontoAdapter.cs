/*
 * Shows CampoDemonstrativoPonto records as list rows, each with a coordinate line and an order and
 * altitude line. It extends BaseAdapter rather than ArrayAdapter, so the indexer, Count and
 * GetView all read the public itens list directly. GetView reuses a recycled row or inflates
 * CampoDemonstrativoCroquiPontoLineItem.
 */
using System.Collections.Generic;
using System;
using Android.Widget;
using static Android.Views.View;
using Android.Views;
using Android.Content;
using Android.App;
using Android.Graphics;
using System.Linq;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.campodemonstrativo
{
    public class CampoDemonstrativoCroquiPontoAdapter : BaseAdapter<CampoDemonstrativoPonto>
    {
        Activity context;
        /// <summary>
        /// Public and settable, so callers can replace or change the list that the indexer and
        /// Count read.
        /// </summary>
        public List<CampoDemonstrativoPonto> itens { get; set; }

        public CampoDemonstrativoCroquiPontoAdapter(Activity context, List<CampoDemonstrativoPonto> list)
        {
            this.context = context;
            this.itens = list;
        }

        public override CampoDemonstrativoPonto this[int position]
        {
            get { return itens[position]; }
        }

        public override int Count
        {
            get
            {
                // LINQ Count() on a List returns its Count property without enumerating the list.
                return itens.Count();
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];

            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.CampoDemonstrativoCroquiPontoLineItem, null);

            var lblLatitudeLongitude = convertView.FindViewById<TextView>(Resource.Id.lblLatitudeLongitude);
            var lblOrdemAltitudePrecisao = convertView.FindViewById<TextView>(Resource.Id.lblOrdemAltitudePrecisao);

            // Numbers are formatted in the current culture. Under an invariant culture, Latitude
            // 1.5 and Longitude 2.25 give "1.5 / 2.25".
            lblLatitudeLongitude.Text = string.Format("{0} / {1}", item.Latitude, item.Longitude);
            lblOrdemAltitudePrecisao.Text = string.Format("ordem: {0} altitude: {1}", item.Ordem, item.Altitude);

            // Positions 0, 2, 4 and so on get the #ececec background colour.
            if (position % 2 == 0) { convertView.SetBackgroundColor(Color.ParseColor("#ececec")); }

            return convertView;
        }
    }
}
