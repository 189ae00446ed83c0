using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.domain.plantio;

namespace com.pelnedex.crm.adapters.plantio
{
    class PlantioAdapter : ArrayAdapter<Plantio>
    {
        Activity context;

        List<Plantio> items { get; set; }

        public PlantioAdapter(Activity context, List<Plantio> list)
            : base(context, global::Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            items = list;
        } 

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<Plantio>());
        }

        public override int Count
        {
            get
            {
                return items.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Plantio item = items[position];

            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.item_plantio_busca, null);

            //Plantio Item
            TextView txtSafra = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Safra);
            TextView txtArea = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Area);
            TextView txtDataColheita = convertView.FindViewById<TextView>(Resource.Id.ovTXT_DataColheita);
            TextView txtPropriedade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Propriedade);
            TextView txtMedidaArea = convertView.FindViewById<TextView>(Resource.Id.ovTXT_MedidaArea);
            TextView txtMedidaAreaLabel = convertView.FindViewById<TextView>(Resource.Id.ovTXT_MedidaAreaLabel);
            
            txtMedidaAreaLabel.Text = txtMedidaAreaLabel.Text.Replace(": ", "") + ": ";

            txtSafra.Text = item.safra_descricao;
            txtArea.Text = item.area != null ? item.area.Value.ToMetros(false, false) : null;
            txtPropriedade.Text = item.propriedade_descricao;
            txtMedidaArea.Text = Start.currentActivity.GetString(Resource.String.txt_plantio_lblarea).Replace("MEDIDA_AREA", item.unidademedidaarea_descricao) + ": ";

            return convertView;
        }
    }
}
