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
using com.pelnedex.crm.domain.planoplantio;

namespace com.pelnedex.crm.adapters.planocultivo
{
    class PlanoCultivoAdapter : ArrayAdapter<PlanoPlantio>
    {
        Activity context;
        List<PlanoPlantio> items { get; set; }

        public PlanoCultivoAdapter(Activity context, System.Collections.Generic.List<PlanoPlantio> list) :
            base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.items = list;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<PlanoPlantio>());
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            PlanoPlantio item = items[position];
            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.activity_planocultivo_cultura_item, null);

            TextView txt_safra = convertView.FindViewById<TextView>(Resource.Id.ovTxt_Safra);
            TextView txt_area = convertView.FindViewById<TextView>(Resource.Id.ovTxt_Area);
            TextView txt_cultura = convertView.FindViewById<TextView>(Resource.Id.ovTxt_Cultura);
            TextView txt_propriedade = convertView.FindViewById<TextView>(Resource.Id.ovTxt_Propriedade);
            TextView ovTxt_Area_Title = convertView.FindViewById<TextView>(Resource.Id.ovTxt_Area_Title);
            TextView ovTxt_propriedade_Title = convertView.FindViewById<TextView>(Resource.Id.ovTxt_propriedade_Title);
            TextView ovTxt_area_um_sigla = convertView.FindViewById<TextView>(Resource.Id.ovTxt_AreaSigla);
            
            const string strDPTS = ": ";

            ovTxt_Area_Title.Text = ovTxt_Area_Title.Text.Replace(strDPTS, "") + strDPTS;
            ovTxt_propriedade_Title.Text = ovTxt_propriedade_Title.Text.Replace(strDPTS, "") + strDPTS;

            txt_safra.Text = item.safra_descricao;
            txt_area.Text = item.area.ToMetros(false, false);
            txt_cultura.Text = item.cultivar_descricao;
            txt_propriedade.Text = item.propriedade_descricao;            
            ovTxt_area_um_sigla.Text = activities.Start.currentActivity.GetString(Resource.String.planocultivo_txt_Area_um_sigla).Replace("MEDIDA_AREA", item.uma_sigla) + strDPTS;

            return convertView;
        }
    }
}
