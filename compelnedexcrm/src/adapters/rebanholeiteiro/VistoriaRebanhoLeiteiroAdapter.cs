using System.Collections.Generic;
using static System.DCExtension;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.rebanholeiteiro;
using Newtonsoft.Json;
using Android.Graphics.Drawables;
using Android.Graphics;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.adapters.rebanholeiteiro
{
    public class VistoriaRebanhoLeiteiroAdapter : BaseAdapter<VistoriaRebanhoLeiteiro>
    {
        Activity context;
        List<VistoriaRebanhoLeiteiro> items
        {
            get;
            set;
        }

        public VistoriaRebanhoLeiteiroAdapter(Activity context, List<VistoriaRebanhoLeiteiro> list)
        {
            this.context = context;
            items = list;
        }

        public override VistoriaRebanhoLeiteiro this[int position]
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


        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            VistoriaRebanhoLeiteiro item = this[position];
            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.lsv_rebanho_leiteiro_item, null);
            var tableRow = convertView.FindViewById<TableRow>(Resource.Id.tableRow);

            tableRow.Alpha = 1;
            GradientDrawable gradientDrawable = new GradientDrawable();
            gradientDrawable.SetShape(ShapeType.Rectangle);
            gradientDrawable.SetCornerRadius(DroidUtils.ToPixels(8));
            gradientDrawable.SetStroke(DroidUtils.ToPixels(1.5f), new Color(ContextCompat.GetColor(context, Resource.Color.DEDarkBrown)));
            tableRow.Background = gradientDrawable;

            convertView.FindViewById<TextView>(Resource.Id.txt_datainicio).Text = item.DataCadastro.ToShortDateString();
            convertView.FindViewById<TextView>(Resource.Id.txt_datafim).Text = item.DataAlteracao.ToShortDateString();
            convertView.FindViewById<TextView>(Resource.Id.txt_propriedade).Text = item.Descricao_Propriedade;
            convertView.FindViewById<TextView>(Resource.Id.txt_talhao).Text = item.Descricao_TipoAnimal;
            convertView.FindViewById<TextView>(Resource.Id.txt_numero_animais).Text = item.Plantel.ToString();
            convertView.FindViewById<TextView>(Resource.Id.txt_peso).Text = $"{item.PesoUnidadeAnimal} kg/CAB";


            return convertView;
        }
    }

}
