using System;
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.services;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM_Mobile.Data.com.pelnedex.arquitetura.cm.geral;

namespace com.pelnedex.crm.adapters.local
{
    public class LocalAdapter : BaseAdapter<Local>
    {
        Activity context;
        List<Local> items { get; set; }
        public LocalAdapter(Activity context, List<Local> list) : base()
        {
            this.context = context;
            this.items = list;
        }

        public override Local this[int position]
        {
            get { return items[position]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }


        /// <summary>
        /// Método responsável por alimentar os campos do Adapter com informações do local
        /// </summary>
        /// <param name="position">Posição da linha que está sendo carregada</param>
        /// <param name="convertView">Views.</param>
        /// <param name="parent">Parent.</param>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Local item = this[position];
            const decimal LOCALRESTRITO = 1;
            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.activity_local_item, null);
            TextView txt_desclocal = convertView.FindViewById<TextView>(Resource.Id.ovTxt_DescLocal);
            TextView txt_desccidade = convertView.FindViewById<TextView>(Resource.Id.ovTxt_DescCidade);
            ImageView ovIgv_Local_Marker = convertView.FindViewById<ImageView>(Resource.Id.ovIgv_Local_Marker);
            txt_desclocal.Text = item.DescricaoLocal;
            txt_desccidade.Text = item.endereco;


            ovIgv_Local_Marker.SetImageResource(item.latitude.IsNullOrEmpty() || item.longitude.IsNullOrEmpty() ? Resource.Drawable.TZT_pin_grey : Resource.Drawable.TZT_pin_blue);

            if (item.restrito == LOCALRESTRITO)
            {
                txt_desclocal.SetTypeface(Typeface.SansSerif, Android.Graphics.TypefaceStyle.BoldItalic);
                txt_desccidade.SetTypeface(Typeface.SansSerif, Android.Graphics.TypefaceStyle.Italic);
            }
            else
            {
                txt_desclocal.SetTypeface(Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
                txt_desccidade.SetTypeface(Typeface.SansSerif, Android.Graphics.TypefaceStyle.Normal);
            }

            return convertView;
        }   
    }
}
